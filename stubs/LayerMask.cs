// Stand-in for the engine's LayerMask: the project's layer table.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// This table is fixed, unlike Unity, which reads the layers from the project's settings.
        /// </summary>
        private static readonly string[] names = { "Default", "Ground", "Object", "Enemy", "Ignore", "Player", "Fish", "Wall", "Attacked" };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
