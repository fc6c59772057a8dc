// Stand-in for Wwise's WwiseObjectReference: names one object of the Wwise project; its id is the hash of the name.
[System.Serializable]
public class WwiseObjectReference
{
    public string ObjectName;

    public uint Id => AkSoundEngine.GetIDFromString(ObjectName ?? string.Empty);
}
