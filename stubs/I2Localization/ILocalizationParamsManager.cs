// Stand-in for I2.Loc.ILocalizationParamsManager: a source of values for the {[NAME]} parameters of translations.
namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }
}
