/*
 * Reads the weapon and non-combat mastery components of the shown character entity and passes them
 * to two child views. Each child view gets the entity first and then its mastery data.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Game.Character.Scripts.Mastery;
using System.Threading;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class CharacterMasteriesView : EntityViewUI
    {
        [UnityEngine.SerializeField]
        private WeaponMasteriesView m_weaponMasteriesView = null;
        [UnityEngine.SerializeField]
        private NonCombatMasteriesView m_nonCombatMasteriesView = null;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // GetComponentData reads the components directly, so the entity needs both
            // WeaponMastery and NonCombatMastery before this view refreshes.
            WeaponMastery weaponMastery = ECS.EntityManager.GetComponentData<WeaponMastery>(Data);
            NonCombatMastery nonCombatMastery = ECS.EntityManager.GetComponentData<NonCombatMastery>(Data);

            m_weaponMasteriesView.Setup(Data);
            m_weaponMasteriesView.Setup(weaponMastery);

            m_nonCombatMasteriesView.Setup(Data);
            m_nonCombatMasteriesView.Setup(nonCombatMastery);
        }
    }
}
