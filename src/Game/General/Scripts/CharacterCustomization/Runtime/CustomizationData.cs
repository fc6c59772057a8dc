/*
 * Stores the serialized description of one skinned mesh part: mesh, materials, bone index arrays,
 * root bone, bounds, gender, color scheme and visibility, all exposed read-only. Static helpers
 * build a bone name from the bone's path up to a root and hash it with Animator.StringToHash, so
 * the same path always yields the same int.
 */
using System;
using System.Text;
using UnityEngine;

namespace Game.General.Scripts.CharacterCustomization.Runtime
{
    [Serializable]
    public sealed class CustomizationData : ISerializationCallbackReceiver
    {
        [Serializable]
        public enum Appearance
        {
            VISIBLE,
            EMPTY,
            DEFAULT
        }

        [SerializeField, HideInInspector]
        private int[] m_bonesParents = Array.Empty<int>();
        [SerializeField, HideInInspector]
        private int[] m_bones = Array.Empty<int>();
        [SerializeField]
        private Transform[] m_transforms = Array.Empty<Transform>();
        [SerializeField]
        private Material[] m_sharedMaterials = Array.Empty<Material>();
        [SerializeField]
        private Appearance m_visibility;
        [SerializeField]
        private SkinnedMeshRenderer m_meshRenderer;

        [SerializeField, HideInInspector]
        private Gender m_gender;
        [SerializeField, HideInInspector]
        private int m_rootBone;
        [SerializeField, HideInInspector]
        private Mesh m_sharedMesh;
        [SerializeField, HideInInspector]
        private Bounds m_localBounds;
        [SerializeField]
        private CustomizationColorScheme m_colorScheme;

        public Appearance Visibility => m_visibility;

        public Gender Gender => m_gender;
        public int RootBone => m_rootBone;
        /// <summary>
        /// These properties return the stored arrays themselves, so a caller writing into them
        /// changes this object's data.
        /// </summary>
        public int[] BonesParents => m_bonesParents;
        public int[] Bones => m_bones;
        public Mesh SharedMesh => m_sharedMesh;

        public Material[] SharedMaterials => m_sharedMaterials;
        public Bounds LocalBounds => m_localBounds;

        public CustomizationColorScheme ColorScheme => m_colorScheme;

        public Transform[] Transforms => m_transforms;

        /// <summary>
        /// Appends the name of each ancestor after a dot, from bone up to and including root; for
        /// Hand under Arm under Root the result is "Hand.Arm.Root", and a bone equal to root gives
        /// just its own name. root must be the bone itself or one of its ancestors.
        /// </summary>
        public static string GenerateBoneName(Transform root, Transform bone)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(bone.name);

            while (bone != root)
            {
                Transform parent = bone.parent;
                stringBuilder.Append(".");
                stringBuilder.Append(parent.name);
                bone = parent;
            }

            return stringBuilder.ToString();
        }

        public static int GenerateBoneHash(Transform root, Transform bone)
        {
            return Animator.StringToHash(GenerateBoneName(root, bone));
        }

        /// <summary>
        /// Gives the same int as the Transform overload when passed the string GenerateBoneName
        /// builds for that bone.
        /// </summary>
        public static int GenerateBoneHash(string name)
        {
            return Animator.StringToHash(name);
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize() { }
        void ISerializationCallbackReceiver.OnAfterDeserialize() { }
    }
}
