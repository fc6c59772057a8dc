/// <summary>
/// Audio project object kinds, from buses and events to switches; None is 0, the default.
/// </summary>
public enum WwiseObjectType
{
    None,
    AuxBus,
    Bus,
    Event,
    Folder,
    PhysicalFolder,
    Project,
    Soundbank,
    State,
    StateGroup,
    Switch,
    SwitchGroup,
    WorkUnit,
    GameParameter,
    Trigger,
    AcousticTexture
}
