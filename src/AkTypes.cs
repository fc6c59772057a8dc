/*
 * Declares integer-backed enumerations of audio engine options: event actions, 3D spatialization
 * and positioning, connections, buses and metering, channel configuration, device states, output
 * APIs, diffraction and floor planes. Some are bit sets whose combined members are built by OR-ing
 * single bits. The rest are ordinals with explicit or implicit values counting up from zero.
 */
using System;

public enum AkActionOnEventType : int
{
	AkActionOnEventType_Stop = 0,
	AkActionOnEventType_Pause = 1,
	AkActionOnEventType_Resume = 2,
	AkActionOnEventType_Break = 3,
	AkActionOnEventType_ReleaseEnvelope = 4
}

[Serializable]
public enum Ak3DSpatializationMode : int
{
	AK_SpatializationMode_None = 0,
	AK_SpatializationMode_PositionOnly = 1,
	AK_SpatializationMode_PositionAndOrientation = 2,
}

[Serializable]
public enum Ak3DPositionType
{
	AK_3DPositionType_Emitter = 0,
	AK_3DPositionType_EmitterWithAutomation = 1,
	AK_3DPositionType_ListenerWithAutomation = 2
}

public enum AkConnectionType : int
{
	ConnectionType_Direct = 0,
	ConnectionType_GameDefSend = 1,
	ConnectionType_UserDefSend = 2,
	ConnectionType_ReflectionsSend = 3
}

public enum AkBankContent : int
{
	AkBankContent_StructureOnly,
	AkBankContent_All
};

[Serializable]
public enum AkBusHierarchyFlags : int
{
	/// <summary>
	/// Single-bit values 1, 2 and 128; bits 2 to 6 have no member.
	/// </summary>
	AkBusHierarchy_Primary = (1 << 0),
	AkBusHierarchy_Secondary = (1 << 1),
	AkBusHierarchy_IsMaster = (1 << 7)
}

[System.Flags]
public enum AkMeteringFlags
{
	/// <summary>
	/// Zero means no metering; the others are single bits (1, 2, 4, 16, 32) that can be OR-ed, so
	/// Peak plus RMS gives 5.
	/// </summary>
	AK_NoMetering = 0,
	AK_EnableBusMeter_Peak = (1 << 0),
	AK_EnableBusMeter_TruePeak = (1 << 1),
	AK_EnableBusMeter_RMS = (1 << 2),
	AK_EnableBusMeter_KPower = (1 << 4),
	AK_EnableBusMeter_3DMeter = (1 << 5)
}

public enum AkChannelConfigType
{
	AK_ChannelConfigType_Anonymous = 0,
	AK_ChannelConfigType_Standard = 1,
	AK_ChannelConfigType_Ambisonic = 2
}

	public enum AkGroupType
		{
			AkGroupType_Switch = 0,
			/// <summary>
			/// Takes the implicit value 1, following the Switch member's 0.
			/// </summary>
			AkGroupType_State
		}

[Flags]
public enum AkAudioDeviceState
{
    AkDeviceState_Unknown = 0,
    AkDeviceState_Active = (1 << 0x0),
    AkDeviceState_Disabled = (1 << 0x1),
    AkDeviceState_NotPresent = (1 << 0x2),
    AkDeviceState_Unplugged = (1 << 0x3),
    /// <summary>
    /// Equals the four single-bit states OR-ed together: 1 | 2 | 4 | 8 = 15.
    /// </summary>
    AkDeviceState_All = 0x0000000F,
}

[Flags]
public enum AkAudioAPI
{
    // Windows
    AkAPI_Wasapi = (1 << 0),
    AkAPI_XAudio2 = (1 << 1),
    AkAPI_DirectSound = (1 << 2),

    /// <summary>
    /// Combines the three single-bit APIs: 1 | 2 | 4 = 7.
    /// </summary>
    AkAPI_Default = AkAPI_Wasapi | AkAPI_XAudio2 | AkAPI_DirectSound,
}

public enum AkChannelOrdering
{
    ChannelOrdering_Standard = 0,
    ChannelOrdering_RunTime = 1,
}

[Flags]
public enum AkDiffractionFlags : int
{
	DiffractionFlags_UseBuiltInParam = (1 << 0),
	DiffractionFlags_UseObstruction = (1 << 1),
	DiffractionFlags_CalcEmitterVirtualPosition = (1 << 3),
	/// <summary>
	/// Evaluates to 1 | 2 | 8 = 11; bit 2, value 4, has no member.
	/// </summary>
	DefaultDiffractionFlags = DiffractionFlags_UseBuiltInParam | DiffractionFlags_UseObstruction | DiffractionFlags_CalcEmitterVirtualPosition
}

public enum AkFloorPlane
{
	AkFloorPlane_XZ = 0,
	AkFloorPlane_XY,
	AkFloorPlane_YZ,
    /// <summary>
    /// Alias with the same value 0 as the XZ plane, so the two names compare equal.
    /// </summary>
    AkFloorPlane_Default = AkFloorPlane_XZ
}

public enum AkDynamicSequenceType : int
{
    DynamicSequenceType_SampleAccurate = 0,
    DynamicSequenceType_NormalTransition = 1
}
