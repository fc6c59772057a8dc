/*
 * Turns a happiness estimate into one of five HappinessChange states. Subclasses supply the
 * difference, target minus current happiness, and the ratio, current divided by target.
 * ApplyComparison picks the direction from the sign of the difference, and a zero difference keeps
 * None. It then compares the ratio with the sharp threshold for losses, or the ratio's inverse for
 * gains.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public abstract class HappinessComparer<TCompareData> : ViewComparer<Entity, TCompareData>, IUIEnumEventProvider<HappinessChange>
    {
        [SerializeField]
        private float m_sharpThreshold = 0.5f;

        protected abstract float CompareHappiness(Entity character, TCompareData compareData, out float ratio);

        protected override void ApplyComparison(Entity sourceData, TCompareData compareData, bool instant, IAnimationProcess process)
        {
            float difference = CompareHappiness(sourceData, compareData, out var ratio);

            HappinessChange value = HappinessChange.None;
            if (difference < 0f)
            {
                if (ratio > m_sharpThreshold)
                {
                    value = HappinessChange.SharpReduction;
                }
                else
                {
                    value = HappinessChange.MildReduction;
                }
            }
            else if (difference > 0f)
            {
                // For example, a current happiness of 40 and a target of 80 give a difference of
                // 40 and a ratio of 0.5. The inverse, 2, exceeds the default threshold of 0.5, so
                // the state is SharpAdd.
                if ((1f/ratio) > m_sharpThreshold)
                {
                    value = HappinessChange.SharpAdd;
                }
                else
                {
                    value = HappinessChange.MildAdd;
                }
            }

            process.Add(Dispatcher.SetState(value, instant));
        }

        protected override void ClearComparison(bool instant, IAnimationProcess process)
        {
            process.Add(Dispatcher.SetState(HappinessChange.None, instant));
        }
    }
}
