// Stand-in for the Addressables AsyncOperationHandle that the localization start-up returns; it
// is done at once.
namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public class AsyncOperationHandle
    {
    }
}
