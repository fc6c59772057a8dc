/*
 * Operation outcome; NONE is value 0, so a default OperationResult reports no outcome yet.
 */
namespace Engine.OperationGraph
{
    public enum OperationResult
    {
        NONE,
        RUNNING,
        SUCCESS,
        FAILED,
        CANCELED,
    }
}
