// Stand-in for the engine's AudioMixer: SetFloat keeps the exposed value and prints it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            Console.WriteLine(FormattableString.Invariant($"mixer: {name} = {value:0.##} dB"));
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
