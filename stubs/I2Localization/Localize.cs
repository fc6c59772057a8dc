// Stand-in for I2.Loc.Localize: writes the translation of its term, parameters applied, into the text on its GameObject.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        private static readonly List<Localize> s_Enabled = new List<Localize>();

        [SerializeField] private string mTerm;

        public bool IgnoreRTL;
        public int MaxCharactersInRTL;
        public bool IgnoreNumbersInRTL;
        public bool AllowLocalizedParameters = true;

        public string Term
        {
            get => mTerm;
            set => SetTerm(value);
        }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize();
        }

        public void OnLocalize(bool Force = false)
        {
            if (string.IsNullOrEmpty(mTerm))
            {
                return;
            }
            string translation = LocalizationManager.GetTranslation(mTerm);
            LocalizationManager.ApplyLocalizationParams(ref translation, gameObject);
            // Only a TMP_Text on this GameObject is written, and the RTL fields go unused; I2
            // Localization also fills other targets and fixes right-to-left text.
            TMP_Text text = GetComponent<TMP_Text>();
            if (text != null)
            {
                text.text = translation;
            }
        }

        internal static void LocalizeAll()
        {
            foreach (Localize localize in s_Enabled.ToArray())
            {
                localize.OnLocalize();
            }
        }

        private void OnEnable()
        {
            s_Enabled.Add(this);
            OnLocalize();
        }

        private void OnDisable()
        {
            s_Enabled.Remove(this);
        }
    }
}
