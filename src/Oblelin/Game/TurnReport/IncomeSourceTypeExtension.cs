/*
 * Maps an income source type to the localization term shown in the end-of-day report.
 */
using I2.Loc;

namespace Oblelin.Game.TurnReport
{
    public static class IncomeSourceTypeExtension
    {
        public static LocalizedString GetLocalizedString(this IncomeSourceType incomeSourceType)
        {
            var localizationTerm = incomeSourceType switch
            {
                IncomeSourceType.Cantina => "UI/ui_endofdayreport_desc_incomeSourceCantina",
                IncomeSourceType.Dormitory => "UI/ui_endofdayreport_desc_incomeSourceDormitory",
                IncomeSourceType.Store => "UI/ui_endofdayreport_desc_incomeSourceStore",
                _ => "UI/ui_endofdayreport_desc_incomeSourceOthers",
            };

            // The term string is converted to LocalizedString when it is returned.
            return localizationTerm;
        }
    }
}
