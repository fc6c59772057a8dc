/*
 * Builds the Unity.Properties bag for ResolutionData with three writable int properties: width,
 * height and refresh rate. Each one reads and writes the container's member directly, and visitors
 * reach them in that order.
 */
using Oblelin.Game;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes a screen resolution and its refresh rate.
	/// </summary>
	internal class Oblelin_Game_ResolutionData_PropertyBag : ContainerPropertyBag<ResolutionData>
	{
		public Oblelin_Game_ResolutionData_PropertyBag()
		{
			AddProperty(new Width_Property());
			AddProperty(new Height_Property());
			// Added last, so visitors reach the refresh rate after width and height.
			AddProperty(new RefreshRate_Property());
		}

		class Width_Property : Property<ResolutionData, int>
		{
			public override string Name { get { return "Width"; } }
			public override bool IsReadOnly { get { return false; } }
			public override int GetValue(ref ResolutionData container) => container.Width;
			/// <summary>
			/// Takes any int; no range check is made here, so zero or negative sizes pass through
			/// unchanged.
			/// </summary>
			public override void SetValue(ref ResolutionData container, int value) => container.Width = value;
		}

		class Height_Property : Property<ResolutionData, int>
		{
			public override string Name { get { return "Height"; } }
			public override bool IsReadOnly { get { return false; } }
			public override int GetValue(ref ResolutionData container) => container.Height;
			public override void SetValue(ref ResolutionData container, int value) => container.Height = value;
		}

		class RefreshRate_Property : Property<ResolutionData, int>
		{
			public override string Name { get { return "RefreshRate"; } }
			public override bool IsReadOnly { get { return false; } }
			public override int GetValue(ref ResolutionData container) => container.RefreshRate;
			public override void SetValue(ref ResolutionData container, int value) => container.RefreshRate = value;
		}
	}
}
