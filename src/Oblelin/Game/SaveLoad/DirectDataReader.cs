/*
 * Reads values back from a parsed JSON tree by name, choosing for each target type T between a
 * registered save override, the dictionary adapter, ISavable handling, primitive or string
 * conversion, and Unity's JSON serializer as the fallback. Each nested object is read by a new
 * reader built from the child view and this reader, sharing its serialization parameters, creators
 * and overrides. Savable and dictionary values sit in a wrapper object: its "$meta" header says
 * whether a value was saved and of which type, an optional "$creator" part lets a registered
 * creator build the instance, and "$object" holds the data itself. DataStorage uses GetChild and
 * ReadDataStorage to load its own tree.
 */
using System;
using Unity.Serialization.Json;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    public struct DirectDataReader : IDataReader
    {
        /// <summary>
        /// SerializedType is set only around the fallback JSON call, and both constructors clear it
        /// so a new reader starts without it.
        /// </summary>
        private JsonSerializationParameters m_params;
        private SerializedValueView m_view;
        
        private CreatorCollection m_creators;
        private OverrideCollection m_overrides;

        public DirectDataReader(SerializedValueView valueView, JsonSerializationParameters parameters, CreatorCollection creators, OverrideCollection overrides)
        {
            m_view = valueView;
            m_params = parameters;
            m_params.SerializedType = null;
            m_creators = creators;
            m_overrides = overrides;
        }
        
        public DirectDataReader(SerializedValueView valueView, DirectDataReader other)
        {
            m_view = valueView;
            m_params = other.m_params;
            m_params.SerializedType = null;
            m_creators = other.m_creators;
            m_overrides = other.m_overrides;
        }

        public void Read<T>(ref T output, string name)
        {
            // The property view is fetched once and passed to whichever branch matches T; the
            // branches are checked in the same order as in DataStorage.Write.
            var propertyView = m_view[name];

            if (m_overrides.TryGet(out ISaveOverride<T> saveOverride))
            {
                // Overrides expect their data as a JSON object and read it through a reader scoped
                // to that object.
                if (propertyView.Type != TokenType.Object)
                {
                    throw new InvalidOperationException($"Failed to read '{name}'. Invalid token type");
                }
                saveOverride.Read(new DirectDataReader(propertyView, this), ref output);
                return;
            }

            if (TypeInfo<T>.IsKeySavable || TypeInfo<T>.IsValueSavable)
            {
                var dictionaryView = propertyView.AsObjectView();
                // The header may create or clear output before the adapter fills it.
                TryDeserializeHeader(dictionaryView, ref output);

                IExternalSerializer serializer = TypeInfo<T>.DictionaryAdapter.Value;
                
                // Without "$object" the dictionary stays as the header left it.
                if (dictionaryView.TryGetMember("$object", out SerializedMemberView objectMember))
                {
                    DirectDataReader elementHandler = new DirectDataReader(objectMember.Value(), this);
                    serializer.Value = output;
                    serializer.Deserialize(elementHandler, name);
                    // The adapter may replace the instance, so its Value is copied back.
                    output = (T)serializer.Value;
                }
                return;
            }
            
            if (TypeInfo<T>.IsSavable)
            {
                ReadSavableImpl(propertyView, ref output);
                return;
            }

            if (TypeInfo<T>.IsPrimitive)
            {
                ReadPrimitive(propertyView, ref output);
                return;
            }
            
            if (TypeInfo<T>.IsString)
            {
                Unity.Properties.TypeConversion.TryConvert(propertyView.AsStringView().ToString(), out output);
                return;
            }
            
            // The fallback passes the target type to Unity's JSON deserializer through the shared
            // parameters.
            m_params.SerializedType = typeof(T);
            try
            {
                output = JsonSerializationHelper.FromJson<T>(propertyView, m_params);
            }
            catch (Exception e)
            {
                // The exception is wrapped with the type and property name so the failing field
                // can be found.
                throw new InvalidOperationException($"Failed to read '{typeof(T).Name} {name}'", e);
            }
            m_params.SerializedType = null;
        }
        
        public SerializedValueView GetChild(string name)
        {
            return m_view[name];
        }

        private void ReadSavableImpl<T>(SerializedValueView propertyView, ref T output)
        {
            // A savable value must have "$object"; unlike the dictionary case, its absence throws.
            var savableObjectView = propertyView.AsObjectView();
            
            TryDeserializeHeader(savableObjectView, ref output);
                
            if (savableObjectView.TryGetMember("$object", out SerializedMemberView objectMember))
            {
                Parse(objectMember.Value(), ref output);
            }
            else
            {
                throw new InvalidOperationException($"Failed to read '{typeof(T).Name}'");
            }
        }
        
        /// <summary>
        /// Prepares output from the "$meta" header: if a value was saved but the target is empty,
        /// an instance is created; if nothing was saved but the target has a value, it is cleared;
        /// otherwise the existing instance is kept and filled later. Returns whether a header was
        /// found.
        /// </summary>
        private bool TryDeserializeHeader<T>(SerializedObjectView serializedObjectView, ref T output)
        {
            if (serializedObjectView.TryGetMember("$meta", out SerializedMemberView metaMember))
            {
                ParseMeta(metaMember.Value(), out var type, out var hasValue);

                // For example, a null field loaded from data that saved a derived instance gets
                // that derived type, provided it is assignable to T.
                bool currentHasValue = TypeInfo<T>.HasValue(output);
                if (!currentHasValue && hasValue)
                {
                    if (type != null && !typeof(T).IsAssignableFrom(type))
                    {
                        throw new InvalidOperationException($"Failed to read '{typeof(T).Name}'. Type '{type.FullName}' is not assignable to it");
                    }
                    if (serializedObjectView.TryGetMember("$creator", out SerializedMemberView creatorMember))
                    {
                        // When the data has creator information but no creator is registered,
                        // output stays empty and only a warning is logged.
                        if (m_creators.TryGet(out ICreator<T> creator))
                        {
                            DirectDataReader elementReader = new DirectDataReader(creatorMember.Value(), this);
                            output = creator.Load(elementReader, type);
                        }
                        else
                        {
                            Debug.LogWarning($"there is creator information in file, but creator for '{typeof(T).Name}' was not found");
                        }
                        return true;
                    }

                    if (!TypeInfo<T>.IsValueType)
                    {
                        // Reference types are built with Activator, so the saved type needs a
                        // public parameterless constructor.
                        output = (T)Activator.CreateInstance(type);
                    }
                    else
                    {
                        output = default;
                    }

                    return true;
                }

                if (currentHasValue && !hasValue)
                {
                    output = default;
                }

                return true;
            }

            return false;
        }
        
        private void ParseMeta(SerializedValueView valueView, out Type type, out bool hasValue)
        {
            var objectView = valueView.AsObjectView();

            // When no value was saved, the type stays null and no type name is looked up.
            hasValue = objectView["$hasValue"].AsBoolean();
            if (hasValue)
            {
                // The writer puts the type name under a second "$hasValue" key, after the flag.
                string typeAQN = null;
                // The last member named "$hasValue" wins, so the type name must come after the
                // flag.
                foreach (var member in objectView)
                {
                    if (member.Name().Equals("$hasValue"))
                        typeAQN = member.Value().AsStringView().ToString();
                }
                type = Type.GetType(typeAQN);
            }
            else
            {
                type = null;
            }
        }

        /// <summary>
        /// Converts a JSON primitive to T through the widest matching CLR type: 64-bit signed or
        /// unsigned for integers, double for decimals, infinity and NaN, and bool for booleans;
        /// JSON null gives default and any other primitive throws.
        /// </summary>
        private void ReadPrimitive<T>(SerializedValueView view, ref T value)
        {
            var primitiveView = view.AsPrimitiveView();

            if (primitiveView.IsIntegral())
            {
                if (primitiveView.IsSigned())
                {
                    Unity.Properties.TypeConversion.TryConvert(primitiveView.AsInt64(), out value);
                }
                else
                {
                    Unity.Properties.TypeConversion.TryConvert(primitiveView.AsUInt64(), out value);
                }
                return;
            }

            if (primitiveView.IsDecimal() || primitiveView.IsInfinity() || primitiveView.IsNaN())
            {
                Unity.Properties.TypeConversion.TryConvert(primitiveView.AsDouble(), out value);
                return;
            }

            if (primitiveView.IsBoolean())
            {
                Unity.Properties.TypeConversion.TryConvert(primitiveView.AsBoolean(), out value);
                return;
            }

            if (primitiveView.IsNull())
            {
                value = default;
                return;
            }
            
            throw new NotSupportedException($"Failed to read primitive");
        }

        /// <summary>
        /// An object token is read into the existing storage, a JSON null clears the reference so
        /// the parent records a null child, and any other token leaves value unchanged.
        /// </summary>
        internal void ReadDataStorage(ref DataStorage value, string name)
        {
            SerializedValueView element = m_view[name];
            if (element.Type == TokenType.Object)
            {
                var elementHandler = new DirectDataReader(element, this);
                value.Deserialize(elementHandler);
                return;
            }
            if (element.Type == TokenType.Primitive)
            {
                if (element.AsPrimitiveView().IsNull())
                {
                    value = null;
                }
            }
        }
        
        /// <summary>
        /// Object and array tokens are handled only when output already implements ISavable, which
        /// TryDeserializeHeader may have just created.
        /// </summary>
        private void Parse<T>(SerializedValueView valueView, ref T output)
        {
            switch (valueView.Type)
            {
                case TokenType.Object:
                case TokenType.Array:
                    if (output is ISavable savable)
                    {
                        DirectDataReader valueReader = new DirectDataReader(valueView, this);
                        savable.Deserialize(valueReader);
                        return;
                    }
                    throw new Exception("handle this case");
                case TokenType.String:
                    // Strings are converted to T with Unity's TypeConversion, as in Read.
                    Unity.Properties.TypeConversion.TryConvert(valueView.AsStringView().ToString(), out output);
                    return;
                case TokenType.Primitive:
                    this.ReadPrimitive(valueView, ref output);
                    return;
                default:
                    throw new NotSupportedException($"Failed to parse json. Not supported toke type '{valueView.Type}'");
            }
        }
    }
}
