// Replacement for UniTask's player-loop runner: the waits in progress, resumed by the frame loop
// from the frame after they began; a cancelled token ends its wait inside Cancel().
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
            public CancellationTokenRegistration registration;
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

            var wait = new Wait { promise = promise, ready = ready, frame = World.Frame };
            waits.Add(wait);
            if (cancellationToken.CanBeCanceled)
            {
                wait.registration = cancellationToken.Register(() =>
                {
                    waits.Remove(wait);
                    promise.SetException(new OperationCanceledException(cancellationToken));
                });
            }
            return new UniTask(promise);
        }

        public static void Run()
        {
            foreach (Wait wait in waits.ToArray())
            {
                if (wait.frame >= World.Frame || wait.promise.IsCompleted || !waits.Contains(wait) || !wait.ready())
                    continue;

                waits.Remove(wait);
                wait.registration.Dispose();
                wait.promise.SetResult();
            }
        }

        public static void Clear() => waits.Clear();
    }
}
