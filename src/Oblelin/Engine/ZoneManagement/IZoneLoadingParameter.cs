namespace Oblelin.Engine.ZoneManagement
{
    /// <summary>
    /// A parameter given to a zone load, looked up by its type.
    /// </summary>
    public interface IZoneLoadingParameter
    {
    }
}
