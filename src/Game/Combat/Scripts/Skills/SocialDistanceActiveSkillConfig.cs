/*
 * Stores the SocialDistance aura settings as a ScriptableObject asset. These are the duration and
 * pulse interval, the masks for the buff pass, an area damage dealer, a simple buff dealer, the
 * aura VFX and the start and stop sounds. Create builds the runtime skill with this config passed
 * in.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	[CreateAssetMenu(fileName = "SocialDistanceActiveSkillConfig",
		menuName = "Skills/Active/SocialDistanceActiveSkillConfig", order = 0)]
	public class SocialDistanceActiveSkillConfig : BaseActiveSkillConfig
	{
		/// <summary>
		/// Both values are in the same units as the deltaTime passed to the skill's Update.
		/// Duration 5 with interval 1 gives pulses at roughly 0, 1, 2, 3 and 4 seconds.
		/// </summary>
		[SerializeField] private float m_duration;
		[SerializeField] private float m_searchInterval;
		/// <summary>
		/// These masks apply only while the buff dealer runs. Damage pulses use the skill's own
		/// masks instead.
		/// </summary>
		[SerializeField] private LayerMask m_skillLayerMask;

		[SerializeField] private TargetBitMask m_skillTargetMask;
		[SerializeField] private AOEDamageDealerConfig m_damageDealerConfig;
		[SerializeField] private SimpleDamageDealerConfig m_buffDamageDealerConfig;
		/// <summary>
		/// The skill plays this effect attached to the owner's transform, then stops and releases
		/// it itself when the aura ends.
		/// </summary>
		[SerializeField] private UserManagedVfx m_vfx;

		[SerializeField] private AK.Wwise.Event m_startEvent;
		[SerializeField] private AK.Wwise.Event m_stopEvent;

		public float Duration => m_duration;
		public float SearchInterval => m_searchInterval;
		public LayerMask SkillLayerMask => m_skillLayerMask;

		public TargetBitMask SkillTargetMask => m_skillTargetMask;
		public AOEDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
		public SimpleDamageDealerConfig BuffDamageDealerConfig => m_buffDamageDealerConfig;
		public UserManagedVfx Vfx => m_vfx;
		public AK.Wwise.Event StartEvent => m_startEvent;
		public AK.Wwise.Event StopEvent => m_stopEvent;


		public override BaseSkill Create()
		{
			return new SocialDistanceActiveSkill(this);
		}
	}
}
