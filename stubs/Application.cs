// Stand-in for the engine's Application: Quit says so and ends the host's loop.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static void Quit()
        {
            Console.WriteLine("application: quit");
            World.QuitRequested = true;
        }
    }
}
