/*
 * Asset holding the localized tips that LoadingScreen picks one of at random on each Setup.
 */
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [CreateAssetMenu(menuName = "Oblelin/Config/LoadingScreenConfig")]
    public class LoadingScreenConfig : SerializedScriptableObject
    {
        [SerializeField] private LocalizedString[] m_tips;
        public LocalizedString[] Tips
        {
            get => m_tips;
        }
    }
}
