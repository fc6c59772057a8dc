/*
 * Cooldown contract with a cooldown flag and a method that updates it.
 */
namespace Engine.OperationGraph.Operations.Interfaces
{
    public interface ICooldown
    {
        bool IsCooldown { get; }
        
        void UpdateCooldown();
    }
}
