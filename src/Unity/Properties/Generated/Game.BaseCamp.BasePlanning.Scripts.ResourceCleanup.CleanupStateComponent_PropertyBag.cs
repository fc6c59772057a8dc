using Game.BaseCamp.BasePlanning.Scripts.ResourceCleanup;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// CleanupStateComponent has no properties in its bag; its selection is not saved.
	/// </summary>
	internal class Game_BaseCamp_BasePlanning_Scripts_ResourceCleanup_CleanupStateComponent_PropertyBag : ContainerPropertyBag<CleanupStateComponent>
	{
		public Game_BaseCamp_BasePlanning_Scripts_ResourceCleanup_CleanupStateComponent_PropertyBag()
		{
		}
	}
}
