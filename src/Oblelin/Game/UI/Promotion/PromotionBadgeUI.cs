/*
 * Fills a promotion badge with the player's name and portrait from the GameData singleton's player
 * entity, and with the titles and icons of the current and tracked promotion levels from the given
 * data. The badge is filled on each data set and left unchanged on release.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.Promotion {
  public class PromotionBadgeUI : DataWidget<PromotionConfirmUIData> {
    [SerializeField] private RawImage m_playerIcon;
    [SerializeField] private TextTarget m_playerNameText;

    [SerializeField] private TextTarget m_currentPromotionTitle;
    [SerializeField] private TextTarget m_nextPromotionTitle;

    [SerializeField] private Image m_currentPromotionIcon;
    [SerializeField] private Image m_nextPromotionIcon;
    [SerializeField] private Image m_nextPromotionFlashIcon;

    protected override void OnDataSet(PromotionConfirmUIData data) {
      var player = Singleton<GameData>.Instance.PlayerEntity;
      m_playerNameText.Set(ECS.GetObject<EntityNameComponent>(player).Name);
      m_playerIcon.texture = Singleton<GameData>.Instance.PlayerPortrait;

      var currentPromotionInfo = data.CurrentLevel.PromotionInfo;
      m_currentPromotionTitle.Set(currentPromotionInfo.Name);
      m_currentPromotionIcon.sprite = currentPromotionInfo.Icon;

      var trackingPromotionInfo = data.TrackingLevel.PromotionInfo;
      m_nextPromotionTitle.Set(trackingPromotionInfo.Name);
      // The chained assignment gives the plain and the flashing next-level icons the same sprite.
      m_nextPromotionFlashIcon.sprite = m_nextPromotionIcon.sprite = trackingPromotionInfo.Icon;
    }

    protected override void OnDataRelease(PromotionConfirmUIData data) {

    }
  }
}
