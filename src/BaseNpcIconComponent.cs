/*
 * Managed component carrying the sprite used as an entity's icon.
 */
using Unity.Entities;
using UnityEngine;

public class BaseNpcIconComponent : IComponentData
{
    public Sprite Icon;
}
