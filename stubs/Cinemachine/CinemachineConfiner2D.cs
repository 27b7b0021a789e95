// Stand-in for Cinemachine's 2D confiner: it counts the rebuilds of its shape cache.
using UnityEngine;

namespace Unity.Cinemachine
{
    public class CinemachineConfiner2D : Behaviour
    {
        public int CacheRebuilds { get; private set; }

        public void InvalidateBoundingShapeCache() => CacheRebuilds++;
    }
}
