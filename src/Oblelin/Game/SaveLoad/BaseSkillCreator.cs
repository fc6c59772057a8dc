/*
 * Registers a creator with SavefileJsonSerialization that saves a skill as nothing but its config
 * id, and rebuilds it by looking that id up in ObjectDatabase and passing the config to the
 * skill's constructor. Three active skill types have typed Load methods. The BaseSkill path builds
 * whatever runtime type it is given through reflection, which needs that type to have a
 * constructor taking the config. Every Save path goes through one generic method that writes under
 * "config_id".
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.SaveLoad;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    public class BaseSkillCreator : ICreator<BaseSkill>, ICreator<EnergyShieldActiveSkill>, ICreator<SelfHealingActiveSkill>, ICreator<StickyGrenadeActiveSkill>
    {
        /// <summary>
        /// Unity calls this once at runtime start-up, so the creator is added without needing a
        /// scene object.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void Register()
        {
            SavefileJsonSerialization.Creators.Add(new BaseSkillCreator());
        }

        /// <summary>
        /// Reads the id stored under CONFIG_ID_KEY and resolves it against the ObjectDatabase
        /// singleton as the requested config type.
        /// </summary>
        private static TConfig ReadConfig<TConfig>(IDataReader reader) where TConfig: BaseSkillConfig
        {
            ConfigId configId = default;
            reader.Read(ref configId, CONFIG_ID_KEY);

            return SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<TConfig>(configId);
        }

        private static void Save<TObject>(IDataWriter writer, TObject value) where TObject : BaseSkill
        {
            // Only the config id is written, so no other runtime state of the skill is saved by
            // this creator.
            writer.Write(value.BaseConfig.Id, CONFIG_ID_KEY);
        }


        private const string CONFIG_ID_KEY = "config_id";

        BaseSkill ICreator<BaseSkill>.Load(IDataReader reader, Type type)
        {
            BaseSkillConfig config = ReadConfig<BaseSkillConfig>(reader);
            // Reflection picks a constructor of the given type that accepts the config. If none
            // matches, Activator throws a MissingMethodException.
            return (BaseSkill)Activator.CreateInstance(type, config);
        }

        EnergyShieldActiveSkill ICreator<EnergyShieldActiveSkill>.Load(IDataReader reader, Type type)
        {
            return new EnergyShieldActiveSkill(ReadConfig<EnergyShieldActiveSkillConfig>(reader));
        }

        SelfHealingActiveSkill ICreator<SelfHealingActiveSkill>.Load(IDataReader reader, Type type)
        {
            return new SelfHealingActiveSkill(ReadConfig<SelfHealingActiveSkillConfig>(reader));
        }

        StickyGrenadeActiveSkill ICreator<StickyGrenadeActiveSkill>.Load(IDataReader reader, Type type)
        {
            return new StickyGrenadeActiveSkill(ReadConfig<StickyGrenadeActiveSkillConfig>(reader));
        }

        void ICreator<BaseSkill>.Save(IDataWriter writer, BaseSkill value)
        {
            Save(writer, value);
        }

        void ICreator<EnergyShieldActiveSkill>.Save(IDataWriter writer, EnergyShieldActiveSkill value)
        {
            Save(writer, value);
        }

        void ICreator<SelfHealingActiveSkill>.Save(IDataWriter writer, SelfHealingActiveSkill value)
        {
            Save(writer, value);
        }

        void ICreator<StickyGrenadeActiveSkill>.Save(IDataWriter writer, StickyGrenadeActiveSkill value)
        {
            Save(writer, value);
        }
    }
}
