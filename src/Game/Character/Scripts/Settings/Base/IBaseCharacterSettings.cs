/*
 * Gives access to a character's BaseSettingsConfig.
 */
namespace Game.Character.Scripts.Settings.Base
{
    public interface IBaseCharacterSettings
    {
        BaseSettingsConfig SettingsConfig { get; }
    }
}
