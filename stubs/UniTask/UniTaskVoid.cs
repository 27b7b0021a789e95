// Replacement for UniTask's UniTaskVoid: the return type of a fire-and-forget async method.
using System.Runtime.CompilerServices;
using Cysharp.Threading.Tasks.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        /// <summary>Nothing to do: the method's builder already reports its exceptions.</summary>
        public void Forget() { }
    }
}
