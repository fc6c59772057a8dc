/*
 * Lays out a research tree on a grid. Each group's elements are placed by their grid position, and
 * groups are stacked downward by a running offset. A promotion panel is added beside each group
 * that has a matching promotion config. Each placed element is recorded by research id. Lines are
 * then drawn from each element to every child research that is also in this tree. Content height
 * is set from the final offset, so scrolling covers every group.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using Unity.Entities;
using UnityEngine;
using System.Collections.Generic;
using Application = UnityEngine.Application;

namespace Oblelin.Game.UI
{
    public class ResearchTreeUI : MonoBehaviour
    {
        #region Nested Classes
        /// <summary>
        /// One placed research: its grid cell, its UI element and its config. Used as the endpoints
        /// of the lines between researches.
        /// </summary>
        public struct TreeItem
        {
            public Vector2Int Position;
            public ResearchManipulatorUI Element;
            public ResearchConfig Data;
        }
        #endregion


        #region Serialized Fields
        [SerializeField] RectTransform m_content;
        [SerializeField] RectTransform m_promotionPanel;
        [SerializeField] ListView m_promotionContainer;
        [SerializeField] PromotionCompletionLine m_promotionLine;
        [SerializeField] ResearchManipulatorUI m_researchPrefab;
        [SerializeField] ListView m_researchContainer;
        [SerializeField] RectOffset m_padding;
        [SerializeField] Vector2 m_elmtSize = new Vector2(64f, 64f);
        [SerializeField] Vector2Int m_researchSpacing = new Vector2Int(128, 118);
        [SerializeField] float m_promotionGroupSpacing = 16f;
        [SerializeField] float m_bottomSpacing = 16f;
        [SerializeField] ResearchLineView m_linePrefab;
        [SerializeField] ListView m_lineContainer;
        [SerializeField] Vector3 m_startOffset;
        [SerializeField] Vector3 m_targetOffset;
        [SerializeField] Vector3 m_lineRightOffset;
        #endregion


        #region Properties
        public ResearchTreeConfig Config { get; private set; }
        #endregion


        #region Fields
        /// <summary>
        /// Keyed by research config id. Dictionary.Add throws if one research appears twice in a
        /// tree config.
        /// </summary>
        Dictionary<Oblelin.Engine.Database.ConfigId, TreeItem> m_researchItemDict = new Dictionary<Oblelin.Engine.Database.ConfigId, TreeItem>();
        #endregion


        #region Methods
        /// <summary>
        /// Must be called again to change trees. It clears all placed elements, the id lookup and
        /// the promotion panels before building the new layout.
        /// </summary>
        public void Setup(Entity scienceLab, ResearchTreeConfig config)
        {
            Config = config;

            m_researchContainer.Clear();
            m_researchItemDict.Clear();
            m_promotionContainer.Clear();
            m_promotionLine.Prepare();

            // Running vertical position, in pixels, of the top of the current group.
            var offset = 0f;
            for (int i = 0; i < config.ResearchGroups.Length; i++)
            {
                var group = config.ResearchGroups[i];
                var maxY = 0;

                foreach (var element in group.Elements)
                {
                    var teamPos = element.Position;

                    var elmtUI = m_researchContainer.Add<ResearchManipulatorUI>(m_researchPrefab);
                    // The element centre sits half a size in from the padding, one cell per grid
                    // step. With the default 64 size and 128 by 118 spacing, grid (2, 1) gives x =
                    // left + 32 + 2·192 and y = −(offset + top + 32 + 182).
                    elmtUI.transform.localPosition = new Vector3(
                        m_padding.left + m_elmtSize.x / 2 + teamPos.x * (m_elmtSize.x + m_researchSpacing.x),
                        -(offset + m_padding.top + m_elmtSize.y / 2 + teamPos.y * (m_elmtSize.y + m_researchSpacing.y))
                    );

                    // In play mode the element is bound to the research's singleton entity and
                    // this lab. In the editor only config data is available.
                    if (Application.isPlaying)
                    {
                        var entity = ECS.GetSingletonByConfig(element.Research);
                        elmtUI.ISetup(ResearchViewData.Build(entity, 0, true, scienceLab), new SetupParameter
                        {
                            IncludeChildren = true,
                            SetupTooltip = false,
                            ThrowIfNone = true,
                            IncludeInactive = true,
                            Instant = true
                        });
                    }
                    else
                    {
                        elmtUI.ISetupChildren(ResearchViewData.BuildNoEntity(element.Research), true);
                    }

                    m_researchItemDict.Add(element.Research.Id, new TreeItem { Position = teamPos, Element = elmtUI, Data = element.Research });

                    // Counts occupied rows. An element at row 2 makes maxY at least 3.
                    maxY = Mathf.Max(maxY, teamPos.y + 1);
                }
                
                // Rows plus gaps between them plus padding. With three rows at the default sizes,
                // this is 192 + 236 + top + bottom. An empty group has maxY 0, and Max(0, −1)
                // keeps the gap term at 0, so the height is just the padding.
                var height = maxY * m_elmtSize.y + m_padding.top + m_padding.bottom + m_researchSpacing.y * Mathf.Max(0, maxY - 1);

                // Groups beyond the number of promotion configs get no panel and no line step, but
                // still take up vertical space.
                if (i < SingletonScriptableObject<PromotionSystemConfiguration>.Instance.PromotionConfigs.Count)
                {
                    var promoPanel = m_promotionContainer.Add<RectTransform>(m_promotionPanel);
                    promoPanel.anchoredPosition = new Vector2(
                        promoPanel.anchoredPosition.x,
                        -offset
                    );
                    promoPanel.sizeDelta = new Vector2(
                        promoPanel.sizeDelta.x,
                        height
                    );
                    var promotionConfig = SingletonScriptableObject<PromotionSystemConfiguration>.Instance.PromotionConfigs[i];
                    promoPanel.ISetup(promotionConfig);

                    if (Application.isPlaying)
                        promoPanel.ISetup(Singleton<PromotionManager>.Instance.Promotions[i]);

                    // One completion-line step per panel at the panel's top. This happens between
                    // Prepare and Initialize.
                    m_promotionLine.AddStep(-offset);
                }

                offset += height + m_promotionGroupSpacing;
            }

            m_promotionLine.Initialize();

            // Runs only after every group is placed, because a line may link to a research in a
            // later group.
            SetUpResearchLines();

            var contentSize = m_content.sizeDelta;
            contentSize.y = offset + m_bottomSpacing;
            m_content.sizeDelta = contentSize;
        }

        private void SetUpResearchLines()
        {
            m_lineContainer.Clear();
            foreach (var researchItem in m_researchItemDict.Values)
            {
                // A child research not placed in this tree is skipped, so no line points off the
                // tree.
                foreach (var requiredResearch in researchItem.Data.ChildResearchConfigs)
                {
                    if (!m_researchItemDict.TryGetValue(requiredResearch.Id, out var targetItem))
                    {
                        continue;
                    }

                    var line = m_lineContainer.Add<ResearchLineView>(m_linePrefab);

                    var rect = (RectTransform)line.transform;
                    rect.SetAnchor(UIUtility.UIOffsetType.TopLeft);
                    rect.SetPivot(UIUtility.UIOffsetType.TopLeft);

                    // A link to another column starts shifted toward the target's side by
                    // m_lineRightOffset, negated when the target is to the left. A link in the
                    // same column starts from the unshifted point.
                    Vector3 localRightLineOffset = researchItem.Position.x != targetItem.Position.x
                        ? Mathf.Sign(targetItem.Position.x - researchItem.Position.x) * m_lineRightOffset
                        : Vector3.zero;

                    line.Setup(new ResearchLink { Source = researchItem, Target = targetItem });
                    line.SetLinePosition(
                        researchItem.Element.transform.localPosition + m_startOffset + localRightLineOffset,
                        targetItem.Element.transform.localPosition + m_targetOffset
                    );
                }
            }
        }
        #endregion
    }
}
