/*
 * Manages ScriptableObject assets nested in a container; AddNested and RemoveNested return the
 * container, so calls can chain.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons
{
    public interface INestedAssetContainer
    {
        void SaveNested();
        void DestroyNested(bool saveChanges = true);
        INestedAssetContainer AddNested(ScriptableObject asset);
        INestedAssetContainer RemoveNested(ScriptableObject asset);
    }
}
