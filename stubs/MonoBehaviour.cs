// Stand-in for the engine's MonoBehaviour: the life-cycle flags that the frame loop keeps, the
// destroy token that UniTask's GetCancellationTokenOnDestroy hands out, and StartCoroutine.
using System.Collections;
using System.Threading;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;
        internal CancellationTokenSource destroyCancellation;

        /// <summary>Runs the routine up to its first yield now; each yield waits one frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                World.AddCoroutine(this, routine);
        }

        internal override void OnCloned()
        {
            awoken = false;
            started = false;
            onEnableCalled = false;
            destroyCancellation = null;
        }
    }
}
