/*
 * Database asset for one resource type, holding its item name. ResourceSystem creates an
 * amount-tracking entity for each such asset.
 */
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Game.Resources
{
    [CreateAssetMenu(fileName = "ResourceConfig", menuName = "Oblelin/Config/Resources")]
    public class ResourceConfig : DatabaseObject
    {
        [SerializeField]
        private string m_itemName;
        public string ItemName => m_itemName;
    }
}
