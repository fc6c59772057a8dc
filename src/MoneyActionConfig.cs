/*
 * Action asset that adds or spends a fixed unsigned money amount through MoneyHelper and exposes
 * its type and amount to other code.
 */
using Oblelin.Engine;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(MoneyActionConfig), menuName = "Oblelin/Config/Actions/" + nameof(MoneyActionConfig))]
public class MoneyActionConfig : ActionConfig
{
    #region Fields

    [SerializeField]
    private MoneyActionType m_moneyActionType;

    [SerializeField]
    private ulong m_amount;

    #endregion

    #region Public Properties

    public MoneyActionType CurrentMoneyActionType => m_moneyActionType;

    public ulong MoneyAmount => m_amount;

    #endregion

    #region Public Methods

    public override void ExecuteAction()
    {
        // Any type other than Add or Reduce leaves the money untouched.
        switch (m_moneyActionType)
        {
            case MoneyActionType.Add:
                AddMoney();

                break;

            case MoneyActionType.Reduce:
                ReduceMoney();

                break;
        }
    }

    private void AddMoney()
    {
        MoneyHelper.TryAddMoney(m_amount);
    }

    private void ReduceMoney()
    {
        MoneyHelper.TrySpendMoney(m_amount);
    }

    public override string GetDescription()
    {
        // Example: Add with an amount of 250 describes itself as "Add 250 Money".
        return $"{m_moneyActionType.ToString()} {m_amount} Money";
    }
    #endregion
}
