/*
 * Builds UI data packs from visitor and merchant entities by copying their ECS components and
 * dynamic buffers into plain lists and fields. Each call reads the entity as it is now and returns
 * a new pack, and nothing is cached between calls. Visitor packs use fallback values where an
 * optional component is absent, while merchant packs read every component without first checking
 * that it is there.
 */
using Oblelin.Game.Character;
using Game.Character.Scripts.Level;
using Oblelin.Game.Item;
using Oblelin.Game.UI;
using Oblelin.Game.Visitor;
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine;
using Game.Character.Scripts.Mastery;
using Unity.Entities;

public class BaseNpcDataManager : Singleton<BaseNpcDataManager>
{
	public VisitorDataPack GetVisitorData(Entity visitor)
	{ 
		// Stays empty when the visitor has no food preference buffer, so callers get an empty list
		// rather than null.
		List<ItemConfig> foodPrefered = new();
		if (visitor.HasDynamicBuffer<FoodPreferenceComponent>())
		{
			var foodPrefs = visitor.GetDynamicBuffer<FoodPreferenceComponent>();
			foreach (var foodPref in foodPrefs)
			{
				foodPrefered.Add(foodPref.Item);
			}
		}
		
		List<ItemConfig> shopItemPrefered = new();
		if (visitor.HasDynamicBuffer<VisitorWishListElementData>())
		{
			var shopItemPrefs = visitor.GetDynamicBuffer<VisitorWishListElementData>();
			foreach (var shopItemPref in shopItemPrefs)
			{
				shopItemPrefered.Add(shopItemPref.Item);
			}
		}
		
		if (visitor.Has<VisitorRarityComponent>())
		{
			var rarity = visitor.Get<VisitorRarityComponent>().Value;
		}

		// -1 marks a visitor without a spaceship; otherwise the days are read from the ship entity
		// the visitor points to, not from the visitor itself.
		int stayDays = -1;
		if (visitor.Has<HasSpaceshipComponent>())
		{
			var ship = visitor.Get<HasSpaceshipComponent>();
			stayDays = ship.Ship.Get<RemainingDaysComponent>().Value;
		}

		// Name, fee and gender fall back to a placeholder name, -1f and Gender.Unknown when their
		// component is missing; attributes, level, archetype, class and both masteries are read
		// with no presence check.
		VisitorDataPack visitorDataPack = new VisitorDataPack
		{
			Name = visitor.HasObject<EntityNameComponent>() ? visitor.GetObject<EntityNameComponent>().Name : "VisitorHasNoName",
			PortraitIcon = MonoSingleton<CharacterPortraitManager>.Instance.GetPortrait(visitor),
			Attributes = visitor.Get<CharacterAttributesComponent>(),
			Level = visitor.GetObject<BaseLevelData>().Level,
			Archetype = visitor.Get<CharacterArchetypeComponent>().Archetype,
			SubClass = visitor.Get<CharacterClassComponent>().Class,
			NonCombatMastery = visitor.GetObject<NonCombatMastery>(),
			WeaponMastery = visitor.GetObject<WeaponMastery>(),
			PreferedFood = foodPrefered,
			PreferedShopItem = shopItemPrefered,
			RecruitmentFee = visitor.Has<VisitorRecruitmentFeeComponent>() ? visitor.Get<VisitorRecruitmentFeeComponent>().RecruitmentFee : -1f,
			HasLivingBed = visitor.Has<VisitorInSpaceshipComponent>() || visitor.Has<LivingComponent>(),
			VisitorGender = visitor.Has<GenderComponent>() ? visitor.Get<GenderComponent>().Gender : Gender.Unknown,
			StayDays = stayDays
		};

		return visitorDataPack;
	}

	public MerchantDataPack GetMerchantData(Entity merchant)
	{
		List<ItemQuantityRange> sellList = new();
		// Unlike the visitor buffers above, the sell buffer is read with no presence check.
		var listCompo = merchant.GetDynamicBuffer<SellItemComponent>();
		foreach (var list in listCompo)
		{
			sellList.Add(list.Item);
		}

		MerchantDataPack merchantDataPack = new MerchantDataPack()
		{
			Name = merchant.GetObject<EntityNameComponent>().Name,
			PortraitIcon = MonoSingleton<CharacterPortraitManager>.Instance.GetPortrait(merchant),
			SellList = sellList,
		};
		return merchantDataPack;
	}
}
