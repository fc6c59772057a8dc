/*
 * Config component that holds one float, read through ResearchEffectGetter in GetCleanupCost as
 * the modifier for grow stages that can be harvested.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using JetBrains.Annotations;
using Unity.Entities;
using Unity.Properties;
using UnityEngine;

namespace Game.Harvesting.Scripts
{
	public struct HarvestCostModifierComponent : IConfigComponentData, IValueGetter<float>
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
