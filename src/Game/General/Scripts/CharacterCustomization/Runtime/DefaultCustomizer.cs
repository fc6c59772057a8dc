/*
 * Pushes configured defaults and overrides into a CustomizationLogic and then applies it, once in
 * Start, when m_applyOnEnable is set. The order is fixed: defaults per gender first, then
 * per-gender default overrides, then whole set overrides, then color-scheme overrides. Apply comes
 * last so that it sees every change.
 */
using Oblelin.Game.CharacterCustomization;
using UnityEngine;

namespace Game.General.Scripts.CharacterCustomization.Runtime
{
    public sealed class DefaultCustomizer : MonoBehaviour
    {
        [SerializeField]
        private bool m_applyOnEnable;
        [SerializeField]
        private CustomizationLogic m_customizationLogic;

        [SerializeField]
        private CustomizationPartConfig[] m_maleDefaultOverrideConfigs = new CustomizationPartConfig[0];
        [SerializeField]
        private CustomizationPartConfig[] m_femaleDefaultOverrideConfigs = new CustomizationPartConfig[0];

        [SerializeField]
        private CustomizationSetConfig m_defaultSetConfig;
        [SerializeField]
        private CustomizationSetConfig[] m_setOverrideConfigs = new CustomizationSetConfig[0];

        [SerializeField]
        private ColorSchemeContainer m_colorSchemeOverrideContainer;

        private void Start()
        {
            if (!m_applyOnEnable)
            {
                return;
            }

            ApplyInstanceMaterials();
        }

        private void ApplyInstanceMaterials()
        {
            SetDefault();
            SetDefaultOverride();
            SetSetOverride();
            SetColorSchemeOverride();

            m_customizationLogic.Apply();
        }

        private void SetDefault()
        {
            if (m_defaultSetConfig == null)
            {
                return;
            }

            // Walks every gender and part the logic lists, so afterwards the logic's defaults
            // match the config: parts in the config are set, and parts missing from it are removed
            // if present. A null config skips this step and leaves earlier defaults as they were.
            foreach (Gender gender in CustomizationLogic.GENDERS)
            {
                foreach (CustomizationPartType part in CustomizationLogic.PARTS)
                {
                    if (m_defaultSetConfig.Contains(gender, part))
                    {
                        CustomizationPartConfig partConfig = m_defaultSetConfig.Get(gender, part);
                        m_customizationLogic.SetDefault(gender, partConfig);
                    }
                    else if (m_customizationLogic.ContainsDefault(gender, part))
                    {
                        m_customizationLogic.RemoveDefault(gender, part);
                    }
                }
            }
        }

        private void SetColorSchemeOverride()
        {
            int length = m_colorSchemeOverrideContainer.Length;
            // Entries are forwarded in the container's list order.
            for (int i = 0; i < length; i++)
            {
                var colorSchemeData = m_colorSchemeOverrideContainer.GetAtIndex(i);
                var type = colorSchemeData.Item1;
                var colorScheme = colorSchemeData.Item2;

                m_customizationLogic.SetColorSchemeOverride(type, colorScheme);
            }
        }

        private void SetDefaultOverride()
        {
            ApplyOverrideDefaultSet(Gender.Male, m_maleDefaultOverrideConfigs);
            ApplyOverrideDefaultSet(Gender.Female, m_femaleDefaultOverrideConfigs);

            void ApplyOverrideDefaultSet(Gender gender, CustomizationPartConfig[] parts)
            {
                foreach (CustomizationPartConfig part in parts)
                {
                    // A config is skipped if it has no data for this gender, so a config with data
                    // for only one gender is ignored in the other gender's array.
                    if (part.ContainsData(gender))
                    {
                        m_customizationLogic.SetDefaultOverride(gender, part);
                    }
                }
            }
        }

        private void SetSetOverride()
        {
            foreach (CustomizationSetConfig setConfig in m_setOverrideConfigs)
            {
                // The check keeps a set from being added again when this runs more than once on
                // the same logic.
                if (!m_customizationLogic.ContainsSetOverride(setConfig))
                {
                    m_customizationLogic.AddSetOverride(setConfig);
                }
            }
        }
    }
}
