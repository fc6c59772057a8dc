using Oblelin.Game.BaseCamp.BasePlanning.Foundation;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// FoundationInstancesComponent has no properties in its bag; its instances are not saved.
	/// </summary>
	internal class Oblelin_Game_BaseCamp_BasePlanning_Foundation_FoundationInstancesComponent_PropertyBag : ContainerPropertyBag<FoundationInstancesComponent>
	{
		public Oblelin_Game_BaseCamp_BasePlanning_Foundation_FoundationInstancesComponent_PropertyBag()
		{
		}
	}
}
