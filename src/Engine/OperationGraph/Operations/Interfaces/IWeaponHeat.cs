/*
 * Gives access to an IHeatHandler through a property of the same name.
 */
namespace Engine.OperationGraph.Operations.Interfaces
{
	public interface IWeaponHeat
	{
		IHeatHandler IHeatHandler { get; }
	}
}
