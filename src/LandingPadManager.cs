/*
 * Tracks spaceships and landing pads through six ECS queries and turns ships into data packs for
 * the UI. Ships are split into visitor and merchant ships by MerchantShipComponent, and into
 * landed and not landed by HasLandingPadComponent; a pad counts as empty when it lacks
 * SpaceshipLandedComponent. The public getters run a query, take a snapshot of its entities and
 * build one pack per ship, handing each passenger to BaseNpcDataManager. TryAcceptShips pairs
 * ships with empty pads and spawns them through SpaceshipFactory.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Item;
using Oblelin.Game.UI;
using Oblelin.Game.Visitor;
using Game.General.Scripts;
using Oblelin.Engine;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine.SceneManagement;
using static Unity.Entities.ComponentType;

public class LandingPadManager : Singleton<LandingPadManager>
{
	/// <summary>
	/// Both counts run the query when they are read, so they reflect the world at that moment.
	/// </summary>
	public int EmptyLandingPadNum => m_emptyLandingPadQuery.Query.CalculateEntityCount();
	public int TotalLnadingPadNum => m_landingPadQuery.Query.CalculateEntityCount();

	private EntityQueryWrapper m_nonLandVisitorShipQuery;
	private EntityQueryWrapper m_landedVisitorShipQuery;
	private EntityQueryWrapper m_nonLandMerchantShipQuery;
	private EntityQueryWrapper m_landedMerchantShipQuery;

	private EntityQueryWrapper m_landingPadQuery;
	private EntityQueryWrapper m_emptyLandingPadQuery;

	public LandingPadManager()
	{
		// Visitor ships are spaceship-tagged entities with no merchant component; this query also
		// excludes ships that already have a landing pad.
		m_nonLandVisitorShipQuery = new(() => ECS.GetEntityQuery(new EntityQueryDesc
		{
			All = new ComponentType[] { ReadOnly<SpaceshipTagComponent>() },
			None = new ComponentType[]
			{
				ReadOnly<MerchantShipComponent>(),
				ReadOnly<HasLandingPadComponent>()
			}
		}));
		
		m_landedVisitorShipQuery = new(() => ECS.GetEntityQuery(new EntityQueryDesc
		{
			All = new ComponentType[] { ReadOnly<SpaceshipTagComponent>(), ReadOnly<HasLandingPadComponent>() },
			None = new ComponentType[]
			{
				ReadOnly<MerchantShipComponent>(),
			}
		}));

		m_nonLandMerchantShipQuery = new(() => ECS.GetEntityQuery(new EntityQueryDesc
		{
			All = new ComponentType[] { ReadOnly<SpaceshipTagComponent>(), ReadOnly<MerchantShipComponent>() },
			None = new ComponentType[]
			{
				ReadOnly<HasLandingPadComponent>()
			}
		}));
		
		// Landed merchant ships need all three components, and this query has no None filter.
		m_landedMerchantShipQuery = new(() => ECS.GetEntityQuery(new EntityQueryDesc
		{
			All = new ComponentType[]
			{
				ReadOnly<SpaceshipTagComponent>(),
				ReadOnly<MerchantShipComponent>(),
				ReadOnly<HasLandingPadComponent>()
			}
		}));

		m_landingPadQuery = new (() => ECS.GetEntityQuery(
			new EntityQueryDesc
			{
				All = new [] { ReadOnly<LandingPadLogic>() }
			}));
		
		// A pad is any entity with LandingPadLogic attached, and a pad without
		// SpaceshipLandedComponent counts as empty here.
		m_emptyLandingPadQuery = new (() => ECS.GetEntityQuery(
			new EntityQueryDesc
			{
				All = new [] { ReadOnly<LandingPadLogic>()},
				None = new [] { ReadOnly<SpaceshipLandedComponent>()}
			}));
	}

	public VisitorShipDataPack GetVisitorShipData(Entity ship)
	{
		List<VisitorDataPack> visitorDataPacks = new List<VisitorDataPack>();
		// Builds one pack per passenger, in buffer order; StayDays comes from the ship's own
		// RemainingDaysComponent.
		var visitors = ship.GetDynamicBuffer<PassengerComponent>();
		foreach (var visitor in visitors)
		{
			visitorDataPacks.Add(Singleton<BaseNpcDataManager>.Instance.GetVisitorData(visitor.Passenger));
		}
		
		VisitorShipDataPack visitorShipDataPack = new VisitorShipDataPack
		{
			ShipEntity = ship,
			StayDays = ship.Get<RemainingDaysComponent>().Value,
			Visitors = visitorDataPacks
		};
		
		return visitorShipDataPack;
	}

	public MerchantShipDataPack GetMerchantShipData(Entity ship)
	{
		List<MerchantDataPack> merchantDataPacks = new List<MerchantDataPack>();
		var merchants = ship.GetDynamicBuffer<PassengerComponent>();
		foreach (var merchant in merchants)
		{
			merchantDataPacks.Add(Singleton<BaseNpcDataManager>.Instance.GetMerchantData(merchant.Passenger));
		}
		
		MerchantShipDataPack merchantShipDataPack = new MerchantShipDataPack()
		{
			ShipEntity = ship,
			StayDays = ship.Get<RemainingDaysComponent>().Value,
			Merchants = merchantDataPacks
		};

		return merchantShipDataPack;
	}

	private IReadOnlyList<VisitorShipDataPack> GetVisitorShipsByQuery(EntityQuery query)
	{
		List<VisitorShipDataPack> visitorShipDataPacks = new();
		// The entity array is a snapshot of the query at call time and is disposed once every pack
		// has been built.
		var shipEntities = query.ToEntityArray(Allocator.TempJob);
		foreach (var ship in shipEntities)
		{
			visitorShipDataPacks.Add(GetVisitorShipData(ship));
		}

		shipEntities.Dispose();

		return visitorShipDataPacks;
	}

	private IReadOnlyList<MerchantShipDataPack> GetMerchantShipsByQuery(EntityQuery query)
	{
		List<MerchantShipDataPack> merchantShipDataPacks = new();
		var shipEntities = query.ToEntityArray(Allocator.TempJob);
		foreach (var ship in shipEntities)
		{
			merchantShipDataPacks.Add(GetMerchantShipData(ship));
		}

		shipEntities.Dispose();

		return merchantShipDataPacks;
	}

	public IReadOnlyList<VisitorShipDataPack> GetNonLandedVisitorShips()
	{
		return GetVisitorShipsByQuery(m_nonLandVisitorShipQuery.Query);
	}
	
	public IReadOnlyList<VisitorShipDataPack> GetLandedVisitorShips()
	{
		return GetVisitorShipsByQuery(m_landedVisitorShipQuery.Query);
	}
	public IReadOnlyList<MerchantShipDataPack> GetNonLandedMerchantShips()
	{
		return GetMerchantShipsByQuery(m_nonLandMerchantShipQuery.Query);
	}
	
	public IReadOnlyList<MerchantShipDataPack> GetLandedMerchantShips()
	{
		return GetMerchantShipsByQuery(m_landedMerchantShipQuery.Query);
	}

	public bool TryAcceptShips(IReadOnlyList<Entity> ships)
	{
		// isFull is true when there are at least as many empty pads as ships. For example, 3 empty
		// pads and 2 ships gives true, while 1 pad and 2 ships gives false and spawns nothing, so
		// ships are accepted all together or not at all. An empty list gives 0 >= 0, which is
		// true.
		bool isFull = m_emptyLandingPadQuery.Query.CalculateEntityCount() >= ships.Count;
		if (isFull)
		{
			var pads = m_emptyLandingPadQuery.Query.ToEntityArray(Allocator.TempJob);
			// Ship i goes to the i-th empty pad in the query's entity order, and the count check
			// above keeps pads[i] in range.
			for (int i = 0; i < ships.Count; i++)
			{
				var addedEntity = ships[i];
				var emptyPad = pads[i];
				SpaceshipFactory.CreateSpaceship(addedEntity, new SpaceshipSpawnData
				{
					LandingPad = emptyPad
				});
			}
			
			pads.Dispose();
		}

		return isFull;
	}
}
