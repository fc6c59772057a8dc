namespace Oblelin.Engine.ZoneManagement
{
    /// <summary>
    /// A part of a zone's data, looked up on the zone by its type.
    /// </summary>
    public interface IZoneComponent
    {
    }
}
