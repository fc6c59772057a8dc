// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus: the state of a load.
namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }
}
