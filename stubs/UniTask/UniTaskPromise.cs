// Replacement for UniTask's sources: the result of one UniTask, completed once, whose
// continuations run at once on the thread that completes it.
using System;
using System.Runtime.ExceptionServices;

namespace Cysharp.Threading.Tasks
{
    internal sealed class UniTaskPromise
    {
        private Action continuation;

        /// <summary>The state machine's MoveNext, shared by the builder's copies.</summary>
        internal Action runner;

        public bool IsCompleted { get; private set; }

        public Exception Error { get; private set; }

        public void SetResult() => Complete(null);

        public void SetException(Exception error) => Complete(error);

        private void Complete(Exception error)
        {
            if (IsCompleted)
                return;

            IsCompleted = true;
            Error = error;
            Action next = continuation;
            continuation = null;
            next?.Invoke();
        }

        public void OnCompleted(Action next)
        {
            if (IsCompleted)
                next();
            else
                continuation += next;
        }

        public void GetResult()
        {
            if (Error != null)
                ExceptionDispatchInfo.Capture(Error).Throw();
        }

        public static void Report(Exception error)
        {
            if (error != null && error is not OperationCanceledException)
                Console.Error.WriteLine(error);
        }
    }
}
