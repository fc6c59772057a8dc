/*
 * Visitor data: a pack of identity, stats, preferences and fees, enums for hire source and
 * interaction, and ECS buffer elements and config components for job preferences, proficiencies,
 * rarity and recruitment fee.
 */
using System.Collections.Generic;
using Unity.Entities;
using UnityEngine;

/// <summary>
/// Holds managed references (string, Sprite, Lists), so it cannot be an ECS component, and its
/// copies share the same two Lists.
/// </summary>
public struct VisitorDataPack
{
    public string Name;
    public Sprite PortraitIcon;
    public VisitorRarityType Rarity;
    public Oblelin.Game.Character.CharacterAttributesComponent Attributes;
    public int Level;
    public Oblelin.Game.Character.CharacterAttribute Archetype;
    public CharacterClass SubClass;
    public global::Game.Character.Scripts.Mastery.NonCombatMastery NonCombatMastery;
    public global::Game.Character.Scripts.Mastery.WeaponMastery WeaponMastery;
    public List<Oblelin.Game.Item.ItemConfig> PreferedFood;
    public List<Oblelin.Game.Item.ItemConfig> PreferedShopItem;
    public float RecruitmentFee;
    public bool HasLivingBed;
    public Gender VisitorGender;
    public int StayDays;
}

public enum VisitorHireType
{
    EmployeeConsoleHire,
    ActionConfigHire,
    DilemmaMissionHire,
    DataLoad
}

public enum VisitorInteractState
{
    NoInteraction,
    InteractWithStaticObject,
    InteractWithVisitor,
    InteractWithPlayer
}

/// <summary>
/// Buffer element, so one entity can hold many job preference config ids.
/// </summary>
public struct VisitorJobPreferenceElementData : IBufferElementData
{
    public Oblelin.Engine.Database.ConfigId Value;
}

public struct VisitorProficiencyElementData : IBufferElementData
{
    public ProficiencyType Value;
}

public struct VisitorRarityComponent : Oblelin.Engine.GeneralECS.Common.IConfigComponentData, IComponentData
{
    public VisitorRarityType Value;
}

/// <summary>
/// Two rarities; RARITY_1 is 0 and so the default.
/// </summary>
public enum VisitorRarityType
{
    RARITY_1,
    RARITY_2
}

public struct VisitorRecruitmentFeeComponent : Oblelin.Engine.GeneralECS.Common.IConfigComponentData, IComponentData
{
    public float RecruitmentFee;
}
