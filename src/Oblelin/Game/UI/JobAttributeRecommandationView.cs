/*
 * Fills a fixed row of attribute views with a job's preferred attributes, ordered by attribute
 * enum value. Each used slot is shown and given the attribute and its quality points, and the
 * remaining slots are hidden.
 */
using Oblelin.Engine.UI;
using System.Collections.Generic;

namespace Oblelin.Game.UI
{
    public class JobAttributeRecommandationView : JobSlotView
    {
        [UnityEngine.SerializeField]
        CharacterAttributeView[] m_recommendedAttributes = null;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            // A copy is sorted, so the config's own list keeps its order.
            List<AttributePair> preferredAttributes = new List<AttributePair>(Data.Config.PreferredAttrubites);

            preferredAttributes.Sort(AttributeEnumSort);

            for (int i = 0; i < m_recommendedAttributes.Length; i++)
            {
                // Slots beyond the preferred count are hidden, and preferred entries beyond the
                // slot count are not shown.
                if (i < Data.Config.PreferredAttrubites.Count)
                {
                    AttributePair currentAttribute = preferredAttributes[i];
                    m_recommendedAttributes[i].gameObject.SetActive(true);
                    
                    m_recommendedAttributes[i].Setup(new CharacterAttributeView.Parameters
                    {
                        Attribute = currentAttribute.Attribute,
                        Value = currentAttribute.QualityPoints
                    });
                }
                else
                {
                    m_recommendedAttributes[i].gameObject.SetActive(false);
                }
            }
        }

        private int AttributeEnumSort(AttributePair left, AttributePair right)
        {
            // Sorts ascending by enum value: attributes 3 and 1 compare as 2, so attribute 1 sorts
            // first.
            return (int)left.Attribute - (int)right.Attribute;
        }
    }
}
