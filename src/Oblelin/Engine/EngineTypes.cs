/*
 * Shared engine types: audio volume options, serializable general settings, an async init and
 * deinit contract that lists dependency types, a telemetry data contract, an ECS id component and
 * update phases.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Entities;
using Unity.Properties;

namespace Oblelin.Engine
{
    public enum AudioSettingsOption
    {
        MasterVolume,
        AmbientVolume,
        MusicVolume,
        SoundEffectsVolume,
        VoiceOverVolume
    }

    [Serializable]
    [GeneratePropertyBag]
    public struct OblelinGeneralSettings
    {
        public string LanguageCode;
    }

    public interface IInitializable
    {
        IEnumerable<Type> Dependencies { get; }
        Task Init();
        Task Deinit();
    }

    public interface ITelemetryData
    {
        void Enable();
        void Disable();
        object Serialize();
        void Deserialize(object data);
        void Clear();
    }

    /// <summary>
    /// As system-state data, this component stays on a destroyed entity until it is removed, so
    /// cleanup code can still read its UniqueId.
    /// </summary>
    public struct UniqueIdComponent : ISystemStateComponentData, IComponentData
    {
        public UniqueId Value;
    }

    public enum UpdateType
    {
        Update,
        LateUpdate,
        FixedUpdate
    }
}
