namespace Oblelin.Game.Scripts.Research
{
    /// <summary>
    /// What starts a scriptable event: a tagged collider entering or leaving its trigger, or the
    /// zone finishing its load.
    /// </summary>
    public enum EventTriggerType
    {
        OnTriggerEnter,
        OnTriggerExit,
        OnZoneLoaded,
    }
}
