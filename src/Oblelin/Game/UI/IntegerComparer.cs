/*
 * An abstract comparer that subtracts an integer read from the compare data from the same integer
 * read from the source data. It writes the difference to a text target, with the result's sign
 * prefixed when m_signed is set, and sets the dispatcher state from the difference. Clearing
 * resets the state to Equal. Subclasses supply only GetValue.
 */
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public abstract class IntegerComparer<TData> : ViewComparer<TData, TData>
    {        
        [SerializeField] private bool m_signed;      
        [SerializeField] private TextTarget m_differenceText;

        protected abstract int GetValue(TData data);

        protected override void ApplyComparison(TData sourceData, TData compareData, 
            bool instant, IAnimationProcess process)
        {
            // Example: source 7 and compare 4 give a difference of 3.
            int difference = GetValue(sourceData) - GetValue(compareData);            
            var result = difference.FromInt();
            
            m_differenceText.Set($"{(m_signed ? result.GetSign() : "")}{difference}");
            process.Add(Dispatcher.SetState(difference.FromInt(), instant));
        }

        protected override void ClearComparison(bool instant, IAnimationProcess process)
        {
            process.Add(Dispatcher.SetState(ComparisonResult.Equal, instant));
        }       
    }
}
