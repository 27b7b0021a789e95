// Replacement for UniTask's player-loop runner: the waits in progress, resumed by the frame loop
// from the frame after they began. As UniTask's waits do by default, a wait sees its token's
// cancellation when the loop runs it, and then throws OperationCanceledException at its await.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    internal static class UniTaskScheduler
    {
        private sealed class Wait
        {
            public UniTaskPromise promise;
            public Func<bool> ready;
            public long frame;
            public CancellationToken token;
        }

        private static readonly List<Wait> waits = new List<Wait>();

        public static UniTask Schedule(Func<bool> ready, CancellationToken cancellationToken)
        {
            var promise = new UniTaskPromise();
            if (cancellationToken.IsCancellationRequested)
            {
                promise.SetException(new OperationCanceledException(cancellationToken));
                return new UniTask(promise);
            }

            waits.Add(new Wait { promise = promise, ready = ready, frame = World.Frame, token = cancellationToken });
            return new UniTask(promise);
        }

        public static void Run()
        {
            foreach (Wait wait in waits.ToArray())
            {
                if (wait.frame >= World.Frame || !waits.Contains(wait))
                    continue;

                bool cancelled = wait.token.IsCancellationRequested;
                if (!cancelled && !wait.ready())
                    continue;

                waits.Remove(wait);
                if (cancelled)
                    wait.promise.SetException(new OperationCanceledException(wait.token));
                else
                    wait.promise.SetResult();
            }
        }

        public static void Clear() => waits.Clear();
    }
}
