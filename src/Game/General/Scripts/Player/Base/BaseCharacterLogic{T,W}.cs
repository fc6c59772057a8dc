/*
 * Typed base that pairs an input component of type T with a config of type W. Awake caches the T
 * component, and Start runs the subclass Setup before copying the config's ignored status effects
 * onto Damageable. Config and its combat stats must therefore be set before Start.
 */
namespace Game.General.Scripts.Player.Base
{
    using Game.Character.Scripts.Base;
    using UnityEngine;

    [RequireComponent(typeof(BaseInputLogic))]
    [DisallowMultipleComponent]
    public abstract class BaseCharacterLogic<T, W> : BaseCharacterLogic
        where T : BaseInputLogic
        where W : BaseCharacterConfig
    {
        [SerializeField] private W m_config;

        public W Config
        {
            get => m_config;
            set => m_config = value;
        }

        public T InputLogic { get; private set; }
        /// <summary>
        /// It is strongly recommended to use Config instead of this variable
        /// </summary>
        public override BaseCharacterConfig CharacterConfig => m_config;

        protected abstract void Setup();

        #region Setup

        protected override void Awake()
        {
            base.Awake();
            // This is null when the attached input component is not a T, even though the required
            // base type is present.
            InputLogic = GetComponent<T>();
        }

        protected override void Start()
        {
            base.Start();

            Setup();
            Damageable.IgnoredStatusEffects = Config.CombatStatsConfig.IgnoredStatusEffects;
        }

        #endregion

        public void PostEvent(string eventName)
        {
            AkSoundEngine.PostEvent(eventName, gameObject);
        }
    }
}
