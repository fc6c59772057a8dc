/*
 * A database asset that pairs a unique id with stored placement metadata. ReferenceManager loads
 * all of these at Init, and StaticReferencesManager scans them when its cache misses.
 */
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Engine
{
    [CreateAssetMenu(menuName = "Oblelin/Reference")]
    public class ReferenceAsset : DatabaseObject
    {
        [SerializeField]
        private UniqueId m_value;
        [SerializeField]
        private ReferencedObjectMeta m_meta;

        public UniqueId Value => m_value;

        public ReferencedObjectMeta Meta => m_meta;
    }
}
