/*
 * Singleton asset that maps each UILayerType to a sorting order value used by canvases.
 */
using System;
using UnityEngine;
using Oblelin.Engine.Tooling;

namespace Oblelin.Engine.UI
{
    [CreateAssetMenu(menuName = "Oblelin/UI/UILayingConfig")]
    public class UILayeringConfig : SingletonScriptableObject<UILayeringConfig>
    {
        [SerializeField, EnumArray(typeof(UILayerType))]
        private UILayerTypePack[] m_uiLayerArray;

        public static int GetUILayerValue(UILayerType uILayer)
        {
            // With no asset loaded, the enum's integer value is used.
            if (Instance == null)
                return (int) uILayer;
            var uiTypeArra = Instance.m_uiLayerArray;
            // Linear search where the first match wins. With no match, the method logs an error
            // and returns 0.
            for (var i = 0; i < uiTypeArra.Length; i++)
            {
                if (uiTypeArra[i].UILayer == uILayer)
                {
                    return uiTypeArra[i].OverrideLayerValue;
                }
            }
            
            Debug.LogError("cant find UI layering value of " + uILayer.ToString() );
            return 0;
        }
    }

    [Serializable]
    public struct UILayerTypePack
    {
        public UILayerType UILayer;
        public int OverrideLayerValue;

        public UILayerTypePack(UILayerType layer)
        {
            UILayer = layer;
            // The default override equals the enum value, which is the same as the no-asset
            // fallback.
            OverrideLayerValue = (int)layer;
        }
    }
}
