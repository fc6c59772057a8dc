/*
 * Config asset for visitors. It extends the base NPC setup with save, visitor, housing-need,
 * food-need and food-buying components. It also adds a wish-list buffer built from the wish-list
 * config and a skill tree taken from the VisitorGeneratorConfig singleton. Finally it learns each
 * configured pre-learned skill. The constructor adds attribute, level-data and mastery entries to
 * the same level, gender, salary and fee data that NPCConfig uses, with every attribute starting
 * at 1.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Game.Building;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Oblelin.Game.Visitor;
using Oblelin.Game.Visitor.Needs;
using Game.Combat.Scripts.Skills.SkillTree;
using Unity.Entities;
using UnityEngine;


[CreateAssetMenu(fileName = "VisitorConfig", menuName = "Oblelin/Visitor/VisitorConfig")]
public class VisitorConfig : BaseNPCConfig
{
    [SerializeField]
    private VisitorWishListConfig m_wishListConfig;

    [SerializeField]
    private List<SkillNodeConfig> m_preLearnedSkills;

    /// <summary>
    /// The same wish-list config whose items fill the entity's wish-list buffer.
    /// </summary>
    public VisitorWishListConfig WishListConfig => m_wishListConfig;

    public override void InitializeEntity(Entity entity)
    {
        // The base config runs first, so the components below go onto an entity it has already
        // initialized.
        base.InitializeEntity(entity);

        EntityManager.AddComponent<SaveEntityComponent>(entity);
        EntityManager.AddComponent<VisitorTagComponent>(entity);
        EntityManager.AddComponent<HousingNeedComponent>(entity);
        EntityManager.AddComponent<FoodNeedComponent>(entity);
        EntityManager.AddComponent<Oblelin.Game.BaseCamp.Cantina.VisitorBuyFoodComponent>(entity);

        // The buffer gets one element per wish-list item, storing only the item ID; the item's
        // quantity is not copied.
        var elements = EntityManager.AddBuffer<VisitorWishListElementData>(entity);

        foreach (ItemQuantity item in m_wishListConfig.Items)
        {
            elements.Add(new VisitorWishListElementData()
            {
                Id = item.ItemID
            });
        }

        // The skill tree component must be added before the loop below, because the pre-learned
        // skills are learned on this entity.
        EntityManager.AddComponentData(entity, new Game.Combat.Scripts.Skills.SkillTree.SkillTree(Oblelin.Engine.SingletonScriptableObject<VisitorGeneratorConfig>.Instance.SkillTreeConfig.SkillTree));

        foreach (var preLearnedSkill in m_preLearnedSkills)
        {
            // Skills are learned in list order; the result of TryLearn is ignored, so a skill that
            // cannot be learned is skipped without error.
            SkillTreeHandler.TryLearn(entity, preLearnedSkill, true);
        }
    }

    public VisitorConfig()
    {
        m_configComponentDatas = new List<IConfigComponentData>()
        {
            new LevelComponent(),
            new GenderComponent(),
            new SalaryComponent(),
            new VisitorRecruitmentFeeComponent(),
            new CharacterAttributesComponent
            {
                Security = 1,
                Engineering = 1,
                Science = 1,
                Medical = 1,
                Piloting = 1,
                Social = 1
            },
            new BaseLevelData(),
            new WeaponMastery(),
            new NonCombatMastery()
        };
    }
}
