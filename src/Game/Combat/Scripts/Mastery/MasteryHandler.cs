/*
 * Awards weapon mastery from combat by listening to game events through a single instance created
 * when the game loads. Creation and destruction events for damage sources keep a map from each
 * source to its weapon type. Every damage event adds the damage to the MasteryData of the source's
 * owner, and when the target is dead each MasteryData converts its share. Leaving combat, or a
 * mission that ends with any status other than Success or Lose, broadcasts each character's
 * accumulated points. Entering combat and every mission end clear the collected data.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Oblelin.Game.Combat.Missions;
using Game.Character.Scripts.Mastery;
using Game.General.Scripts.Player.Base;
using Unity.Entities;
using UnityEngine;

namespace Game.Combat.Scripts.Mastery
{
    using global::General.DataStructures;
    using Weapons_New;
    using Weapons_New.Weapons;


    public class MasteryHandler
    {
        private static MasteryHandler m_instance;

        /// <summary>
        /// Keyed by source.GetHashCode(), so the created, damage and destroyed events for one
        /// source must produce the same hash for lookups to match.
        /// </summary>
        private Dictionary<int, WeaponType> m_damageSourceToWeaponType;
        
        private Dictionary<MapNullable<BaseCharacterLogic>, MasteryData> m_characterToMasteryData;

        #region Accessors
        /// <summary>
        /// Relies on Init having run; a source that was never registered reports WeaponType.NONE.
        /// </summary>
        public static WeaponType GetDamageSourceWeaponType(IDamageSource source)
        {
            if (!m_instance.m_damageSourceToWeaponType.ContainsKey(source.GetHashCode()))
            {
                return WeaponType.NONE;
            }
            return m_instance.m_damageSourceToWeaponType[source.GetHashCode()];
        }


        #endregion

        /// <summary>
        /// RuntimeInitializeOnLoadMethod makes Unity call this at startup. It creates the single
        /// instance, whose constructor subscribes to the events.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void Init()
        {
            m_instance = new MasteryHandler();
        }

        private MasteryHandler()
        {
            EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, GameStateChange);
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, MissionOver);
            EventBus.AddListener<DamageSourceCreatedEventArgs>(DamageSourceEvent.CREATED_EVENT, DamageSourceCreated);
            EventBus.AddListener<DamageSourceDestroyedEventArgs>(DamageSourceEvent.DESTROYED_EVENT,
                DamageSourceDestroyed);
            EventBus.AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, DamageDealt);
            m_damageSourceToWeaponType = new Dictionary<int, WeaponType>();
            m_characterToMasteryData = new Dictionary<MapNullable<BaseCharacterLogic>, MasteryData>();
        }

        /// <summary>
        /// Entering combat drops data left from earlier. Leaving combat applies the data first,
        /// because clearing before ApplyMastery would leave nothing to broadcast.
        /// </summary>
        private void GameStateChange(GameStateChangeData data)
        {
            if (data.AfterState == GameState.Combat)
            {
                m_characterToMasteryData.Clear();
                return;
            }

            if (data.BeforeState == GameState.Combat)
            {
                ApplyMastery();
                m_characterToMasteryData.Clear();
                return;
            }
        }

        private void ApplyMastery()
        {
            foreach (KeyValuePair<MapNullable<BaseCharacterLogic>, MasteryData> pair in m_characterToMasteryData)
            {
                if (pair.Key.IsNull())
                {
                    continue;
                }
                
                Entity entity = pair.Key.Value.CharacterEntity;
                // Points passes the MasteryData's registry dictionary itself, not a copy.
                WeaponMasteryPointsReceivedEventArgs args = new WeaponMasteryPointsReceivedEventArgs
                {
                    CharacterEntity = entity,
                    Points = pair.Value.WeaponToPointsRegistry
                };
                
                EventBus.Broadcast(MasteryEvents.WEAPON_MASTERY_POINTS_APPLIED,args , entity);
            }
        }

        private void DamageDealt(BaseDamageEventArgs args)
        {
            // Damage is recorded before the death check, so the damage from the killing blow is
            // included in the split.
            RegisterDamage(args);
            RegisterDeath(args);
        }

        private void RegisterDeath(BaseDamageEventArgs args)
        {
            BaseDamageable damageable = args.Damageable;
            if (!Map<BaseDamageable, BaseCharacterLogic>.Contains(damageable))
            {
                return;
            }

            if (!damageable.IsDead)
            {
                return;
            }

            // Every tracked character is told about the death; characters that never hit this
            // target return early inside DamageableDeath.
            foreach (KeyValuePair<MapNullable<BaseCharacterLogic>, MasteryData> pair in m_characterToMasteryData)
            {
                pair.Value.DamageableDeath(damageable);
            }
        }

        private void RegisterDamage(BaseDamageEventArgs args)
        {
            // Skips damage from unregistered sources, from sources without a weapon type, and to
            // targets that are not characters.
            if (!m_damageSourceToWeaponType.ContainsKey(args.Source.GetHashCode()))
            {
                return;
            }

            IDamageSource source = args.Source;
            WeaponType type = m_damageSourceToWeaponType[args.Source.GetHashCode()];
            
            if (type == WeaponType.NONE)
            {
                return;
            }
            
            BaseDamageable damageable = args.Damageable;
            if (!Map<BaseDamageable, BaseCharacterLogic>.Contains(damageable))
            {
                return;
            }

            MapNullable<BaseCharacterLogic> ownerCharacter = source.Owner;
            float damage = args.Damage;

            MasteryData data;
            if (m_characterToMasteryData.ContainsKey(ownerCharacter))
            {
                data = m_characterToMasteryData[ownerCharacter];
            }
            else
            {
                // Created on the owner's first qualifying hit. This reads ownerCharacter.Value, so
                // the owner must be set.
                data = new MasteryData(ownerCharacter.Value.CharacterEntity);
                m_characterToMasteryData[ownerCharacter] = data;
            }

            data.RegisterDamage(damageable, type, damage);
        }

        private void DamageSourceCreated(DamageSourceCreatedEventArgs args)
        {
            m_damageSourceToWeaponType[args.DamageSource.GetHashCode()] = args.WeaponType;
        }

        private void DamageSourceDestroyed(DamageSourceDestroyedEventArgs args)
        {
            m_damageSourceToWeaponType.Remove(args.DamageSource.GetHashCode());
        }

        private void MissionOver(MissionData data)
        {
            // Success and Lose only clear the data. Fail, and any status not listed here, falls
            // through to apply mastery before clearing.
            switch (data.MissionStatus)
            {
                case MissionStatus.Success:
                case MissionStatus.Lose:
                {
                    can();
                    return;
                }
                case MissionStatus.Fail:
                {
                    break;
                }
            }
            
            ApplyMastery();
            can();
        }

        /// <summary>
        /// Empties both the source map and the per-character data.
        /// </summary>
        private void can()
        {
            m_damageSourceToWeaponType.Clear();
            m_characterToMasteryData.Clear();
        }

    }
}
