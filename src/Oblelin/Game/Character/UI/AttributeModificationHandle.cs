/*
 * Tracks attribute points a player spends tentatively before committing them. Each attribute's
 * pending count is kept in an array indexed by its CharacterAttribute value. AvailablePoints and
 * TotalAdded move in step with every edit, and OnUpdate fires after each edit so views can
 * refresh. Apply adds the pending counts to a CharacterAttributesComponent and reports how many
 * points were used. Clear returns pending edits to the budget from the last Reset, while Reset
 * starts over with a new budget.
 */
using System;
using Oblelin.Engine;

namespace Oblelin.Game.Character.UI
{
    public class AttributeModificationHandle
    {
        #region Public properties

        public int AvailablePoints { get; private set; }
        public event Action OnUpdate;
        public int TotalAdded { get; private set; }

        #endregion

        #region Private fields

        /// <summary>
        /// Pending points per attribute, sized to the number of CharacterAttribute values; indexing
        /// by cast relies on those values starting at 0 and being contiguous.
        /// </summary>
        private int[] m_attributes;
        /// <summary>
        /// Lower bound that ChangePoint enforces when points are removed; Reset sets it to all
        /// zeros.
        /// </summary>
        private int[] m_originalAttributes;
        private int m_originalAvailablePoints;

        #endregion

        public AttributeModificationHandle(int availablePoint)
        {
            // Delegates to Reset so construction and later resets share one initialization path.
            Reset(availablePoint);
        }

        #region Public methods

        public bool CanAdd => AvailablePoints > 0;

        public bool CanSubstract(CharacterAttribute attribute)
        {
            return m_attributes[(int)attribute] > 0;
        }

        public int GetAttribute(CharacterAttribute attribute)
        {
            return m_attributes[(int)attribute];
        }

        /// <summary>
        /// Restores the budget from the last Reset but keeps m_originalAttributes, unlike Reset; it
        /// does not raise OnUpdate.
        /// </summary>
        public void Clear()
        {
            AvailablePoints = m_originalAvailablePoints;
            TotalAdded = 0;
            m_attributes = new int[EnumTraits<CharacterAttribute>.Values.Count];
        }
        public void Reset(int availablePoint)
        {
            m_originalAvailablePoints = availablePoint;
            AvailablePoints = availablePoint;
            TotalAdded = 0;
            m_attributes = new int[EnumTraits<CharacterAttribute>.Values.Count];
            m_originalAttributes = new int[EnumTraits<CharacterAttribute>.Values.Count];
        }

        /// <summary>
        /// Precondition: CanAdd is true. This method does not check it; CharacterAttributeValueUI
        /// enforces it by disabling the plus button.
        /// </summary>
        public void AddPoint(CharacterAttribute attribute)
        {
            m_attributes[(int)attribute]++;

            TotalAdded++;
            AvailablePoints--;

            OnUpdate?.Invoke();
        }

        /// <summary>
        /// Precondition: CanSubstract(attribute) is true, enforced the same way through the minus
        /// button.
        /// </summary>
        public void SubstractPoint(CharacterAttribute attribute)
        {
            m_attributes[(int)attribute]--;

            TotalAdded--;
            AvailablePoints++;

            OnUpdate?.Invoke();
        }

        public void ChangePoint(CharacterAttribute attribute, int changedPoints)
        {
            int actualAttribute = m_attributes[(int)attribute];
            int originalAttribute = m_originalAttributes[(int)attribute];
            // Positive requests are capped by the remaining budget; negative ones pass through to
            // the floor check below.
            int pointsDiff = Math.Min(changedPoints, AvailablePoints);

            // Example: pending 2, original 0 and a request of −5 give 2 − 5 < 0, so the diff
            // becomes −2 and exactly the 2 pending points return to the budget. A request of 4
            // with 3 available is cut to 3.
            if (actualAttribute + pointsDiff < originalAttribute)
            {
                pointsDiff = originalAttribute - actualAttribute;
            }
            
            m_attributes[(int)attribute] += pointsDiff;
            TotalAdded += pointsDiff;
            AvailablePoints -= pointsDiff;

            OnUpdate?.Invoke();
        }

        public void Apply(ref CharacterAttributesComponent attributes, out int consumedAttributePoints)
        {
            // Reported consumption is the sum of all pending counts, which is what was taken from
            // the budget.
            consumedAttributePoints = 0;
            for (int i = 0; i < m_attributes.Length; i++)
            {
                consumedAttributePoints += m_attributes[i];
            }
            
            attributes.Security += m_attributes[(int)CharacterAttribute.Security];
            attributes.Engineering += m_attributes[(int)CharacterAttribute.Engineering];
            attributes.Science += m_attributes[(int)CharacterAttribute.Science];
            attributes.Medical += m_attributes[(int)CharacterAttribute.Medical];
            attributes.Piloting += m_attributes[(int)CharacterAttribute.Piloting];
            attributes.Social += m_attributes[(int)CharacterAttribute.Social];
            
            // Assigns the array itself, so both fields share one array until Clear or Reset
            // allocates a new m_attributes.
            m_originalAttributes = m_attributes;
        }

        #endregion
    }
}
