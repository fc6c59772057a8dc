/*
 * Fills a tooltip for either a visitor or a merchant through two Setup overloads. The visitor path
 * shows the attributes, preference and hire groups, hides the cargo group, and sets the name,
 * gender icons and no-living-place marker. The merchant path hides those visitor groups and lists
 * the merchant's sell entries as cargo. Each path shows or hides its groups with the Instant
 * calls, so one tooltip instance can be switched between the two kinds of data.
 */
using UnityEngine;
using TMPro;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Character;
using System.Collections.Generic;

namespace Oblelin.Game.Visitor.UI
{
    public class LandingPadVisitorTooltip : UIWidget, ISetupable<VisitorDataPack>, ISetupable<MerchantDataPack>
    {
        //basic info
        [Header("basic info group")]
        [SerializeField]
        private TextTarget m_visitorNameText = default;

        [SerializeField]
        private TMP_Text m_femaleGenderTextImg = null;

        [SerializeField]
        private TMP_Text m_maleGenderTextImg = null;
        
        //Visitor tempStuff
        [Header("normal_visitor attributes group")]
        [SerializeField]
        private UIWidget m_visitorAttributesGroup = null;

        [SerializeField]
        private ListView m_attributeItemListView = null;

        [SerializeField]
        private TempSimpleNPCAttributeElementUI m_attributeElementPrefab = null;

        //perferences
        [Header("normal_visitor item perference group")]
        [SerializeField]
        private UIWidget m_visitorPerferenceGroup = null;

        [SerializeField]
        private ListView m_perferenceItemListView = null;

        [SerializeField]
        private DataReceiver<ItemQuantity> m_perferenceItemPrefab = null;

        //hire cost
        [Header("normal_visitor hire group")]
        [SerializeField]
        private UIWidget m_HireCostGroup = null;

        [SerializeField]
        private IntegerTextTarget m_hireCostNumberText = null;

        //merchant tempStuff

        [SerializeField]
        [Header("merchant_visitor cargo group")]
        private UIWidget m_cargoItemsGroup = null;
        
        [SerializeField]
        private ListView m_cargoItemsListView = null;

        [SerializeField]
        private DataReceiver<ItemQuantity> m_cargoItemPrefab;

        //bottom
        [SerializeField]
        private GameObject m_noLivingPlaceGroup = null;
        
        public void Setup(VisitorDataPack visitorData)
        {
            m_cargoItemsGroup.HideInstant();
            m_visitorNameText.Set(visitorData.Name);
            // Gender is shown by enabling one of two text images; a gender other than Female or
            // Male leaves both disabled.
            m_femaleGenderTextImg.enabled = visitorData.VisitorGender.Equals(Gender.Female);
            m_maleGenderTextImg.enabled = visitorData.VisitorGender.Equals(Gender.Male);

            m_visitorAttributesGroup.ShowInstant();
            var characterAttributes = visitorData.Attributes;
            var length = EnumTraits<CharacterAttribute>.Count;
            var attributeValues = EnumTraits<CharacterAttribute>.Values;
            // The attribute list is resized in place to exactly one row per CharacterAttribute
            // value, adding or removing at the end rather than clearing. Example: 3 existing rows
            // and 5 attributes add 2 rows, while 7 rows lose the last 2.
            while (m_attributeItemListView.Count < length)
            {
                m_attributeItemListView.Add(m_attributeElementPrefab);
            }
            while (m_attributeItemListView.Count > length)
            {
                m_attributeItemListView.RemoveAt(m_attributeItemListView.Count - 1);
            }

            for (int i = 0, max = length; i < max; i++)
            {
                // Row i shows the attribute at index i of the enum values, with the visitor's
                // stored value for it; rows that are not TempSimpleNPCAttributeElementUI are
                // skipped.
                if (m_attributeItemListView[i] is TempSimpleNPCAttributeElementUI element)
                {
                    element.Setup(attributeValues[i], characterAttributes.Get(attributeValues[i]));
                }
            }

            m_visitorPerferenceGroup.ShowInstant();
            // Missing preference lists become empty lists, so a visitor without preferences shows
            // an empty group instead of failing.
            var foodPerfered = visitorData.PreferedFood ?? new List<ItemConfig>(0);
            var itemPerfered = visitorData.PreferedShopItem ?? new List<ItemConfig>(0);

            m_perferenceItemListView.Clear();
            // Food preferences are listed first, then shop items, each as a quantity of 1.
            for (int i = 0, max =foodPerfered.Count; i < max; i++)
            {
                m_perferenceItemListView.Add(m_perferenceItemPrefab)
                .Setup(new ItemQuantity(foodPerfered[i],1));
                
            }

            for (int i = 0, max =itemPerfered.Count; i < max; i++)
            {
                m_perferenceItemListView.Add(m_perferenceItemPrefab)
                .Setup(new ItemQuantity(itemPerfered[i],1));
                
            }
            // A negative fee hides the hire group; zero and above show it, with the fee cast to
            // int for the integer text.
            if (visitorData.RecruitmentFee >= 0)
            {
                m_HireCostGroup.ShowInstant();
                m_hireCostNumberText.SetInstant((int)visitorData.RecruitmentFee);
            }
            else
            {
                m_HireCostGroup.HideInstant();
            }

            //No Living place group
            m_noLivingPlaceGroup.SetActive(!visitorData.HasLivingBed);
        }

        public void Setup(MerchantDataPack merchantDataPack)
        {
            m_visitorNameText.Set(merchantDataPack.Name);

            m_visitorAttributesGroup.HideInstant();
            m_visitorPerferenceGroup.HideInstant();
            m_HireCostGroup.HideInstant();

            m_cargoItemsGroup.ShowInstant();
            // Cleared before filling so entries from an earlier merchant do not remain.
            m_cargoItemsListView.Clear();

            var sellList = merchantDataPack.SellList;
            for (int i = 0, max = sellList.Count; i < max; i++)
            {
                // Each sell entry is converted to an ItemQuantity for the shared item row prefab.
                m_cargoItemsListView.Add(m_cargoItemPrefab).Setup(sellList[i].ExtractItemQuantity());
            }
        }
    }
}
