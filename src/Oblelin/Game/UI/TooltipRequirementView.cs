/*
 * Fills a tooltip list with one row per displayable unlock requirement. Setup clears the list and
 * then checks each requirement's runtime type. For known types it sets the row's localized text
 * key and named parameters, then marks the row met or unmet. Research and building requirements
 * add one row per entry, quest requirements add none, and unknown types get a plain text row
 * naming the type.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Research.UnlockRequirement;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class TooltipRequirementView : UIWidget
    {
        [SerializeField]
        private ListView m_requirementsListView;

        [SerializeField]
        private RequirementUI m_requirementUIPrefab;

        /// <summary>
        /// The list is cleared before the HasRequirements check, so calling again replaces the
        /// rows, and requirements with nothing in them leave the list empty.
        /// </summary>
        public void Setup(UnlockRequirements unlockRequirements)
        {
            m_requirementsListView.Clear();

            if (!unlockRequirements.HasRequirements)
            {
                return;
            }

            RequirementUI element = null;

            foreach (var requirement in unlockRequirements.Requirements)
            {
                if (requirement is RequiredResearches)
                {
                    var researchRequirement = (RequiredResearches) requirement;
                    
                    // Every row of this group shows the met state of the whole requirement, not of
                    // its own research entry, because SetMet is given
                    // requirement.AreRequirementsMet().
                    foreach (var req in researchRequirement.ResearchRequirements)
                    {
                        element = m_requirementsListView.Add(m_requirementUIPrefab);
                        // The parameter list is cleared before the new text key is set, so only
                        // the parameters set for this row take part in the localized string.
                        element.LocParamsManager._Params.Clear();
                        element.RequirementLoc.SetLocalizedString(researchRequirement.DescLockey);
                        element.LocParamsManager.SetParameterValue("NAME", req.GeneralInfo.Name, true);
                        element.SetMet(requirement.AreRequirementsMet());
                    }
                }
                else if (requirement is RequiredQuest)
                {
                    // Quest requirements produce no row in the tooltip.
                    continue;
                }
                else if (requirement is RequiredQuestObjective)
                {
                    var questRequirement = requirement as RequiredQuestObjective;

                    element = m_requirementsListView.Add(m_requirementUIPrefab);
                    element.LocParamsManager._Params.Clear();
                    element.RequirementLoc.SetLocalizedString(questRequirement.DescLockey);
                    // NAME holds the objective's own localized text. The loop below copies that
                    // text's parameters into the same manager, so placeholders inside the
                    // objective text also get values.
                    element.LocParamsManager.SetParameterValue("NAME",
                        questRequirement.RequiredQuestObjectiveConfig.TextLockPack.TextLoc.ToString(), true);

                    var paramsArray = questRequirement.RequiredQuestObjectiveConfig.TextLockPack.ParamsArray;
                    // A null or empty parameter array is skipped, leaving NAME as the only
                    // parameter.
                    if (paramsArray != null && paramsArray.Length > 0)
                    {
                        for (int i = 0; i < paramsArray.Length; i++)
                        {
                            element.LocParamsManager.SetParameterValue(paramsArray[i].Name, paramsArray[i].Value, true);
                        }
                    }

                    element.SetMet(requirement.AreRequirementsMet());
                }
                else if (requirement is RequiredPromotionLevel)
                {
                    var promotionRequirement = requirement as RequiredPromotionLevel;

                    element = m_requirementsListView.Add(m_requirementUIPrefab);
                    element.LocParamsManager._Params.Clear();
                    element.RequirementLoc.SetLocalizedString(promotionRequirement.DescLockey);
                    // Promotion and player level requirements fill VALUE rather than NAME.
                    element.LocParamsManager.SetParameterValue("VALUE",
                        promotionRequirement.RequiredPromotionConfig.PromotionInfo.Name.ToString(), true);
                    element.SetMet(requirement.AreRequirementsMet());
                }
                else if (requirement is RequiredPlayerLevel)
                {
                    var playerLevelRequirement = requirement as RequiredPlayerLevel;

                    element = m_requirementsListView.Add(m_requirementUIPrefab);
                    element.LocParamsManager._Params.Clear();
                    element.RequirementLoc.SetLocalizedString(playerLevelRequirement.DescLockey);
                    element.LocParamsManager.SetParameterValue("VALUE",
                        playerLevelRequirement.RequredPlayerLevel.ToString(), true);
                    element.SetMet(requirement.AreRequirementsMet());
                }
                else if (requirement is RequiredItems)
                {
                    var itemRequirement = requirement as RequiredItems;

                    element = m_requirementsListView.Add(m_requirementUIPrefab);
                    element.LocParamsManager._Params.Clear();
                    element.RequirementLoc.SetLocalizedString(itemRequirement.DescLockey);
                    // Item rows set four parameters: the item name, the required quantity, the
                    // comparison text GlobalUIConfig gives for the comparison type, and the name
                    // of the required storage type.
                    element.LocParamsManager.SetParameterValue("NAME",
                        itemRequirement.ItemQuantity.Config.ItemGeneralInfo.Name, true);
                    element.LocParamsManager.SetParameterValue("VALUE",
                        itemRequirement.ItemQuantity.Quantity.ToString(), true);
                    element.LocParamsManager.SetParameterValue("COMPARISON",
                        SingletonScriptableObject<GlobalUIConfig>.Instance.GetComparisonTypeLoc(
                            itemRequirement.ValueComparison), true);
                    element.LocParamsManager.SetParameterValue("STORAGE",
                        SingletonScriptableObject<GlobalUIConfig>.Instance.GetStorageTypeInfo(
                            itemRequirement.RequiredStorageType).Name, true);
                    element.SetMet(requirement.AreRequirementsMet());
                }
                else if (requirement is RequiredBuildings)
                {
                    var buildingRequirement = (RequiredBuildings)requirement;

                    // As with research, this adds one row per building entry, and each row shows
                    // the group's overall met state.
                    foreach (var req in buildingRequirement.BuildingRequirements)
                    {
                        element = m_requirementsListView.Add(m_requirementUIPrefab);
                        element.LocParamsManager._Params.Clear();
                        element.RequirementLoc.SetLocalizedString(buildingRequirement.DescLockey);
                        element.LocParamsManager.SetParameterValue("NAME", req.GeneralInfo.Name, true);
                        element.SetMet(requirement.AreRequirementsMet());
                    }
                }
                else
                {
                    // Fallback for any other requirement type: sets the row's text directly rather
                    // than a localized key, and does not clear its parameters.
                    element = m_requirementsListView.Add(m_requirementUIPrefab);
                    element.RequirementText.text = "need to implement the requirement desc for " + requirement.GetType().Name;
                    element.SetMet(requirement.AreRequirementsMet());
                }
            }
        }
    }
}
