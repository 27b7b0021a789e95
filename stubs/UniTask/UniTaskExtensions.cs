// Replacement for UniTask's extensions that the game calls: the destroy token of a behaviour, and
// ToUniTask on the localization start-up handle, which is done at once unless the token is
// already cancelled.
using System.Threading;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        public static CancellationToken GetCancellationTokenOnDestroy(this MonoBehaviour behaviour)
        {
            if (behaviour == null)
                return new CancellationToken(true);

            behaviour.destroyCancellation ??= new CancellationTokenSource();
            return behaviour.destroyCancellation.Token;
        }

        public static UniTask ToUniTask(this AsyncOperationHandle handle, CancellationToken cancellationToken = default) =>
            cancellationToken.IsCancellationRequested ? UniTaskScheduler.Schedule(() => true, cancellationToken) : default;
    }
}
