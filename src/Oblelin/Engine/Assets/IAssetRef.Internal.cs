/*
 * Internal contract for an asset reference that can be released.
 */
namespace Oblelin.Engine.Assets
{
    internal interface IAssetRef
    {
        void Release();
    }
}
