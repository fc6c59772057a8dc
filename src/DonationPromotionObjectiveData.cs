/*
 * Tracks a money-donation objective. Donation events add to a running total, and the objective
 * completes once that total reaches Amount. Money-change events recompute HasEnoughMoney, which
 * says whether the new balance covers the amount still owed. They also set the completion count to
 * the amount already donated. RequiredCompletionCount stays at 1, so the completion count does not
 * measure progress against it.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp.Economy;
using Oblelin.Game.General.Donation;

public class DonationPromotionObjectiveData : PromotionObjectiveData
{
    private DonationPromotionObjectiveConfig m_donationPromotionObjectiveConfig;
    
    private int m_recordedDonation;

    public int CurrentDonation => m_recordedDonation;
    public int RequireDonation => m_donationPromotionObjectiveConfig.Amount;
    public bool HasEnoughMoney { get; private set; }
    
    // Count of this objective for donation is not a 1 to 1 relationship
    public override int RequiredCompletionCount => 1;

    public DonationPromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig) : base(promotionObjectiveConfig)
    {
        // The counters are set explicitly here, so both start at zero whatever the base
        // constructor leaves.
        m_completionCount = 0;
        m_recordedDonation = 0;
        m_donationPromotionObjectiveConfig = (DonationPromotionObjectiveConfig)promotionObjectiveConfig;
    }

    protected override void RegisterEvents()
    {
        EventBus.AddListener<MoneyEvents.MoneyChangeEvent>(MoneyEvents.MONEY_CHANGED, OnMoneyChanged);
        EventBus.AddListener<int>(DonationEvent.DONATED, OnDonationCompleted);
    }

    protected override void UnregisterEvents()
    {
        EventBus.RemoveListener<MoneyEvents.MoneyChangeEvent>(MoneyEvents.MONEY_CHANGED, OnMoneyChanged);
        EventBus.RemoveListener<int>(DonationEvent.DONATED, OnDonationCompleted);
    }

    private void OnDonationCompleted(int donationValue)
    {
        // Donations add up across events. A single donation that overshoots the amount still
        // completes the objective.
        m_recordedDonation += donationValue;
        // Completion tests the running total of donations against the whole amount.
        if(m_recordedDonation >= m_donationPromotionObjectiveConfig.Amount)
        {
            CompletePromotionObjective();
        }
    }

    private void OnMoneyChanged(MoneyEvents.MoneyChangeEvent eventData)
    {
        // Example: Amount 500 and 200 donated gives a remaining of 300. A new balance of 350 then
        // makes HasEnoughMoney true.
        var remainingDonation = RequireDonation - CurrentDonation;
        HasEnoughMoney = eventData.Next >= (ulong)remainingDonation;
        // RequireDonation minus remaining equals CurrentDonation, 200 in the example. The count is
        // only refreshed on money changes, not on the donation event itself.
        SetCompletionCount(RequireDonation - remainingDonation);
    }

    /// <summary>
    /// Does the same computation as OnMoneyChanged, but reads the balance from MoneyHelper instead
    /// of from an event.
    /// </summary>
    private void CheckMoneyUpdateCompletionCount()
    {
        var remainingDonation = RequireDonation - CurrentDonation;
        var currentMoney = MoneyHelper.CurrentMoney;
        HasEnoughMoney = currentMoney >= (ulong)remainingDonation;
        SetCompletionCount(RequireDonation - remainingDonation);
    }
}
