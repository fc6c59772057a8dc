/*
 * Database asset pairing a color shown in UI with an asset reference to a material. Both are set
 * in the inspector and exposed read-only.
 */
using Oblelin.Engine;
using Oblelin.Engine.Assets;
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Game.CharacterCustomization
{
    [CreateAssetMenu(menuName = ("Oblelin/CharacterCustomization/" + nameof(CustomizationPartColorConfig)))]
    public class CustomizationPartColorConfig : DatabaseObject
    {
        public Color                                    UIColor => m_uiColor;
        public AssetRef<Material>                       MaterialAssetRef => m_materialAssetRef;
        
        [SerializeField] private Color                  m_uiColor;
        [SerializeField] private AssetRef<Material>     m_materialAssetRef;
    }
}
