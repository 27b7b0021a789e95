// Replacement for UniTask's UniTask: an awaitable whose continuations all run on the frame
// loop's thread. Delay and WaitForSeconds count game time, Yield and NextFrame resume in the next
// frame, WaitUntil checks once a frame; a cancelled token ends the wait when the loop next runs it.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Cysharp.Threading.Tasks.CompilerServices;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Each wait hands a readiness check to the scheduler, which completes the shared promise in a
    /// later frame or faults it when the token is cancelled.
    /// </summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private readonly UniTaskPromise promise;

        internal UniTask(UniTaskPromise promise)
        {
            this.promise = promise;
        }

        public Awaiter GetAwaiter() => new Awaiter(promise);

        /// <summary>
        /// Unlike UniTask, this ignores ignoreTimeScale and delayTiming; the 1e-6 slack absorbs
        /// rounding in the summed frame time.
        /// </summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            double due = World.Now + delayTimeSpan.TotalSeconds - 1e-6;
            return UniTaskScheduler.Schedule(() => World.Now >= due, cancellationToken);
        }

        public static UniTask WaitForSeconds(float duration, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(TimeSpan.FromSeconds(duration), ignoreTimeScale, delayTiming, cancellationToken);

        public static UniTask Yield() => UniTaskScheduler.Schedule(() => true, default);

        public static UniTask Yield(CancellationToken cancellationToken) => UniTaskScheduler.Schedule(() => true, cancellationToken);

        public static UniTask Yield(PlayerLoopTiming timing, CancellationToken cancellationToken = default) => UniTaskScheduler.Schedule(() => true, cancellationToken);

        public static UniTask NextFrame(CancellationToken cancellationToken = default) => UniTaskScheduler.Schedule(() => true, cancellationToken);

        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            UniTaskScheduler.Schedule(predicate, cancellationToken);

        /// <summary>Drops an OperationCanceledException; prints any other to standard error.</summary>
        public void Forget()
        {
            UniTaskPromise source = promise;
            source?.OnCompleted(() => UniTaskPromise.Report(source.Error));
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly UniTaskPromise promise;

            internal Awaiter(UniTaskPromise promise)
            {
                this.promise = promise;
            }

            public bool IsCompleted => promise == null || promise.IsCompleted;

            public void GetResult() => promise?.GetResult();

            public void OnCompleted(Action continuation) => promise.OnCompleted(continuation);

            public void UnsafeOnCompleted(Action continuation) => promise.OnCompleted(continuation);
        }
    }
}
