/*
 * Config component holding one float exposed through IValueGetter, in the same form as the harvest
 * and cleanup cost modifiers.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using JetBrains.Annotations;
using Unity.Entities;
using Unity.Properties;
using UnityEngine;

namespace Game.Harvesting.Scripts
{
	public struct ResourceNodeRareDropModifierComponent : IConfigComponentData, IValueGetter<float>
	{
		[SerializeField, CreateProperty]
		private float m_value;


		public float Value
		{
			[PublicAPI]
			get => m_value;
		}
	}
}
