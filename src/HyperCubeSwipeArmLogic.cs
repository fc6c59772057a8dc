/*
 * Damage trigger for a boss arm. It gathers its child TriggerCallbacks and gates their enter
 * events on a damage flag, a cooldown and the player's roll state. It then deals damage through
 * the assigned SimpleDamageDealer and plays a pooled hit effect. Other code switches it with
 * EnableColliders or ForceColliderState. After a hit it either shuts itself off or, with
 * m_autoReenable, waits for the struck collider to leave. Cooldown length comes from the owner's
 * HyperCubeCoreArmLogic, found in Start.
 */
using System.Collections;
using Oblelin.Engine;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.Combat.HyperCube;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using UnityEngine;

public class HyperCubeSwipeArmLogic : MonoBehaviour, IDamageSource, IOwner
{
   [SerializeField] SimpleDamageDealer          m_simpleDamageDealer;
   [SerializeField] LayerMask                   m_layerMask;
   [SerializeField] TargetBitMask               m_targetBitMask;
   [SerializeField] BaseCharacterLogic          m_owner;
   [SerializeField] SelfManagedVfxNullable      m_swipeHitVFX;
   [SerializeField] bool                        m_autoReenable;
   [SerializeField] SimpleDamageDealerConfig    m_hypercubePhase2IdleDamageConfig;
   [SerializeField] SimpleDamageDealerConfig    m_hypercubePhase2ArmPericeDamageConfig;
   [SerializeField] SimpleDamageDealerConfig    m_hypercubePhase2ArmSlapDamageConfig;
   [SerializeField] SimpleDamageDealerConfig    m_hypercubePhase2ArmRotateDamageConfig;
   TriggerCallback[]            m_triggerCallbacks;
   HyperCubeCoreArmLogic        m_coreArmLogic;
   bool                         m_dealDamage;
   bool                         m_isInCoolDown;
   Collider                     m_target;

   public SimpleDamageDealer                    DamageDealer                            => m_simpleDamageDealer;
   public MapNullable<BaseCharacterLogic>       Owner                                   => new MapNullable<BaseCharacterLogic>(m_owner);
   public LayerMask                             LayerMask                               => m_layerMask;
   public TargetBitMask                         TargetMask                              => m_targetBitMask;
   public SimpleDamageDealerConfig              HypercubePhase2IdleDamageConfig         => m_hypercubePhase2IdleDamageConfig;
   public SimpleDamageDealerConfig              HypercubePhase2ArmPericeDamageConfig    => m_hypercubePhase2ArmPericeDamageConfig;
   public SimpleDamageDealerConfig              HypercubePhase2ArmSlapDamageConfig      => m_hypercubePhase2ArmSlapDamageConfig;
   public SimpleDamageDealerConfig              HypercubePhase2ArmRotateDamageConfig    => m_hypercubePhase2ArmRotateDamageConfig;

   void Awake()
   {
      SetupTriggers();
      m_simpleDamageDealer.DamageHandler = new DamageHandler();
   }

   void Start()
   {
      m_coreArmLogic = m_owner.GetComponent<HyperCubeCoreArmLogic>();
   }

   public void SetupTriggers()
   {
      // This guard means the call in Awake and the lazy call from EnableColliders subscribe each
      // callback only once.
      if (m_triggerCallbacks != null)
      {
         return;
      }

      // Passing true includes inactive children. The callback components start disabled, while
      // colliders keep their authored state.
      m_triggerCallbacks = GetComponentsInChildren<TriggerCallback>(true);

      for (int i = 0; i < m_triggerCallbacks.Length; i++)
      {
         m_triggerCallbacks[i].enabled = false;
         m_triggerCallbacks[i].OnEnter += OnEnter;
         if (m_autoReenable)
         {
            // Exit events are only needed to re-arm damage in auto-reenable mode, and OnDestroy
            // repeats this check when unsubscribing.
            m_triggerCallbacks[i].OnExit += OnExit;
         }
      }
   }

   void OnDestroy()
   {
      for (int i = 0; i < m_triggerCallbacks.Length; i++)
      {
         m_triggerCallbacks[i].OnEnter -= OnEnter;
         if (m_autoReenable)
         {
            m_triggerCallbacks[i].OnExit -= OnExit;
         }
      }
   }

   public void EnableColliders(bool enable)
   {
      if (m_triggerCallbacks == null)
      {
         // This lets EnableColliders be called before Awake has run.
         SetupTriggers();
      }
      for (int i = 0; i < m_triggerCallbacks.Length; i++)
      {
         m_triggerCallbacks[i].GetComponent<Collider>().enabled = enable;
         m_triggerCallbacks[i].enabled                          = enable;
      }

      m_dealDamage = enable;
   }

   public void ForceColliderState(bool state)
   {
      // Unlike EnableColliders, this leaves the TriggerCallback components' enabled state as it
      // was.
      for (int i = 0; i < m_triggerCallbacks.Length; i++)
      {
         m_triggerCallbacks[i].gameObject.GetComponent<Collider>().enabled = state;
      }
      m_dealDamage = state;
   }

   public void EnableAllColliders()
   {
      ForceColliderState(true);
   }

   IEnumerator EnterArmAttactCoolDown()
   {
      // Without a core arm logic the coroutine ends at once, so hits are never put on cooldown.
      if (m_coreArmLogic != null)
      {
         // A hit landing during a cooldown doesn't extend it.
         if (m_isInCoolDown)
         {
            yield break;
         }

         m_isInCoolDown = true;
         yield return new WaitForSeconds(m_coreArmLogic.CoreConfig.Phase2DamageCoolDown);
         m_isInCoolDown = false;
      }
   }

   void OnEnter(Collider other)
   {
      if (!m_dealDamage)
      {
         return;
      }

      if (m_isInCoolDown)
      {
         return;
      }

      PlayerCharacterLogic playerCharacterLogic = other.GetComponent<PlayerCharacterLogic>();
      // Non-players and rolling players are skipped, so a roll passes through the arm.
      if (!playerCharacterLogic || playerCharacterLogic.RollLogic.IsRolling)
      {
         return;
      }

      // While the core arm is casting the skill at Phase2SkillKeys index 1, a hit switches off
      // only the colliders and starts the cooldown. If this DealTo fails, execution falls through
      // to the general attempt below, which calls DealTo again.
      if (m_coreArmLogic != null && m_coreArmLogic.HyperCubeSkill.CheckSkillCasting(m_coreArmLogic.HyperCubeConfig.SkillConfig.Phase2SkillKeys[1])
          && m_simpleDamageDealer.DealTo(other, this, other.transform.position) == BaseDamageDealer.Result.SUCCESS)
      {
         BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_swipeHitVFX.Value).Pop().Play(other.bounds.center);
         ForceColliderState(false);
         StartCoroutine(EnterArmAttactCoolDown());
         return;
      }

      if (m_simpleDamageDealer.DealTo(other, this, other.transform.position) == BaseDamageDealer.Result.SUCCESS)
      {
         BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_swipeHitVFX.Value).Pop().Play(other.bounds.center);
         if (!m_autoReenable)
         {
            // Without auto-reenable, the arm stays off until something calls EnableColliders or
            // ForceColliderState again.
            EnableColliders(false);
         }
         else
         {
            // The colliders stay on, but damage pauses until this same collider leaves and OnExit
            // turns it back on.
            m_dealDamage = false;
            m_target     = other;
         }
         StartCoroutine(EnterArmAttactCoolDown());
      }
   }

   void OnExit(Collider other)
   {
      if (m_autoReenable && !m_dealDamage && other == m_target)
      {
         m_dealDamage = true;
      }
   }
}
