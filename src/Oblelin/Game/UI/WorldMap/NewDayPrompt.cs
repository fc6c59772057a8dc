/*
 * When the new day prompt is enabled, it shows the player's attribute and skill points with a
 * sign, and it raises states for whether a previous day and a day before that exist.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Calendar;
using Game.Character.Scripts.Level;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI.WorldMap
{
    public class NewDayPrompt : UIWidget, IUICustomEventProvider
    {
        /// <summary>
        /// Custom states exposed through AdditionalEvents, so the dispatcher can switch visuals on
        /// them.
        /// </summary>
        enum State
        {
            HasPreviousDay = 1 << 20,
            HasTwoDaysAgo = 1 << 21
        }

        [SerializeField] TMP_Text m_spCount;
        [SerializeField] TMP_Text m_apCount;

        public System.Type AdditionalEvents => typeof(State);
        
        void OnEnable()
        {
            // The point texts are filled only if the player entity has level data; otherwise they
            // keep whatever they showed before.
            var player = ECS.GetSingletonByConfig(SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig);
            if (ECS.HasObject<BaseLevelData>(player))
            {
                var playerLevel = ECS.GetObject<BaseLevelData>(player);
                // Points are floored before formatting; for example, 2.7 shows as the value 2 with
                // a sign.
                m_apCount.text = Mathf.FloorToInt(playerLevel.AttributePoints).ToStringWithSign();
                m_spCount.text = Mathf.FloorToInt(playerLevel.SkillPoints).ToStringWithSign();
            }
            
            GameDate date = ECS.GetExistingSystem<CalendarSystem>().Calendar.CurrentDate;
            int totalDay = date.TotalDay;

            // Example: TotalDay 0 turns both states off, 1 turns on only HasPreviousDay, and 2 or
            // more turns on both.
            m_dispatcher.Dispatch(State.HasPreviousDay, totalDay >= 1);
            m_dispatcher.Dispatch(State.HasTwoDaysAgo, totalDay >= 2);
        }
    }
}
