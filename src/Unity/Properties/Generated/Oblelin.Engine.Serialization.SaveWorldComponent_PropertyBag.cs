using Oblelin.Engine.Serialization;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// SaveWorldComponent has no properties in its bag; a save request is not saved.
	/// </summary>
	internal class Oblelin_Engine_Serialization_SaveWorldComponent_PropertyBag : ContainerPropertyBag<SaveWorldComponent>
	{
		public Oblelin_Engine_Serialization_SaveWorldComponent_PropertyBag()
		{
		}
	}
}
