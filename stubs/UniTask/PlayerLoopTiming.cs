// Replacement for UniTask's PlayerLoopTiming: every continuation runs in the frame loop's UniTask
// phase, whatever timing is named.
namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming
    {
        FixedUpdate, Update, LastUpdate
    }
}
