using System;
using Oblelin.Engine.UI;
using Oblelin.Game.WorldMap;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.WorldMap
{
    /// <summary>
    /// Widget used to display the data about a <see cref="PointOfInterestType"/> of a given <see cref="ContinentData"/>.
    /// Does not deal with logic, only with the displayed data.
    /// </summary>
    public class ContinentSummaryItem : DataWidget<ContinentSummaryItem.Model>, IUICustomEventProvider
    {
        // Required by the DataSource
        public struct Model
        {
            public int Count;
            public bool Quest;
            public PointOfInterestType Type;
        }
        
        // Used by the UIEvents to determine which sprite to use
        private enum States
        {
            /// <summary>
            /// Shares its value with ElementOption1 so the UI events treat a quest flag as that
            /// element option.
            /// </summary>
            Quest = UIEventMask.ElementOption1
        }
        
        [SerializeField] private TMP_Text m_count;
        
        public Type AdditionalEvents => typeof(States);

        protected override void OnDataSet(Model data)
        {
            m_count.text = data.Count.ToString();
            // Sent as an on/off event every time data is set, so a reused item drops the quest
            // look when Quest is false.
            m_dispatcher.Dispatch(UIEventMask.ElementOption1, data.Quest);
            // The point type picks the visual state, so items of different types differ only by
            // this call.
            m_dispatcher.SetState(data.Type);
        }

        protected override void OnDataRelease(Model data)
        {
        }
    }
}
