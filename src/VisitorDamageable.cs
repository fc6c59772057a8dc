/*
 * Visitor-specific subclass of BaseDamageable that adds no members of its own.
 */
using Oblelin.Game.AI;

public class VisitorDamageable : BaseDamageable
{
    
}
