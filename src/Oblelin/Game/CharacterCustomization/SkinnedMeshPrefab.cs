/*
 * Mesh asset reference with the bone names and root bone name that go with it.
 */
using Oblelin.Engine.Assets;
using UnityEngine;

namespace Oblelin.Game.CharacterCustomization;

public struct SkinnedMeshPrefab
{
    public string[] BoneNames;
    public string RootBoneName;
    public AssetRef<Mesh> AssetRef;
}
