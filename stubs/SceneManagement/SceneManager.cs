// Stand-in for the engine's SceneManager: a load destroys every root object that is not kept,
// then runs the builder that the host registered for that scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        internal static Scene activeScene;

        /// <summary>The host's builder for a scene.</summary>
        public static void Register(string sceneName, Action build) => builders[sceneName] = build;

        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(string sceneName) => World.RequestScene(sceneName, null);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            World.RequestScene(sceneName, operation);
            return operation;
        }

        internal static void Build(string sceneName)
        {
            activeScene = new Scene { name = sceneName };
            Console.WriteLine($"scene: {sceneName}");
            builders[sceneName]();
        }
    }
}
