// Stand-in for Wwise's AkSoundEngine: there is no sound device here, so a posted event plays silently: it gets
// a new playing id and ends at once (its end-of-event callback, when asked for, is called before the post
// returns); global game parameters keep the values set on them.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class AkSoundEngine
{
    private static uint m_LastPlayingId;

    private static readonly Dictionary<uint, float> m_GlobalRtpcValues = new Dictionary<uint, float>();

    // Wwise's short ids: the 32-bit FNV-1 hash of the lower-cased name.
    public static uint GetIDFromString(string in_pszString)
    {
        uint hash = 2166136261;
        foreach (byte b in Encoding.UTF8.GetBytes(in_pszString.ToLowerInvariant()))
        {
            hash *= 16777619;
            hash ^= b;
        }
        return hash;
    }

    public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID) => ++m_LastPlayingId;

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID) => PostEvent(GetIDFromString(in_pszEventName), in_gameObjectID);

    public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID, uint in_uFlags, AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
    {
        uint playingId = ++m_LastPlayingId;
        if ((in_uFlags & (uint)AkCallbackType.AK_EndOfEvent) != 0)
        {
            in_pfnCallback?.Invoke(in_pCookie, AkCallbackType.AK_EndOfEvent, null);
        }
        return playingId;
    }

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID, uint in_uFlags, AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
    {
        return PostEvent(GetIDFromString(in_pszEventName), in_gameObjectID, in_uFlags, in_pfnCallback, in_pCookie);
    }

    public static void StopPlayingID(uint in_playingID)
    {
    }

    public static void CancelEventCallback(uint in_playingID)
    {
    }

    // The action type is the game's own AkActionOnEventType (src/AkTypes.cs), which this assembly cannot name.
    public static AKRESULT ExecuteActionOnEvent(uint in_eventID, System.Enum in_ActionType, GameObject in_gameObjectID) => AKRESULT.AK_Success;

    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value)
    {
        m_GlobalRtpcValues[GetIDFromString(in_pszRtpcName)] = in_value;
        return AKRESULT.AK_Success;
    }

    public static AKRESULT ResetRTPCValue(string in_pszRtpcName)
    {
        m_GlobalRtpcValues.Remove(GetIDFromString(in_pszRtpcName));
        return AKRESULT.AK_Success;
    }

    public static AKRESULT GetRTPCValue(string in_pszRtpcName, GameObject in_gameObjectID, uint in_playingID, out float out_rValue, ref int io_rValueType)
    {
        m_GlobalRtpcValues.TryGetValue(GetIDFromString(in_pszRtpcName), out out_rValue);
        return AKRESULT.AK_Success;
    }
}
