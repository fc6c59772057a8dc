/*
 * Holds a serialized float that is read through Value; MerchantPriceModifierSystem reads it as a
 * research price modifier.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using Unity.Entities;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Game.Visitor
{
  public struct MerchantPriceModifierComponent : IConfigComponentData, IComponentData, IValueGetter<float>
  {
    [CreateProperty]
    [SerializeField]
    private float m_value;

    public float Value => this.m_value;
  }
}
