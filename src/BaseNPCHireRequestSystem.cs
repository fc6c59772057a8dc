/*
 * Turns a visitor or NPC entity into an employee when a hire event arrives. The handler removes
 * the entity from any spaceship passenger list and strips its visitor and NPC tags. It adds
 * employee tags and a happiness bonus buffer, and releases any room the entity lived in so it
 * needs housing again. It also marks the entity as needing a job and passes it to
 * HousingHelper.AutoAssignEmployee. Finally, it copies the first equipment entry's weapon into the
 * warehouse and equips it as the primary weapon. OnUpdate does nothing, because the work happens
 * only in the event callback, which is registered in OnCreate and removed in OnDestroy.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Item;
using Oblelin.Game.Visitor.Needs;
using Game.Combat.Scripts.Equipment.Base;
using Unity.Collections;
using Unity.Entities;
using Entity = Unity.Entities.Entity;

public class BaseNPCHireRequestSystem : SystemBase
{
    protected override void OnCreate()
    {
        base.OnCreate();
        // The base handler runs for every hire, dilemma hires included.
        EventBus.AddListener<(Entity entity, VisitorHireType hireType)>(VisitorEvents.HIRE, OnBaseNPCHireRequest);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventBus.RemoveListener<(Entity entity, VisitorHireType hireType)>(VisitorEvents.HIRE, OnBaseNPCHireRequest);
    }

    private void OnDilemmaMissionHireRequest((Entity entity, VisitorHireType hireType) eventData)
    {
        if (eventData.hireType == VisitorHireType.DilemmaMissionHire)
        {
            OnBaseNPCHireRequest(eventData);
        }
    }

    private void OnBaseNPCHireRequest((Entity entity, VisitorHireType hireType) eventData)
    {
        // 检查是否有飞船，有的话就直接移除乘客，再移除Spaceship组件
        if (EntityManager.HasComponent<HasSpaceshipComponent>(eventData.entity))
        {
            Entity ship = EntityManager.GetComponentData<HasSpaceshipComponent>(eventData.entity).Ship;
            DynamicBuffer<PassengerComponent> passengers = EntityManager.GetBuffer<PassengerComponent>(ship);
            // Only the first matching passenger entry is removed. The loop stops right after
            // RemoveAt, so the entries shifted down by the removal are not walked.
            for (int i = 0; i < passengers.Length; i++)
            {
                if (passengers[i].Passenger == eventData.entity)
                {
                    passengers.RemoveAt(i);
                    break;
                }
            }
            EntityManager.RemoveComponent<HasSpaceshipComponent>(eventData.entity);
        }

        // 移除visitor组件
        if (EntityManager.HasComponent<VisitorTagComponent>(eventData.entity))
        {
            EntityManager.RemoveComponent<VisitorTagComponent>(eventData.entity);
        }

        // 移除npc组件
        if (EntityManager.HasComponent<NPCTagComponent>(eventData.entity))
        {
            EntityManager.RemoveComponent<NPCTagComponent>(eventData.entity);
        }

        // 添加友好度,雇员添加和雇佣员工
        EntityManager.AddComponent<EmployeeTagComponent>(eventData.entity);
        EntityManager.AddComponent<NewEmployeeTagComponent>(eventData.entity);
        EntityManager.AddBuffer<HappinessBonusComponent>(eventData.entity);

        // ------------------住宿-----------------------
        // 移除原有的住宿组件，添加需要住宿的组件
        if (EntityManager.HasComponent<LivingComponent>(eventData.entity))
        {
            // The room's TenantComponent is removed through the LivingAtRoom reference before
            // LivingComponent goes, since that reference is lost once LivingComponent is removed.
            LivingComponent livingComponent = EntityManager.GetComponentData<LivingComponent>(eventData.entity);
            EntityManager.RemoveComponent<TenantComponent>(livingComponent.LivingAtRoom);
            EntityManager.RemoveComponent<LivingComponent>(eventData.entity);
            EntityManager.AddComponent<HousingNeedComponent>(eventData.entity);
        }

        // ------------------工作-----------------------
        EntityManager.AddComponent<JobNeedComponent>(eventData.entity);
        HousingHelper.AutoAssignEmployee(eventData.entity);

        // ------------------装备---------------------------
        // 默认给他们装备一把枪
        DynamicBuffer<EquipmentBufferData> equipment = eventData.entity.GetDynamicBuffer<EquipmentBufferData>();
        // Entry 0 of the equipment buffer is taken as the weapon source, so the buffer must hold
        // at least one entry. An empty config ID means no weapon is given.
        EquipmentBufferData weapon = equipment[0];
        ConfigId weaponConfigId = weapon.ConfigID;
        if(weaponConfigId != ConfigId.Empty)
        {
            // A new one-item stack is built from the entry's config, rarity and level. It is
            // stored in the warehouse first and then given to the primary weapon slot.
            ItemStackInstance newItemStackInstance = new ItemStackInstance(weaponConfigId, 1, weapon.Rarity, weapon.Level);
            Singleton<Oblelin.Game.Storage.InventorySystem>.Instance.GetStorage(Oblelin.Game.Storage.StorageType.Warehouse).AddInstance(newItemStackInstance);
            Singleton<Oblelin.Game.Equipment.EquipmentAssignSystem>.Instance.GiveEquipmentTo(newItemStackInstance, eventData.entity, EquipmentSlot.PrimaryWeapon);
        }
    }

    protected override void OnUpdate()
    {

    }
}
