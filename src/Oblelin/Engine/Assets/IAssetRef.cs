/*
 * Gives AssetScope one non-generic Release call for an AssetRef of any asset type.
 */
using UnityEngine;

namespace Oblelin.Engine.Assets
{
    public interface IAssetRef
    {
        void Release();
    }   
}
