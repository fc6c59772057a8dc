/*
 * Lets Unity Properties visitors read and write the five float volume fields of
 * OblelinAudioSettings.AudioSettingsData: master, ambient, music, sound effects and voice over.
 * Each property pairs an exact name string with direct field access, and all five are writable.
 * They are added in that order, and visitors meet them in that order.
 */
using Oblelin.Engine;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the saved volume of each audio channel.
	/// </summary>
	internal class Oblelin_Engine_OblelinAudioSettings_AudioSettingsData_PropertyBag : ContainerPropertyBag<OblelinAudioSettings.AudioSettingsData>
	{
		public Oblelin_Engine_OblelinAudioSettings_AudioSettingsData_PropertyBag()
		{
			// To add a channel, add a new field, a property class like those below, and an
			// AddProperty call here.
			AddProperty(new MasterVolume_Property());
			AddProperty(new AmbientVolume_Property());
			AddProperty(new MusicVolume_Property());
			AddProperty(new SoundEffectsVolume_Property());
			AddProperty(new VoiceOverVolume_Property());
		}

		class MasterVolume_Property : Property<OblelinAudioSettings.AudioSettingsData, float>
		{
			/// <summary>
			/// Lookups by name use this exact string, which matches the field's name.
			/// </summary>
			public override string Name { get { return "MasterVolume"; } }
			/// <summary>
			/// The property is writable, so visitors can assign a volume through SetValue.
			/// </summary>
			public override bool IsReadOnly { get { return false; } }
			public override float GetValue(ref OblelinAudioSettings.AudioSettingsData container) => container.MasterVolume;
			/// <summary>
			/// SetValue stores the float as given, and no range is enforced here.
			/// </summary>
			public override void SetValue(ref OblelinAudioSettings.AudioSettingsData container, float value) => container.MasterVolume = value;
		}

		class AmbientVolume_Property : Property<OblelinAudioSettings.AudioSettingsData, float>
		{
			public override string Name { get { return "AmbientVolume"; } }
			public override bool IsReadOnly { get { return false; } }
			/// <summary>
			/// This follows the same pattern as MasterVolume; only the name and the field differ.
			/// </summary>
			public override float GetValue(ref OblelinAudioSettings.AudioSettingsData container) => container.AmbientVolume;
			public override void SetValue(ref OblelinAudioSettings.AudioSettingsData container, float value) => container.AmbientVolume = value;
		}

		class MusicVolume_Property : Property<OblelinAudioSettings.AudioSettingsData, float>
		{
			public override string Name { get { return "MusicVolume"; } }
			public override bool IsReadOnly { get { return false; } }
			public override float GetValue(ref OblelinAudioSettings.AudioSettingsData container) => container.MusicVolume;
			public override void SetValue(ref OblelinAudioSettings.AudioSettingsData container, float value) => container.MusicVolume = value;
		}

		class SoundEffectsVolume_Property : Property<OblelinAudioSettings.AudioSettingsData, float>
		{
			public override string Name { get { return "SoundEffectsVolume"; } }
			public override bool IsReadOnly { get { return false; } }
			public override float GetValue(ref OblelinAudioSettings.AudioSettingsData container) => container.SoundEffectsVolume;
			/// <summary>
			/// The container is taken by ref, so each write changes the caller's settings and not a
			/// copy.
			/// </summary>
			public override void SetValue(ref OblelinAudioSettings.AudioSettingsData container, float value) => container.SoundEffectsVolume = value;
		}

		class VoiceOverVolume_Property : Property<OblelinAudioSettings.AudioSettingsData, float>
		{
			public override string Name { get { return "VoiceOverVolume"; } }
			public override bool IsReadOnly { get { return false; } }
			public override float GetValue(ref OblelinAudioSettings.AudioSettingsData container) => container.VoiceOverVolume;
			public override void SetValue(ref OblelinAudioSettings.AudioSettingsData container, float value) => container.VoiceOverVolume = value;
		}
	}
}
