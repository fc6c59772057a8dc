namespace Oblelin.Game.AI {

	/// <summary>
	/// A Boss damageable class. Give the abstruction of bosses' phase control getter and setter.
	/// </summary>
	public class BossDamageable : BaseDamageable
	{
		/// <summary>
		/// Current Phase that the damageable hold.
		/// </summary>
		private int m_phase;

		/// <summary>
		/// Current Phase that the damageable hold.
		/// </summary>
		public int Phase { get { return m_phase; } }

		/// <summary>
		/// Set the current phase that the damageable hold
		/// </summary>
		/// <param name="phase">New phase to be set</param>
		public void SetPhase(int phase)
		{
			// Any value is accepted; no range check is made.
			m_phase = phase;
		}

		/// <summary>
		/// Advance to an another phase.
		/// </summary>
		public void AdvancePhase()
		{
			// Phases have no upper bound, so repeated calls keep counting up.
			++m_phase;
		}
	}

}
