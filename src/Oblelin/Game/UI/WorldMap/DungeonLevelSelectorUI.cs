/*
 * Limits which dungeon level buttons can be pressed, based on how many levels are already done.
 */
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI.WorldMap
{
    public class DungeonLevelSelectorUI : UIWidget
    {
        [SerializeField]
        private OblelinButton[] m_levelButtons;
        
        /// <summary>
        /// Every button except the one at index progress is disabled, and that one is left as it
        /// was; for example, progress 2 with four buttons disables 0, 1 and 3. A progress at or
        /// past the button count disables them all.
        /// </summary>
        public void Setup(int progress)
        {
            for (int i = 0; i < m_levelButtons.Length; i ++)
            {
                if (i < progress)
                {
                    m_levelButtons[i].Interactable = false;
                    continue;
                }
                
                if (i == progress)
                    continue;
                
                m_levelButtons[i].Interactable = false;
            }
        }
    }
}
