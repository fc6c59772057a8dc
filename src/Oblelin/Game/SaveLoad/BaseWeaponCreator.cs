/*
 * Saves and restores weapons by their config alone. Saving writes the weapon's config id under one
 * key, and loading reads that id back, looks the config up in the object database and builds a new
 * weapon around it. One instance, added to the savefile JSON creator list when the runtime loads,
 * serves six weapon types through explicit interface implementations. Every Save variant forwards
 * to one shared helper, and nothing else a weapon holds at runtime passes through this creator.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Combat;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    public class BaseWeaponCreator : 
        ICreator<BaseWeapon>, 
        ICreator<PistolWeapon>, 
        ICreator<ChargerWeapon>, 
        ICreator<ScorpioWeapon>,
        ICreator<SwarmerWeapon>,
        ICreator<WebberWeapon>
    {
        /// <summary>
        /// Key under which Save writes and ReadConfig reads the config id; both sides must use the
        /// same key for a round trip to work.
        /// </summary>
        private const string CONFIG_ID_KEY = "config_id";

        [RuntimeInitializeOnLoadMethod]
        private static void Register()
        {
            SavefileJsonSerialization.Creators.Add(new BaseWeaponCreator());
        }

        /// <summary>
        /// Reads the id and resolves it to a config of the requested config type in the singleton
        /// object database, so the saved id must still exist there at load time.
        /// </summary>
        private static TConfig ReadConfig<TConfig>(IDataReader reader) where TConfig : BaseWeaponConfig
        {
            ConfigId configId = default;
            reader.Read(ref configId, CONFIG_ID_KEY);
            ObjectDatabase database = SingletonScriptableObject<ObjectDatabase>.Instance;
            return database.GetObject<TConfig>(configId);
        }

        private static void Save<TObject>(IDataWriter writer, TObject value) where TObject : BaseWeapon
        {
            writer.Write(value.BaseConfig.Id, CONFIG_ID_KEY);
        }

        BaseWeapon ICreator<BaseWeapon>.Load(IDataReader reader, System.Type type)
        {
            BaseWeaponConfig config = ReadConfig<BaseWeaponConfig>(reader);
            // Builds the requested runtime type instead of a fixed class, so that type must have a
            // public constructor taking a single config argument, or Activator throws.
            return (BaseWeapon)System.Activator.CreateInstance(type, config);
        }
        
        PistolWeapon ICreator<PistolWeapon>.Load(IDataReader reader, System.Type type)
        {
            PistolWeaponConfig config = ReadConfig<PistolWeaponConfig>(reader);
            // Each typed Load ignores the type argument and calls the concrete constructor with
            // its matching config type.
            return new PistolWeapon(config);
        }

        ChargerWeapon ICreator<ChargerWeapon>.Load(IDataReader reader, System.Type type)
        {
            ChargerWeaponConfig config = ReadConfig<ChargerWeaponConfig>(reader);
            return new ChargerWeapon(config);
        }

        ScorpioWeapon ICreator<ScorpioWeapon>.Load(IDataReader reader, System.Type type)
        {
            ScorpioWeaponConfig config = ReadConfig<ScorpioWeaponConfig>(reader);
            return new ScorpioWeapon(config);
        }

        SwarmerWeapon ICreator<SwarmerWeapon>.Load(IDataReader reader, System.Type type)
        {
            SwarmerWeaponConfig config = ReadConfig<SwarmerWeaponConfig>(reader);
            return new SwarmerWeapon(config);
        }

        WebberWeapon ICreator<WebberWeapon>.Load(IDataReader reader, System.Type type)
        {
            WebberWeaponConfig config = ReadConfig<WebberWeaponConfig>(reader);
            return new WebberWeapon(config);
        }

        void ICreator<BaseWeapon>.Save(IDataWriter writer, BaseWeapon value)
        {
            Save(writer, value);
        }
        
        void ICreator<PistolWeapon>.Save(IDataWriter writer, PistolWeapon value)
        {
            Save(writer, value);
        }

        void ICreator<ChargerWeapon>.Save(IDataWriter writer, ChargerWeapon value)
        {
            Save(writer, value);
        }
        
        void ICreator<ScorpioWeapon>.Save(IDataWriter writer, ScorpioWeapon value)
        {
            Save(writer, value);
        }
        
        void ICreator<SwarmerWeapon>.Save(IDataWriter writer, SwarmerWeapon value)
        {
            Save(writer, value);
        }
        
        void ICreator<WebberWeapon>.Save(IDataWriter writer, WebberWeapon value)
        {
            Save(writer, value);
        }
    }
}
