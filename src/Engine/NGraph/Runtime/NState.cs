/*
 * Four run states; RUNNING is value 0, so a default NState reads as RUNNING.
 */
namespace Engine.NGraph.Runtime
{
    public enum NState
    {
        RUNNING, 
        COMPLETE, 
        RESET, 
        BREAK,
    }
}
