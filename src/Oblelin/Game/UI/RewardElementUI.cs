/*
 * One reward slot shown in one of three modes: an item view for an ItemQuantity, an icon with a
 * tooltip, or an icon with a money amount and a tooltip. Each Setup switches the three child
 * objects on or off for its mode. In the icon modes the tooltip binder passes this component to
 * the tooltip object's ISetup, where a tooltip such as RewardElementTooltip reads Title and
 * Description.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class RewardElementUI : MonoBehaviour
    {
        /// <summary>
        /// FormerlySerializedAs lets Unity load values serialized under the listed older field
        /// names.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("m_rewardIcon")]
        Image m_icon;

        [FormerlySerializedAs("m_rewardAmountText")]
        [SerializeField]
        TMP_Text m_amountText;

        [FormerlySerializedAs("m_rewardItemTooltip")]
        [SerializeField]
        TooltipElement m_toolTip;

        [SerializeField]
        ItemViewDispatcher m_simpleItemInstance;

        string m_title;
        string m_description;
        Oblelin.Game.Localization.LocalizationStringParmPack m_descriptionPack;

        public ItemViewDispatcher SimpleItemInstance => m_simpleItemInstance;

        public string Title => m_title;

        public Oblelin.Game.Localization.LocalizationStringParmPack Description => m_descriptionPack;

        /// <summary>
        /// Item mode hides the icon and amount and disables the tooltip, clearing its binder.
        /// </summary>
        public void Setup(ItemQuantity item)
        {
            m_simpleItemInstance.gameObject.SetActive(true);
            m_icon.gameObject.SetActive(false);
            m_amountText.gameObject.SetActive(false);
            m_simpleItemInstance.Setup(item);

            DisableTooltip();
        }

        public void Setup(Sprite icon, string title, Oblelin.Game.Localization.LocalizationStringParmPack description)
        {
            m_simpleItemInstance.gameObject.SetActive(false);
            m_amountText.gameObject.SetActive(false); ;
            m_icon.gameObject.SetActive(true);

            m_icon.sprite = icon;
            m_title = title;

            m_descriptionPack = description;

            m_toolTip.enabled = true;
            m_toolTip.SetBinder(SetupTooltip);
        }

        /// <summary>
        /// Same as the icon mode, but it also shows moneyAmount as plain digits; for example, 250
        /// shows "250".
        /// </summary>
        public void Setup(Sprite icon, string title, Oblelin.Game.Localization.LocalizationStringParmPack description, ulong moneyAmount)
        {
            m_simpleItemInstance.gameObject.SetActive(false);
            m_amountText.gameObject.SetActive(true);
            m_icon.gameObject.SetActive(true);

            m_amountText.text = moneyAmount.ToString();
            m_icon.sprite = icon;
            m_title = title;
            m_descriptionPack = description;

            m_toolTip.enabled = true;
            m_toolTip.SetBinder(SetupTooltip);
        }

        void DisableTooltip()
        {
            m_toolTip.SetBinder(null);
            m_toolTip.enabled = false;
        }

        public void SetupTooltip(GameObject tooltipObject)
        {
            tooltipObject.ISetup(this);
        }

       
    }
}
