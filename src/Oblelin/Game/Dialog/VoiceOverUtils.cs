using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Dialog
{
    public static class VoiceOverUtils
    {
        private const string SOUND_EVENT_PREFIX = "Play_VO_";

        /// <summary>
        /// The voice-over event of a localization term is named after the term's key without its
        /// category: "Dialogs/npc_hello" gives "Play_VO_npc_hello".
        /// </summary>
        public static string GetSoundEventKey(string term)
        {
            if (string.IsNullOrEmpty(term))
            {
                return string.Empty;
            }

            return SOUND_EVENT_PREFIX + term.Substring(term.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Lines are recorded once for each player gender, so the key gets the player's gender in
        /// lower case: "Play_VO_npc_hello" gives "Play_VO_npc_hello_female" for a female player.
        /// </summary>
        public static string GetKeyWithGender(string key)
        {
            var gender = Singleton<GameData>.Instance.PlayerEntity.Get<GenderComponent>().Gender;
            return $"{key}_{gender.ToString().ToLower()}";
        }
    }
}
