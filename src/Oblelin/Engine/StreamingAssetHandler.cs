/*
 * Serializable path to a file under StreamingAssets, plus an attribute that stores an extensions
 * string. GetUrl joins a non-empty relative path with Application.streamingAssetsPath and returns
 * an empty path unchanged, consistent with IsValid.
 */
using UnityEngine;
using System.IO;
using System;

namespace Oblelin.Engine
{
    public class StreamingAssetExtensionsAttribute : Attribute
    {
        private string m_extensions;
        public string Extensions => m_extensions;
        public StreamingAssetExtensionsAttribute(string extensions)
        {
            m_extensions = extensions;
        }
    }
    [Serializable]
    public class StreamingAssetObject
    {
        [SerializeField] private string m_path = string.Empty;
        public bool IsValid => !string.IsNullOrEmpty(m_path);
        public string GetUrl()
        {
            if (!string.IsNullOrEmpty(m_path))
            {
                return Path.Combine(Application.streamingAssetsPath, m_path);
            }
            return m_path;
        }
    }
}
