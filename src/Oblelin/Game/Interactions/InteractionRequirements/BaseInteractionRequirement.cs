/*
 * Base for a single interaction condition: IsMet checks it, Consume does nothing by default, and
 * SkipConsume makes the container skip Consume.
 */
namespace Oblelin.Game.Interactions.InteractionRequirements
{
    public abstract class BaseInteractionRequirement
    {
        public bool SkipConsume { get; set; } = false;
        
        public abstract InteractionRequirementType RequirementType { get; }

        public abstract bool IsMet();
        
        public virtual void Consume()
        {
        }
    }
}
