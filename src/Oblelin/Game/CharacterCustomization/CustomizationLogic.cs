/*
 * Builds a character's look from layered part choices and writes it into one SkinnedMeshRenderer
 * per part type. Each gender has base defaults and default overrides, and there is also a shared
 * list of set overrides plus per-part color scheme overrides. GenerateFinalContainer merges these
 * with sets first, then default overrides, then base defaults, and Apply writes the result to the
 * renderers and applies color schemes. Setup loads a CustomizationComponent into the override
 * layers, and Copy duplicates another instance's layers. Changing a layer or the gender has no
 * visual effect until Apply is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Game.General.Scripts.CharacterCustomization.Runtime;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Oblelin.Game.CharacterCustomization
{
    public sealed class CustomizationLogic : MonoBehaviour, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Holds every value of the part enum as returned by Enum.GetValues. Apply,
        /// ResetSharedMaterials and ResetRenderersData look up a renderer for each one.
        /// </summary>
        public static readonly CustomizationPartType[] PARTS = GetParts();
        /// <summary>
        /// Generic is left out because DefaultContainer.GetLength and GetAtIndex throw for it, and
        /// CloneDefaultContainer walks this array.
        /// </summary>
        public static readonly Gender[]                GENDERS = GetGenders();

        /// <summary>
        /// GenerateSetContainer processes this list in order. AddSetOverride does not check for
        /// duplicates, and List.Remove in RemoveSetOverride drops only the first match.
        /// </summary>
        [SerializeField] private List<CustomizationSetConfig> m_setOverrideConfigs = new List<CustomizationSetConfig>();

        [SerializeField] private BoneCache              m_boneCache;
        [SerializeField] private Gender                 m_gender;
        [SerializeField] private SkinnedMeshContainer   m_skinnedMeshContainer;
        [SerializeField] private DefaultContainer       m_defaultContainer;
        [SerializeField] private DefaultContainer       m_defaultOverrideContainer;
        /// <summary>
        /// Keyed by part type only, so an override here applies whatever the gender. Apply prefers
        /// it over the scheme carried by the part's data.
        /// </summary>
        [SerializeField] private ColorSchemeContainer   m_colorSchemeOverrideContainer;

        /// <summary>Sets default part</summary>
        public void SetDefault(Gender gender, CustomizationPartConfig config)
        {
            // DefaultContainer.Set ignores a config without data for the gender. Gender.Generic
            // writes the config into both the male and female containers.
            m_defaultContainer.Set(gender, config);
        }
        
        /// <summary>Removes default part</summary>
        public void RemoveDefault(Gender gender, CustomizationPartType part)
        {
            // DefaultContainer ignores Remove with Gender.Generic, so a part set under Generic
            // must be removed once per gender.
            m_defaultContainer.Remove(gender, part);
        }

        /// <summary>Checks if container has part</summary>
        public bool ContainsDefault(Gender gender, CustomizationPartType part)
        {
            return m_defaultContainer.Contains(gender, part);
        }

        /// <summary>Sets default part override</summary>
        public void SetDefaultOverride(Gender gender, CustomizationPartConfig config)
        {
            m_defaultOverrideContainer.Set(gender, config);
        }
        
        /// <summary>Removes default part override</summary>
        public void RemoveDefaultOverride(Gender gender, CustomizationPartType part)
        {
            m_defaultOverrideContainer.Remove(gender, part);
        }
        
        /// <summary>Checks if container contains default override</summary>
        public bool ContainsDefaultOverride(Gender gender, CustomizationPartType part)
        {
            return m_defaultOverrideContainer.Contains(gender, part);
        }
        
        /// <summary>Clears default override</summary>
        public void ClearDefaultOverride()
        {
            m_defaultOverrideContainer.Clear();
        }

        /// <summary>
        /// Clears overridden sets (for example, pjs locked in pj menu)
        /// </summary>
        public void ClearSetOverride()
        {
            m_setOverrideConfigs.Clear();
        }

        /// <summary>
        /// Adds override set to customization logic (for example, when owner uses his default character logic class to apply customization on)
        /// </summary>
        public void AddSetOverride(CustomizationSetConfig config)
        {
            m_setOverrideConfigs.Add(config);
        }

        /// <summary>
        /// Removes overriden set from customization logic (it doesn't check parts that overriden in this set and kept from other instances)
        /// </summary>
        public void RemoveSetOverride(CustomizationSetConfig config)
        {
            m_setOverrideConfigs.Remove(config);
        }

        /// <summary>
        /// Checks if set is overriden in customization logic
        /// </summary>
        public bool ContainsSetOverride(CustomizationSetConfig config)
        {
            return m_setOverrideConfigs.Contains(config);
        }

        /// <summary>
        /// Sets color scheme override with specified type of body part
        /// </summary>
        public void SetColorSchemeOverride(CustomizationPartType part, CustomizationColorScheme colorScheme)
        {
            m_colorSchemeOverrideContainer.Set(part, colorScheme);
        }

        /// <summary>
        /// Removes color scheme override with specified type of body part
        /// </summary>
        public void RemoveColorSchemeOverride(CustomizationPartType part)
        {
            m_colorSchemeOverrideContainer.Remove(part);
        }

        /// <summary>
        /// Removes any color schemes overrides
        /// </summary>
        public void ClearColorSchemeOverride()
        {
            m_colorSchemeOverrideContainer.Clear();
        }

        /// <summary>
        /// Checks if color scheme with specified part type is overridden
        /// </summary>
        public bool ContainsColorSchemeOverride(CustomizationPartType part)
        {
            return m_colorSchemeOverrideContainer.Contains(part);
        }

        /// <summary>
        /// Returns current gender
        /// </summary>
        public Gender GetGender()
        {
            return m_gender;
        }

        /// <summary>
        /// Sets current gender
        /// </summary>
        public void SetGender(Gender gender)
        {
            // Only stores the value; renderers keep the old gender's parts until Apply runs.
            m_gender = gender;
        }

        /// <summary>
        /// Clears color scheme overrides, default overrides and set overrides
        /// </summary>
        public void ClearOverrides()
        {
            // m_defaultContainer is kept, so after this call Apply shows only the base defaults.
            m_colorSchemeOverrideContainer.Clear();
            m_defaultOverrideContainer.Clear();
            m_setOverrideConfigs.Clear();
        }

        public void UpdateMaterials(Action<Material> materialAction)
        {
            // Visits every renderer registered in m_skinnedMeshContainer, whatever is currently
            // shown on it.
            foreach (var kvp in m_skinnedMeshContainer.Renderers)
            {
                UpdateMaterial(kvp.Key, materialAction);
            }
        }

        public void UpdateMaterial(CustomizationPartType partType, Action<Material> materialAction)
        {
            // Renderer.materials returns per-renderer material instances, so the action changes
            // this renderer's copies and not the shared assets.
            foreach (Material mat in m_skinnedMeshContainer.Renderers[partType].materials)
            {
                materialAction(mat);
            }
        }

        /// <summary>
        /// Has the Action&lt;Material&gt; shape, so it can be passed straight to UpdateMaterials or
        /// UpdateMaterial.
        /// </summary>
        public static void CustomizationOn(Material material)
        {
            material.EnableKeyword("_CUSTOMIZATION_ON");
        }
        
        /// <summary>
        /// Copies data from another logic class
        /// </summary>
        public void Copy(CustomizationLogic logic)
        {
            // The containers and the set list are duplicated, so a later Set, Remove or Clear on
            // either logic does not change the other.
            var colorSchemes = PARTS.Where(p => logic.m_colorSchemeOverrideContainer.Contains(p))
                                    .Select(p => (p, logic.m_colorSchemeOverrideContainer[p])).ToList();
            // The schemes were read into a list before the Clear below, so Copy(this) keeps them
            // instead of wiping its own source. Copy does not call Apply.
            m_gender                        = logic.m_gender;
            m_defaultContainer              = CloneDefaultContainer(logic.m_defaultContainer);
            m_defaultOverrideContainer      = CloneDefaultContainer(logic.m_defaultOverrideContainer);
            m_setOverrideConfigs            = new List<CustomizationSetConfig>(logic.m_setOverrideConfigs);
            m_colorSchemeOverrideContainer.Clear();
            foreach (var (part, scheme) in colorSchemes)
            {
                m_colorSchemeOverrideContainer.Set(part, scheme);
            }
        }

        private static DefaultContainer CloneDefaultContainer(DefaultContainer source)
        {
            // Each source entry is re-added through Set under the same gender, which builds a
            // container separate from the source's.
            DefaultContainer copy = new DefaultContainer();
            foreach (Gender gender in GENDERS)
            {
                for (int i = 0, length = source.GetLength(gender); i < length; i++)
                {
                    copy.Set(gender, source.GetAtIndex(gender, i).Item2);
                }
            }

            return copy;
        }

        /// <summary>
        /// Creates container of overridden sets
        /// </summary>
        private CustomizationContainer GenerateSetContainer()
        {
            // The container is tagged with the current gender, and each set is read for that
            // gender only.
            CustomizationContainer container = new CustomizationContainer {Gender = m_gender};
            for (int i = 0; i < m_setOverrideConfigs.Count; i++)
            {
                CustomizationSetConfig setConfig    = m_setOverrideConfigs[i];
                int                    setLenght    = setConfig.GetLength(m_gender);
                for (int j = 0; j < setLenght; j++)
                {
                    var                         entry               = setConfig.GetAtIndex(m_gender, j);
                    CustomizationPartConfig     config              = entry.Item2;
                    CustomizationData.Appearance partVisibilityType = config.GetData(m_gender).Visibility;
                    // Only VISIBLE and EMPTY entries are taken. Any other visibility leaves the
                    // part free for a default override or base default.
                    switch (partVisibilityType)
                    {
                        case CustomizationData.Appearance.VISIBLE:
                        case CustomizationData.Appearance.EMPTY:
                            container.Set(config);
                            break;
                    }
                }
            }

            return container;
        }
        
        /// <summary>
        /// Generates container for setting it to renderers
        /// </summary>
        private CustomizationContainer GenerateFinalContainer()
        {
            // Set overrides are collected first, so the per-part checks below only fill parts the
            // sets left open.
            CustomizationContainer container = GenerateSetContainer();

            // Priority per part is: a set entry, then a VISIBLE or EMPTY default override, then a
            // VISIBLE base default. For example, with no set entry and a default override whose
            // visibility is neither of those, the base default is checked next.
            foreach (CustomizationPartType partType in PARTS)
            {
                if (!container.Contains(partType))
                {
                    if (m_defaultOverrideContainer.Contains(m_gender, partType))
                    {
                        CustomizationPartConfig defalutOverridePart = m_defaultOverrideContainer.Get(m_gender, partType);
                        CustomizationData.Appearance partVisibilityType = defalutOverridePart.GetData(m_gender).Visibility;
                        switch (partVisibilityType)
                        {
                            case CustomizationData.Appearance.VISIBLE:
                            case CustomizationData.Appearance.EMPTY:
                                container.Set(defalutOverridePart);
                                // Continue skips the base default. An EMPTY override therefore
                                // still claims the part and blocks a visible default.
                                continue;
                        }
                    }
                    if (m_defaultContainer.Contains(m_gender, partType))
                    {
                        CustomizationPartConfig defaultPart = m_defaultContainer.Get(m_gender, partType);
                        // Only VISIBLE defaults are used. An EMPTY or DEFAULT default leaves the
                        // part absent, and Apply then resets its renderer.
                        switch (defaultPart.GetData(m_gender).Visibility)
                        {
                            case CustomizationData.Appearance.VISIBLE:
                                container.Set(defaultPart);
                                break;
                        }
                    }
                }
            }

            return container;
        }
        
        /// <summary>
        /// Applies customization info
        /// </summary>
        public void Apply()
        {
            CustomizationContainer container = GenerateFinalContainer();
            foreach (CustomizationPartType partType in PARTS)
            {
                SkinnedMeshRenderer partRenderer = m_skinnedMeshContainer[partType];

                // A part missing from the final container and an EMPTY part are both cleared, so
                // neither draws anything.
                if (!container.Contains(partType))
                {
                    ResetRendererData(partRenderer);
                }
                else
                {
                    // GetData returns Generic data first when the config has any, so the gender
                    // only matters for configs without it.
                    CustomizationData data = container.Get(partType).GetData(m_gender);
                    if (data.Visibility == CustomizationData.Appearance.EMPTY)
                    {
                        ResetRendererData(partRenderer);
                    }
                    else
                    {
                        ApplyRendererData(partRenderer, data);
                        // A per-part override scheme replaces the scheme stored in the part data.
                        // Either one is applied after ApplyRendererData has set the materials.
                        if (m_colorSchemeOverrideContainer.Contains(partType))
                        {
                            m_colorSchemeOverrideContainer[partType].Apply(partRenderer);
                        }
                        else
                        {
                            data.ColorScheme.Apply(partRenderer);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Setups customization logic for character
        /// </summary>
        public void Setup(Gender gender, CustomizationComponent customizationComponent)
        {
            // Every override layer is emptied, so Setup replaces earlier overrides instead of
            // merging with them. Base defaults stay.
            ClearDefaultOverride();
            ClearColorSchemeOverride();
            ClearSetOverride();
            ClearOverrides();

            var parts = customizationComponent.Parts;
            var sets = customizationComponent.Sets;

            // Component parts go into the default override layer, not the base defaults, so set
            // overrides can still cover them.
            foreach (CustomizationPartConfig configPart in parts)
            {
                SetDefaultOverride(gender, configPart);
            }

            // Set entries are flattened into the same default override layer rather than added as
            // set overrides, so they rank below set overrides.
            foreach (var p in sets)
            {
                int length = p.GetLength(gender);

                for (int i = 0; i < length; i++)
                {
                    var (_, config) = p.GetAtIndex(gender, i);
                    SetDefaultOverride(gender, config);
                }
            }

            foreach (var c in customizationComponent.ColorSchemes)
            {
                // The scheme is looked up in the ObjectDatabase by c.Scheme, and its ColorScheme
                // is stored per part type.
                var customData = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<CustomizationColorSchemeConfig>(c.Scheme).ColorScheme;
                SetColorSchemeOverride(c.PartType, customData);

            }

            // The overrides above were written for the gender argument, so the stored gender is
            // set to match. Calling Apply is still left to the caller.
            SetGender(gender);
        }
        
        public void ForceRefreshRenderers()
        {
            foreach (KeyValuePair<CustomizationPartType, SkinnedMeshRenderer> x in m_skinnedMeshContainer.Renderers)
            {
                SkinnedMeshRenderer skinnedMeshRenderer = x.Value;
                // Each renderer is switched off and on in one step, so it ends enabled even if it
                // was disabled before.
                skinnedMeshRenderer.enabled = false;
                skinnedMeshRenderer.enabled = true;
            }
        }
        
        private static void ResetRendererData(SkinnedMeshRenderer renderer)
        {
            // Clears root bone, bones, bounds, mesh and materials, leaving the renderer with
            // nothing to draw. Bones and materials become empty arrays rather than null.
            renderer.rootBone       = null;
            renderer.bones          = new Transform[0];
            renderer.localBounds    = new Bounds();
            renderer.sharedMesh     = null;
            renderer.sharedMaterials = new Material[0];
        }

        private void ApplyRendererData(SkinnedMeshRenderer renderer, CustomizationData data)
        {
            // Root bone and bones come from m_boneCache using the data's bone lists. Mesh, bounds
            // and materials are taken from the data as they are.
            renderer.rootBone = m_boneCache.GetBone(data.RootBone);
            renderer.bones = m_boneCache.GetBones(data.Bones, data.BonesParents, data.Transforms);
            renderer.localBounds = data.LocalBounds;
            renderer.sharedMesh = data.SharedMesh;
            renderer.sharedMaterials = data.SharedMaterials;
        }

        private void ResetSharedMaterials()
        {
            // Runs the same merge and renderer writes as Apply but skips color schemes entirely.
            CustomizationContainer container = GenerateFinalContainer();
            
            foreach (var partType in PARTS)
            {
                SkinnedMeshRenderer partRenderer = m_skinnedMeshContainer[partType];
                
                if (!container.Contains(partType))
                {
                    ResetRendererData(partRenderer);
                }
                else
                {
                    CustomizationData data = container.Get(partType).GetData(m_gender);
                    if (data.Visibility == CustomizationData.Appearance.EMPTY)
                    {
                        ResetRendererData(partRenderer);
                    }
                    else
                    {
                        ApplyRendererData(partRenderer, data);
                    }
                }
            }
        }
        
        private void ResetRenderersData()
        {
            foreach (var partType in PARTS)
            {
                ResetRendererData(m_skinnedMeshContainer[partType]);
            }
        }

        private void ResetToDefault()
        {
            // All overrides are dropped and every renderer is cleared first, so parts without a
            // VISIBLE base default stay empty.
            ClearOverrides();
            ResetRenderersData();
            
            // i holds the entry count and j walks the entries. Only VISIBLE ones are written,
            // directly and without any color scheme.
            for (int i = m_defaultContainer.GetLength(m_gender), j = 0; j < i; j++)
            {
                Tuple<CustomizationPartType, CustomizationPartConfig> entry = m_defaultContainer.GetAtIndex(m_gender, j);
                CustomizationPartType part = entry.Item1;
                CustomizationData data = entry.Item2.GetData(m_gender);
                
                if (data.Visibility != CustomizationData.Appearance.VISIBLE)
                {
                    continue;
                }

                SkinnedMeshRenderer renderer = m_skinnedMeshContainer[part];
                ApplyRendererData(renderer, data);
            }
        }

        /// <summary>
        /// Resets all data to default values.
        /// This method should be use once when logic is only created
        /// If you already using/used it, you most likely messed something up
        /// </summary>
        private void ResetAll()
        {
            // Unlike ClearOverrides, this also empties m_defaultContainer.
            m_defaultContainer.Clear();
            m_colorSchemeOverrideContainer.Clear();
            m_defaultOverrideContainer.Clear();
            m_setOverrideConfigs.Clear();
            ResetRenderersData();
        }

        private bool ValidateBoneCache()
        {
            return m_boneCache != null;
        }
        
        private static CustomizationPartType[] GetParts()
        {
            Array parts = Enum.GetValues(typeof(CustomizationPartType));
            List<CustomizationPartType> c = new List<CustomizationPartType>();
            foreach (CustomizationPartType customizationPartType in parts)
            {
                c.Add(customizationPartType);
            }

            return c.ToArray();
        }

        private static Gender[] GetGenders()
        {
            // Matches the two genders DefaultContainer stores.
            return new[] {Gender.Male, Gender.Female};
        }

        private void OnGenderValueChanged()
        {
            Apply();
        }

        private System.Collections.IEnumerable GetGendersDropdown()
        {
            // Offers the same two genders as GENDERS; Generic is not a choice.
            return new ValueDropdownList<Gender> {Gender.Male, Gender.Female};
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize() { }
        void ISerializationCallbackReceiver.OnAfterDeserialize() { }

        /// <summary>
        /// Stores one part container per gender. Contains and Get throw for Generic, GetLength and
        /// GetAtIndex throw for anything but Male or Female, and Remove ignores Generic.
        /// </summary>
        [Serializable]
        public class DefaultContainer
        {
            [SerializeField] private CustomizationContainer m_male = new CustomizationContainer {Gender = Gender.Male};
            [SerializeField] private CustomizationContainer m_female = new CustomizationContainer {Gender = Gender.Female};

            public void Clear()
            {
                m_male.Clear();
                m_female.Clear();
            }

            public bool Contains(Gender gender, CustomizationPartType type)
            {
                return gender switch
                {
                    Gender.Male => m_male.Contains(type),
                    Gender.Female => m_female.Contains(type),
                    Gender.Generic => throw new NotImplementedException(),
                    _ => throw new NotImplementedException()
                };
            }
            
            /// <summary>
            /// Returns the part type and its config at a position. Callers loop up to GetLength for
            /// the same gender.
            /// </summary>
            public Tuple<CustomizationPartType, CustomizationPartConfig> GetAtIndex(Gender gender, int index)
            {
                return gender switch
                {
                    Gender.Male => m_male.GetAtIndex(index),
                    Gender.Female => m_female.GetAtIndex(index),
                    _ => throw new NotImplementedException()
                };
            }

            public int GetLength(Gender gender)
            {
                return gender switch
                {
                    Gender.Male   => m_male.Length,
                    Gender.Female => m_female.Length,
                    _ => throw new NotImplementedException()
                };
            }

            public CustomizationPartConfig Get(Gender gender, CustomizationPartType type)
            {
                return gender switch
                {
                    Gender.Male => m_male.Get(type),
                    Gender.Female => m_female.Get(type),
                    Gender.Generic => throw new NotImplementedException(),
                    _ => throw new NotImplementedException()
                };
            }

            public void Remove(Gender gender, CustomizationPartType type)
            {
                switch (gender)
                {
                    case Gender.Male:
                        m_male.Remove(type);
                        break;
                    case Gender.Female:
                        m_female.Remove(type);
                        break;
                }
            }

            public void Set(Gender gender, CustomizationPartConfig config)
            {
                // ContainsData accepts the config if it has Generic data or data for this gender.
                // With Gender.Generic the config must hold Generic data itself, so a config with
                // only male data fails the check and is stored in neither container.
                if (!config.ContainsData(gender))
                {
                    return;
                }

                switch (gender)
                {
                    case Gender.Male:
                        m_male.Set(config);
                        break;
                    case Gender.Female:
                        m_female.Set(config);
                        break;
                    case Gender.Generic:
                        m_male.Set(config);
                        m_female.Set(config);
                        break;
                }
            }
        }
    }
}
