// Part of the stand-in for UnityEngine.Object: Instantiate's copy of serialized data and the defaults of new scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static object Construct(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : FormatterServices.GetUninitializedObject(type);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original is Component c ? c.gameObject : original as GameObject;
            if (sourceRoot is null)
            {
                var asset = (Object)Construct(original.GetType());
                CopyObject(original, asset, null);
                asset.name = original.name + "(Clone)";
                if (asset is ScriptableObject scriptable)
                {
                    ScriptRunner.AwakeAndEnable(scriptable);
                }
                return asset;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneHierarchy(sourceRoot, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Value is Component component && !(component is Transform))
                {
                    CopyObject(pair.Key, component, map);
                    if (component is Behaviour behaviour)
                    {
                        behaviour.m_Disabled = ((Behaviour)pair.Key).m_Disabled;
                    }
                }
            }
            root.name = sourceRoot.name + "(Clone)";
            Transform rootTransform = root.transform;
            if (parent is null)
            {
                root.MoveToScene(SceneManagement.SceneManager.ActiveSceneData);
            }
            else
            {
                rootTransform.m_Parent = parent;
                parent.m_Children.Add(rootTransform);
            }
            if (position.HasValue)
            {
                rootTransform.position = position.Value;
                rootTransform.rotation = rotation.Value;
            }
            else if (worldPositionStays || (parent is null && sourceRoot.transform.m_Parent is not null))
            {
                rootTransform.position = sourceRoot.transform.position;
                rootTransform.rotation = sourceRoot.transform.rotation;
            }
            ScriptRunner.OnActiveChanged(root, false);
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, (SceneManagement.SceneData)null);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            go.hideFlags = source.hideFlags;
            if (source.m_Transform is RectTransform)
            {
                go.ReplaceTransform(new RectTransform());
            }
            go.m_Transform.CopyFrom(source.m_Transform);
            map[source] = go;
            map[source.m_Transform] = go.m_Transform;
            foreach (Component component in source.m_Components)
            {
                if (!(component is Transform) && !component.m_Destroyed)
                {
                    var clone = (Component)Construct(component.GetType());
                    clone.m_GameObject = go;
                    go.m_Components.Add(clone);
                    map[component] = clone;
                }
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                Transform childClone = CloneHierarchy(child.gameObject, map).m_Transform;
                childClone.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childClone);
            }
            return go;
        }

        private static void CopyObject(Object source, Object target, Dictionary<Object, Object> map)
        {
            (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            target.hideFlags = source.hideFlags;
            target.name = source.name;
            foreach (FieldInfo field in Fields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map, 0));
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        internal static void InitSerializedDefaults(object target) => InitDefaults(target, 0);

        private static void InitDefaults(object target, int depth)
        {
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                Type type = field.FieldType;
                if (type.IsValueType && !type.IsPrimitive && type.Assembly != s_Engine && type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false) && depth < 7)
                {
                    // A serialized struct's arrays and lists come back empty, as Unity deserializes them.
                    object boxed = field.GetValue(target);
                    InitDefaults(boxed, depth + 1);
                    field.SetValue(target, boxed);
                    continue;
                }
                if (field.GetValue(target) != null || field.DeclaringType.Assembly == s_Engine || field.IsDefined(typeof(SerializeReference), false)
                    || field.IsDefined(typeof(Sirenix.Serialization.OdinSerializeAttribute), false))
                {
                    continue;
                }
                if (type == typeof(string))
                {
                    field.SetValue(target, string.Empty);
                }
                else if (type.IsArray)
                {
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && depth < 7)
                {
                    object value = Construct(type);
                    InitDefaults(value, depth + 1);
                    field.SetValue(target, value);
                }
            }
        }

        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (IsCopied(field))
                    {
                        list.Add(field);
                    }
                }
            }
            return s_Fields[type] = list.ToArray();
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
        }

        private static bool IsCopied(FieldInfo field)
        {
            if (field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                return false;
            }
            if (field.DeclaringType.Assembly == s_Engine)
            {
                return true;
            }
            if (field.IsInitOnly)
            {
                return false;
            }
            if (field.IsDefined(typeof(SerializeReference), false) || field.IsDefined(typeof(Sirenix.Serialization.OdinSerializeAttribute), false) || IsOdinProperty(field))
            {
                return true;
            }
            return (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && (IsSerializable(field.FieldType, true) || IsOdin(field.DeclaringType));
        }

        // Odin serializes an auto-property marked [OdinSerialize] through its backing field.
        private static bool IsOdinProperty(FieldInfo field)
        {
            int end = field.Name.IndexOf(">k__BackingField", StringComparison.Ordinal);
            PropertyInfo property = end > 1 ? field.DeclaringType.GetProperty(field.Name.Substring(1, end - 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) : null;
            return property != null && property.IsDefined(typeof(Sirenix.Serialization.OdinSerializeAttribute), false);
        }

        private static bool IsOdin(Type type)
        {
            return typeof(Sirenix.OdinInspector.SerializedScriptableObject).IsAssignableFrom(type) || typeof(Sirenix.OdinInspector.SerializedMonoBehaviour).IsAssignableFrom(type);
        }

        private static bool IsSerializable(Type type, bool allowCollection)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return allowCollection && type.GetArrayRank() == 1 && IsSerializable(type.GetElementType(), false);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && IsSerializable(type.GetGenericArguments()[0], false);
            }
            if (type.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            if (type.IsAbstract || type.IsInterface)
            {
                // Odin writes the game's polymorphic fields also inside the plain structs of its
                // serialized objects (a config's unlock requirements).
                return type.Assembly != s_Engine;
            }
            return type.IsValueType && type.Assembly == s_Engine || type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null is copied as null; for the fields Unity serializes itself it has no null
                // for strings, arrays, lists or plain serializable classes, so a clone made by
                // Unity gets an empty or default-constructed value there instead.
                case null:
                    return null;
                case Object o:
                    return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                    }
                    return arrayCopy;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || depth > MaxDepth)
            {
                return value;
            }
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                if (definition == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (object item in (IList)value)
                    {
                        list.Add(CopyValue(item, map, depth + 1));
                    }
                    return list;
                }
                if (definition == typeof(Dictionary<,>) || definition == typeof(HashSet<>))
                {
                    return Activator.CreateInstance(type, value);
                }
            }
            if (!IsSerializable(type, false))
            {
                return value;
            }
            (value as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            object copy = type.IsValueType ? value : Construct(type);
            foreach (FieldInfo field in Fields(type))
            {
                field.SetValue(copy, CopyValue(field.GetValue(value), map, depth + 1));
            }
            (copy as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return copy;
        }
    }
}
