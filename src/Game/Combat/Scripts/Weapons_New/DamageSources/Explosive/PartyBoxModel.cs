/*
 * Explosive model that also exposes the Animator driven by the party box and the medical ward.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    public class PartyBoxModel : ExplosiveModel
    {
        [SerializeField] private Animator m_animator;
        public Animator Animator => m_animator;
    }
}
