using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Base class for all systems that must run on the main thread.
    /// </summary>
    public abstract class MainThreadSystemBase : SystemBase {
		protected EndSimulationEntityCommandBufferSystem m_endSimulationEcbSystem;

		protected override void OnCreate() {
			base.OnCreate();
			m_endSimulationEcbSystem = World.GetOrCreateSystem<EndSimulationEntityCommandBufferSystem>();
		}
		
		/// <summary>
		/// Records into a fresh buffer each update, played back by the end-of-simulation buffer
		/// system; a subclass that overrides this updates without one.
		/// </summary>
		protected override void OnUpdate() {
			OnUpdate(m_endSimulationEcbSystem.CreateCommandBuffer());
		}
		
		/// <summary>
		/// Use the provided EntityCommandBuffer here to record actions.
		/// </summary>
		protected virtual void OnUpdate(EntityCommandBuffer ecb) { }
	}
}
