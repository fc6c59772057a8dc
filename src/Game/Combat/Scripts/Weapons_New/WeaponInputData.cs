/*
 * Weapon input as a value type: each action has a raw flag and a block flag, and the Is… getters
 * report the flag only when unblocked. IsPrimaryActive and IsSecondaryActive report the raw flag
 * regardless. Copies are independent; EMPTY is all false with a zero axis.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
	public struct WeaponInputData
	{
		public float SwitchAxis { get; set; }
		public int SkillIndex { get; set; }
		public bool IsAI { get; set; }
		private bool m_isPrimary;
		public bool IsPrimaryActive => m_isPrimary;
		public bool IsPrimary { get => m_isPrimary && !IsPrimaryBlocked; set => m_isPrimary = value; }
		private bool m_isSecondary;
		public bool IsSecondaryActive => m_isSecondary;
		public bool IsSecondary { get => m_isSecondary && !IsSecondaryBlocked; set => m_isSecondary = value; }
		private bool m_isReload;
		public bool IsReload { get => m_isReload && !IsReloadBlocked; set => m_isReload = value; }
		public bool IsSwitch { get; set; }
		/// <summary>
		/// Any nonzero axis in either direction counts, e.g. -0.3 or 0.3.
		/// </summary>
		public bool IsSwitchAxis => Mathf.Abs(SwitchAxis) > 0f && !IsSwitchAxisBlocked;
		private bool m_isSkillExecute;
		public bool IsSkillExecute { get => m_isSkillExecute && !IsSkillExecuteBlocked; set => m_isSkillExecute = value; }
		public bool IsPrimaryBlocked { get; set; }
		public bool IsSecondaryBlocked { get; set; }
		public bool IsReloadBlocked { get; set; }
		public bool IsSwitchAxisBlocked { get; set; }
		public bool IsSkillExecuteBlocked { get; set; }
		private bool m_isAllBlocked;
		public bool IsAllBlocked
		{
			get => m_isAllBlocked;
			set
			{
				// Only ORs into the individual block flags. Setting true blocks everything;
				// setting false clears IsAllBlocked but leaves each block as it was. After true
				// then false, IsPrimary still reads false until IsPrimaryBlocked is cleared.
				m_isAllBlocked = value;
				IsPrimaryBlocked |= value;
				IsSecondaryBlocked |= value;
				IsReloadBlocked |= value;
				IsSwitchAxisBlocked |= value;
				IsSkillExecuteBlocked |= value;
			}
		}
		public Vector3 GroundedReticlePoint { get; set; }
		
		public override string ToString()
		{
			return $"[IsAllBlock = {IsAllBlocked}][IsPrimary = {IsPrimary}][IsSecondary = {IsSecondary}][IsReload = {IsReload}][SwitchAxis = {SwitchAxis}][SkillIndex = {SkillIndex}][SkillExecute = {IsSkillExecute}]";
		}
		
		public static readonly WeaponInputData EMPTY = new WeaponInputData();
	}
}
