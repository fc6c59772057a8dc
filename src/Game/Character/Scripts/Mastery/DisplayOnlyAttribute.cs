/*
 * Marker attribute with no members; BaseMasteryData puts it on its mastery type field.
 */
using UnityEngine;

namespace Game.Character.Scripts.Mastery
{
    public class DisplayOnlyAttribute : PropertyAttribute
    {
    }
}
