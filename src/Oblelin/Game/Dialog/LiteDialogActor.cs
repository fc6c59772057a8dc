/*
 * Editor-made asset that holds a lite dialog speaker's localized name, icon and a world-space text
 * offset, and exposes them read-only.
 */
using Oblelin.Engine.Database;
using I2.Loc;
using Sirenix.OdinInspector;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Dialog
{
    [CreateAssetMenu(fileName = "LiteDialogActor", menuName = "Characters/LiteDialogActor")]
    public class LiteDialogActor : DatabaseObject
    {
        [SerializeField]
        private Vector3 m_liteTextOffsetWorldSpace;

        [SerializeField]
        private Sprite m_icon;

        [SerializeField]
        private LocalizedString m_name;
        
        public Vector3 LiteTextOffsetWorldSpace => m_liteTextOffsetWorldSpace;

        public Sprite Icon => m_icon;

        public LocalizedString Name => m_name;
    }
}
