/*
 * Attribute that stores a long type id, given to its constructor, in a private field.
 */
using System;
using Oblelin.Engine.UI;
using Oblelin.Game.Quest;
using Oblelin.Game.SaveLoad;
using UnityEngine;

namespace Oblelin.Engine.Serialization
{
    public class SaveComponentAttribute : Attribute
    {
        private long m_typeId;

        public SaveComponentAttribute(long typeId)
        {
            m_typeId = typeId;
        }
    }
}
