/*
 * Fills an income tooltip from a turn report. Each localized line's VALUE parameter is first reset
 * to "0". The dormitory, cantina and store lines are then set to "+amount" from matching sources,
 * and the total line comes from the report's Income.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.TurnReport;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CurrencyWidgetTooltip : UIWidget, ISetupable<TurnReportIncomeData>
    {
        [SerializeField]
        private LocalizationParamsManager m_dormitoryParam;

        [SerializeField]
        private LocalizationParamsManager m_canteenParam;

        [SerializeField]
        private LocalizationParamsManager m_visitorStoreParam;

        [SerializeField]
        private LocalizationParamsManager m_totalParam;

        public void Setup(TurnReportIncomeData data)
        {
            // The reset comes first, so a source type missing from this report shows 0 and not a
            // value left over from an earlier Setup call.
            m_dormitoryParam.SetParameterValue("VALUE", "0");
            m_canteenParam.SetParameterValue("VALUE", "0");
            m_visitorStoreParam.SetParameterValue("VALUE", "0");
            m_totalParam.SetParameterValue("VALUE", "0");

            // If a type appears more than once, the last entry wins and nothing is summed. For
            // example, Store 5 followed by Store 3 shows "+3".
            foreach (IncomeSource source in data.IncomeSources)
            {
                switch (source.Type)
                {
                    case IncomeSourceType.Dormitory:
                        m_dormitoryParam.SetParameterValue("VALUE", $"+{source.Amount}");
                        break;

                    // A Cantina source feeds the canteen parameter.
                    case IncomeSourceType.Cantina:
                        m_canteenParam.SetParameterValue("VALUE", $"+{source.Amount}");
                        break;

                    case IncomeSourceType.Store:
                        m_visitorStoreParam.SetParameterValue("VALUE", $"+{source.Amount}");
                        break;
                }
            }

            // The total comes from data.Income, not from the sum of the listed sources, and always
            // gets a "+" prefix. The "0" set above for it is therefore always overwritten.
            m_totalParam.SetParameterValue("VALUE", $"+{data.Income}");
        }
    }
}
