/*
 * Settings asset for AI characters. It holds the layers and target kinds their attacks may damage
 * and the rarity of their weapon, which is Common by default. It also holds a separate set of
 * damage and target masks for the confused state. Each mask is a physics LayerMask paired with a
 * TargetBitMask.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Engine.Tooling;
using Oblelin.Game.Item;
using Game.Character.Scripts.Settings.Base;
using UnityEngine;


namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "AISettingsConfig", menuName = "Characters/Settings/AISettingsConfig")]
	public class AISettingsConfig : BaseSettingsConfig
	{
		[SerializeField]
		private LayerMask m_damageLayerMask;
		public LayerMask DamageLayerMask => m_damageLayerMask;

	    [SerializeField]
	    private TargetBitMask m_damageBitMask;
	    public TargetBitMask DamageBitMask => m_damageBitMask;
	    
	    
	    [SerializeField]
	    private ItemRarity m_weaponRarity = ItemRarity.Common;
	    public ItemRarity WeaponRarity => m_weaponRarity;
	    
	    [SerializeField]
	    private LayerMask m_confusionDamageLayerMask;
	    public LayerMask ConfusionDamageLayerMask => m_confusionDamageLayerMask;

	    [SerializeField]
	    private TargetBitMask m_confusionDamageBitMask;
	    public TargetBitMask ConfusionDamageBitMask => m_confusionDamageBitMask;
	    
	    [SerializeField]
	    private LayerMask m_confusionTargetLayerMask;
	    public LayerMask ConfusionTargetLayerMask => m_confusionTargetLayerMask;

	    [SerializeField]
	    private TargetBitMask m_confusionTargetBitMask;
	    public TargetBitMask ConfusionTargetBitMask => m_confusionTargetBitMask;

	}
}
