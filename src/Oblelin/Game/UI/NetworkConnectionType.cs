/*
 * Network connection kinds; Default is 0.
 */
namespace Oblelin.Game.UI
{
    public enum NetworkConnectionType
    {
        Default,
        NoConnection,
        InternalNetConnection,
        ExternalNetConnection
    }
}
