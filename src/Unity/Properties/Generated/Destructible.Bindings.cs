/*
 * Exposes the Destroyed flag of DestructibleData to Unity.Properties, so visitors such as
 * serializers can read and write it by name through this bag instead of reflection.
 */
using Oblelin.Game.Destructibles;

namespace Unity.Properties.Generated
{
	internal class Oblelin_Game_Destructibles_DestructibleData_PropertyBag : ContainerPropertyBag<DestructibleData>
	{
		public Oblelin_Game_Destructibles_DestructibleData_PropertyBag()
		{
			AddProperty(new Destroyed_Property());
		}

		class Destroyed_Property : Property<DestructibleData, bool>
		{
			public override string Name { get { return "Destroyed"; } }
			public override bool IsReadOnly { get { return false; } }
			public override bool GetValue(ref DestructibleData container) => container.Destroyed;
			/// <summary>
			/// Writes through the ref parameter, so the caller's own container is changed.
			/// </summary>
			public override void SetValue(ref DestructibleData container, bool value) => container.Destroyed = value;
		}
	}
}
