/*
 * Base for actions that compare a serialized bool with a flag hash on the trigger. m_name is not
 * read in this class.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public abstract class BaseFlagTriggerAction : BaseTriggerAction
    {
        [SerializeField] private string m_name;
        [SerializeField] private bool m_value;
        [SerializeField] private int m_hash;
        
        public bool Value => m_value;
        
        public int Hash => m_hash;
    }
}
