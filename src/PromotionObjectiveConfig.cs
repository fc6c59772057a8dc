/*
 * Abstract database asset for one promotion objective. It holds the objective's localized text
 * pack and a counter-visibility flag, and each subclass creates its matching
 * PromotionObjectiveData through CreatePromotionObjectiveData.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.Localization;
using UnityEngine;

public abstract class PromotionObjectiveConfig : DatabaseObject
{
    [SerializeField]
    private LocalizationStringParmPack m_textLocPack;

    [SerializeField]
    private bool m_showPromotionCompletionCounter = true;

    public abstract PromotionObjectiveData CreatePromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig);

    public LocalizationStringParmPack TextLockPack => m_textLocPack;

    public bool ShowPromotionCompletionCounter => m_showPromotionCompletionCounter;

    public virtual bool NeedManuallySubmit => false;
}
