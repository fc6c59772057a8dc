/*
 * Exposes each graphics option held in GraphicSettings as a named, writable Unity.Properties
 * property, so visitors such as serializers can read and write every option without reflection.
 * The constructor adds one property object per option, and the bag presents them in that order.
 * Each property class pairs a Name string with a getter and setter that go straight to the
 * matching member of the container. The container is passed by ref, so writes land in the caller's
 * instance. Several options share the QualityLevel enum, while others use HDRP, rendering or
 * UnityEngine types directly.
 */
using Oblelin.Game;

namespace Unity.Properties.Generated
{
	internal class Oblelin_Game_GraphicSettings_PropertyBag : ContainerPropertyBag<GraphicSettings>
	{
		public Oblelin_Game_GraphicSettings_PropertyBag()
		{
			// The order of these calls fixes the order in which visitors meet the options;
			// reordering them changes the traversal order but not the names.
			AddProperty(new ResourcesQuality_Property());
			AddProperty(new VSyncType_Property());
			AddProperty(new ShadowQuality_Property());
			AddProperty(new AntialiasingMode_Property());
			AddProperty(new TAALevel_Property());
			AddProperty(new SMAALevel_Property());
			// Resolution is a nested ResolutionData value; visitors reach its inner fields only
			// through a property bag for ResolutionData, which this bag does not register.
			AddProperty(new Resolution_Property());
			AddProperty(new DisplayMode_Property());
			AddProperty(new DisplayIndex_Property());
			AddProperty(new SSAOQuality_Property());
			AddProperty(new UseReflectionProbes_Property());
			AddProperty(new SSSQuality_Property());
			AddProperty(new MaterialQuality_Property());
			AddProperty(new BloomQuality_Property());
			AddProperty(new FogQuality_Property());
			AddProperty(new EnableVolumetrics_Property());
			AddProperty(new GrassDensity_Property());
			AddProperty(new GrassQuality_Property());
		}

		/// <summary>
		/// Resources quality uses the shared QualityLevel enum, as do SSAO, SSS, bloom, fog and
		/// both grass options.
		/// </summary>
		class ResourcesQuality_Property : Property<GraphicSettings, QualityLevel>
		{
			/// <summary>
			/// The Name string is how visitors identify this value; renaming it changes the key any
			/// name-based reader sees, independently of the C# member name.
			/// </summary>
			public override string Name { get { return "ResourcesQuality"; } }
			/// <summary>
			/// IsReadOnly false tells visitors they may call SetValue; every property in this bag
			/// answers the same.
			/// </summary>
			public override bool IsReadOnly { get { return false; } }
			public override QualityLevel GetValue(ref GraphicSettings container) => container.ResourcesQuality;
			public override void SetValue(ref GraphicSettings container, QualityLevel value) => container.ResourcesQuality = value;
		}

		/// <summary>
		/// VSyncType is its own enum type and is passed through unchanged.
		/// </summary>
		class VSyncType_Property : Property<GraphicSettings, VSyncType>
		{
			public override string Name { get { return "VSyncType"; } }
			public override bool IsReadOnly { get { return false; } }
			public override VSyncType GetValue(ref GraphicSettings container) => container.VSyncType;
			public override void SetValue(ref GraphicSettings container, VSyncType value) => container.VSyncType = value;
		}

		/// <summary>
		/// Shadows use Quality4Level, not QualityLevel, so their allowed values come from a
		/// different enum than the other quality options.
		/// </summary>
		class ShadowQuality_Property : Property<GraphicSettings, Quality4Level>
		{
			public override string Name { get { return "ShadowQuality"; } }
			public override bool IsReadOnly { get { return false; } }
			public override Quality4Level GetValue(ref GraphicSettings container) => container.ShadowQuality;
			public override void SetValue(ref GraphicSettings container, Quality4Level value) => container.ShadowQuality = value;
		}

		/// <summary>
		/// The value type is HDRP's HDAdditionalCameraData.AntialiasingMode enum, so stored values
		/// follow that enum's members.
		/// </summary>
		class AntialiasingMode_Property : Property<GraphicSettings, UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData.AntialiasingMode>
		{
			public override string Name { get { return "AntialiasingMode"; } }
			public override bool IsReadOnly { get { return false; } }
			/// <summary>
			/// GetValue returns a copy of the enum value; changing that copy has no effect until it
			/// is passed back through SetValue.
			/// </summary>
			public override UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData.AntialiasingMode GetValue(ref GraphicSettings container) => container.AntialiasingMode;
			public override void SetValue(ref GraphicSettings container, UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData.AntialiasingMode value) => container.AntialiasingMode = value;
		}

		/// <summary>
		/// TAA and SMAA levels are kept as separate properties, and both are read and written
		/// whichever antialiasing mode is selected.
		/// </summary>
		class TAALevel_Property : Property<GraphicSettings, UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData.TAAQualityLevel>
		{
			public override string Name { get { return "TAALevel"; } }
			public override bool IsReadOnly { get { return false; } }
			public override UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData.TAAQualityLevel GetValue(ref GraphicSettings container) => container.TAALevel;
			public override void SetValue(ref GraphicSettings container, UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData.TAAQualityLevel value) => container.TAALevel = value;
		}

		class SMAALevel_Property : Property<GraphicSettings, UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData.SMAAQualityLevel>
		{
			public override string Name { get { return "SMAALevel"; } }
			public override bool IsReadOnly { get { return false; } }
			public override UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData.SMAAQualityLevel GetValue(ref GraphicSettings container) => container.SMAALevel;
			public override void SetValue(ref GraphicSettings container, UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData.SMAAQualityLevel value) => container.SMAALevel = value;
		}

		class Resolution_Property : Property<GraphicSettings, ResolutionData>
		{
			public override string Name { get { return "Resolution"; } }
			public override bool IsReadOnly { get { return false; } }
			public override ResolutionData GetValue(ref GraphicSettings container) => container.Resolution;
			public override void SetValue(ref GraphicSettings container, ResolutionData value) => container.Resolution = value;
		}

		/// <summary>
		/// DisplayMode holds UnityEngine.FullScreenMode, the engine's enum for windowed and
		/// fullscreen modes.
		/// </summary>
		class DisplayMode_Property : Property<GraphicSettings, UnityEngine.FullScreenMode>
		{
			public override string Name { get { return "DisplayMode"; } }
			public override bool IsReadOnly { get { return false; } }
			public override UnityEngine.FullScreenMode GetValue(ref GraphicSettings container) => container.DisplayMode;
			public override void SetValue(ref GraphicSettings container, UnityEngine.FullScreenMode value) => container.DisplayMode = value;
		}

		/// <summary>
		/// DisplayIndex is a plain int; SetValue stores any value, including negatives or indices
		/// past the connected displays, with no range check here.
		/// </summary>
		class DisplayIndex_Property : Property<GraphicSettings, int>
		{
			public override string Name { get { return "DisplayIndex"; } }
			public override bool IsReadOnly { get { return false; } }
			public override int GetValue(ref GraphicSettings container) => container.DisplayIndex;
			public override void SetValue(ref GraphicSettings container, int value) => container.DisplayIndex = value;
		}

		class SSAOQuality_Property : Property<GraphicSettings, QualityLevel>
		{
			public override string Name { get { return "SSAOQuality"; } }
			public override bool IsReadOnly { get { return false; } }
			public override QualityLevel GetValue(ref GraphicSettings container) => container.SSAOQuality;
			public override void SetValue(ref GraphicSettings container, QualityLevel value) => container.SSAOQuality = value;
		}

		/// <summary>
		/// Boolean toggles such as this one and EnableVolumetrics map straight to the container
		/// field with no conversion.
		/// </summary>
		class UseReflectionProbes_Property : Property<GraphicSettings, bool>
		{
			public override string Name { get { return "UseReflectionProbes"; } }
			public override bool IsReadOnly { get { return false; } }
			public override bool GetValue(ref GraphicSettings container) => container.UseReflectionProbes;
			public override void SetValue(ref GraphicSettings container, bool value) => container.UseReflectionProbes = value;
		}

		class SSSQuality_Property : Property<GraphicSettings, QualityLevel>
		{
			public override string Name { get { return "SSSQuality"; } }
			public override bool IsReadOnly { get { return false; } }
			public override QualityLevel GetValue(ref GraphicSettings container) => container.SSSQuality;
			public override void SetValue(ref GraphicSettings container, QualityLevel value) => container.SSSQuality = value;
		}

		/// <summary>
		/// MaterialQuality uses the SRP core enum UnityEngine.Rendering.MaterialQuality rather than
		/// the shared QualityLevel.
		/// </summary>
		class MaterialQuality_Property : Property<GraphicSettings, UnityEngine.Rendering.MaterialQuality>
		{
			public override string Name { get { return "MaterialQuality"; } }
			public override bool IsReadOnly { get { return false; } }
			public override UnityEngine.Rendering.MaterialQuality GetValue(ref GraphicSettings container) => container.MaterialQuality;
			public override void SetValue(ref GraphicSettings container, UnityEngine.Rendering.MaterialQuality value) => container.MaterialQuality = value;
		}

		/// <summary>
		/// Bloom, fog, SSAO and SSS each read and write their own field; sharing the QualityLevel
		/// type does not link their values.
		/// </summary>
		class BloomQuality_Property : Property<GraphicSettings, QualityLevel>
		{
			public override string Name { get { return "BloomQuality"; } }
			public override bool IsReadOnly { get { return false; } }
			public override QualityLevel GetValue(ref GraphicSettings container) => container.BloomQuality;
			public override void SetValue(ref GraphicSettings container, QualityLevel value) => container.BloomQuality = value;
		}

		class FogQuality_Property : Property<GraphicSettings, QualityLevel>
		{
			public override string Name { get { return "FogQuality"; } }
			public override bool IsReadOnly { get { return false; } }
			public override QualityLevel GetValue(ref GraphicSettings container) => container.FogQuality;
			public override void SetValue(ref GraphicSettings container, QualityLevel value) => container.FogQuality = value;
		}

		class EnableVolumetrics_Property : Property<GraphicSettings, bool>
		{
			public override string Name { get { return "EnableVolumetrics"; } }
			public override bool IsReadOnly { get { return false; } }
			public override bool GetValue(ref GraphicSettings container) => container.EnableVolumetrics;
			public override void SetValue(ref GraphicSettings container, bool value) => container.EnableVolumetrics = value;
		}

		/// <summary>
		/// Grass density is stored as a QualityLevel step, not as a numeric density.
		/// </summary>
		class GrassDensity_Property : Property<GraphicSettings, QualityLevel>
		{
			public override string Name { get { return "GrassDensity"; } }
			public override bool IsReadOnly { get { return false; } }
			public override QualityLevel GetValue(ref GraphicSettings container) => container.GrassDensity;
			public override void SetValue(ref GraphicSettings container, QualityLevel value) => container.GrassDensity = value;
		}

		/// <summary>
		/// This is the last property added, so visitors reach it last.
		/// </summary>
		class GrassQuality_Property : Property<GraphicSettings, QualityLevel>
		{
			public override string Name { get { return "GrassQuality"; } }
			public override bool IsReadOnly { get { return false; } }
			public override QualityLevel GetValue(ref GraphicSettings container) => container.GrassQuality;
			public override void SetValue(ref GraphicSettings container, QualityLevel value) => container.GrassQuality = value;
		}

	}
}
