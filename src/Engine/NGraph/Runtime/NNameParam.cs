/*
 * Declares a concrete NParam subclass that adds no members of its own.
 */
namespace Engine.NGraph.Runtime
{
    public class NNameParam : NParam
    {
        
    }
}
