using Oblelin.Game.AI.Pathfinding;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// PathfindingRequestComponent has no properties in its bag; a request is not saved.
	/// </summary>
	internal class Oblelin_Game_AI_Pathfinding_PathfindingRequestComponent_PropertyBag : ContainerPropertyBag<PathfindingRequestComponent>
	{
		public Oblelin_Game_AI_Pathfinding_PathfindingRequestComponent_PropertyBag()
		{
		}
	}
}
