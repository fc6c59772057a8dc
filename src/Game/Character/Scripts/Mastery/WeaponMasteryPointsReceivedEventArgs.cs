/*
 * Payload for the weapon-mastery-points-applied event: the character entity and the points for
 * each weapon type.
 */
using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Unity.Entities;

namespace Game.Character.Scripts.Mastery
{
    public class WeaponMasteryPointsReceivedEventArgs
    {
        public Entity CharacterEntity { get; set; }
        public Dictionary<WeaponType, float> Points { get; set; }
    }
}
