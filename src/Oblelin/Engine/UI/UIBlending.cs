/*
 * Shares blend materials between UI graphics. UIBlendMaterialProvider keeps one material per layer
 * and blend mode pair with a reference count; Get returns a MaterialReference whose Dispose lowers
 * the count, and the material is destroyed when it reaches zero. UIBlending, which also runs in
 * edit mode, takes a reference on enable and on inspector changes, assigns its material to the
 * Graphic on the same object, and clears it and disposes the reference on disable.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    internal class UIBlendMaterialProvider : Singleton<UIBlendMaterialProvider>
    {
        /// <summary>
        /// BLEND_PROPERTY is a const, so reading it here before its declaration is fine.
        /// </summary>
        private static readonly int BLEND_PROPERTY_HASH = Shader.PropertyToID(BLEND_PROPERTY);

        private static readonly Shader BLEND_SHADER = Shader.Find("UI/Blend");

        private const string BLEND_PROPERTY = "_BlendMode";

        private class MaterialHandle
        {
            public Material Instance;
            public int Count;
        }

        public class MaterialReference : IDisposable
        {
            public Material Material { get; private set; }

            private Key m_key;

            public MaterialReference(int layer, UIBlendMode blendMode, Material instance)
            {
                m_key = new Key()
                {
                    Layer = layer,
                    BlendMode = blendMode
                };
                Material = instance;
            }

            public void Dispose()
            {
                // Material is nulled after the first release, so a second Dispose does not lower
                // the count again.
                if (Material != null)
                {
                    Instance.Release(m_key);

                    Material = null;
                }
            }
        }

        private Dictionary<Key, MaterialHandle> m_handles = new Dictionary<Key, MaterialHandle>();

        private Material CreateMaterial(UIBlendMode blendMode)
        {
            // Only the blend mode reaches the material; the layer only separates dictionary
            // entries, so two layers with one mode get two identical materials.
            var mat = new Material(BLEND_SHADER);
            mat.SetInt(BLEND_PROPERTY_HASH, (int) blendMode);
            return mat;
        }

        public MaterialReference Get(int layer, UIBlendMode blendMode)
        {
            var key = new Key()
            {
                Layer = layer,
                BlendMode = blendMode
            };

            if (!m_handles.TryGetValue(key, out var handle))
            {
                handle = new MaterialHandle()
                {
                    Instance = CreateMaterial(blendMode),
                    Count = 1,
                };
                m_handles.Add(key, handle);
            }
            else
            {
                handle.Count++;
            }

            return new MaterialReference(layer, blendMode, handle.Instance);
        }

        private void Release(Key key)
        {
            if (m_handles.TryGetValue(key, out var handle))
            {
                handle.Count--;
                if (handle.Count == 0)
                {
                    // Destroy is not allowed outside play mode, so edit-mode releases use
                    // DestroyImmediate.
                    if (Application.isPlaying)
                    {
                        UnityEngine.Object.Destroy(handle.Instance);
                    }
                    else
                    {
                        UnityEngine.Object.DestroyImmediate(handle.Instance);
                    }

                    m_handles.Remove(key);
                }
            }
        }

        /// <summary>
        /// Matched as a dictionary key through default struct equality over both fields.
        /// </summary>
        private struct Key
        {
            public int Layer;
            public UIBlendMode BlendMode;
        }
    }

    [ExecuteAlways]
    public class UIBlending : MonoBehaviour
    {
        [SerializeField]
        private int m_layer;
        
        [SerializeField]
        private UIBlendMode m_blendMode;

        private UIBlendMaterialProvider.MaterialReference m_current;

        void OnEnable() { UpdateMaterial(); }
        void OnDisable() { CleanUp(); }
        void OnValidate() { UpdateMaterial(); }

        void UpdateMaterial()
        {
            Graphic g = GetComponent<Graphic>();

            if (g == null)
            {
                Debug.LogError("A graphic is required for UIBlending to work properly.", this);
                return;
            }
            
            // The old reference is released before the new one is taken, so with unchanged
            // settings and no other users the material is destroyed and recreated.
            m_current?.Dispose();
            m_current = UIBlendMaterialProvider.Instance.Get(m_layer, m_blendMode);
            g.material = m_current.Material;
        }
        
        void CleanUp()
        {
            Graphic g = GetComponent<Graphic>();
            
            if (g != null)
            {
                g.material = null;
            }

            m_current?.Dispose();
        }
    }
}
