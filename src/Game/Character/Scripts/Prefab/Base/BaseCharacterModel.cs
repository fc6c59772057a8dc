/*
 * Marker component for character models that removes itself on Awake, leaving its GameObject in
 * place.
 */
using UnityEngine;

namespace Game.Character.Scripts.Prefab.Base
{
    public class BaseCharacterModel:MonoBehaviour
    {
        protected void Awake()
        {
            Destroy(this);
        }
    }
}
