/*
 * Plain random decider: Decide passes with the probability from its config, which defaults to 1,
 * through RandomDeciderUtils.PassWithChance.
 */
using System;

namespace Game.General.Scripts.RandomUtils
{
    [Serializable]
    public class BaseRandomDeciderConfig
    {
        public float Probability => m_probablity;

    #region Serialized Data Members

        [UnityEngine.SerializeField]
        float m_probablity = 1;

    #endregion
    }

    public class BaseRandomDecider< ConfigT > where ConfigT : BaseRandomDeciderConfig
    {
    #region Protected Data Members

        protected ConfigT m_config;

    #endregion

        /// <summary>
        /// Virtual so a subclass can return a probability other than the config value;
        /// AdvancedRandomDecider returns its current one.
        /// </summary>
        protected virtual float GetProbability()
        {
            return m_config.Probability;
        }

    #region Public Functions

        public BaseRandomDecider( ConfigT config )
        {
            m_config = config;
        }

        public virtual bool Decide()
        {
            return RandomDeciderUtils.PassWithChance( GetProbability() );
        }

    #endregion
    }

    /// <summary>
    /// Non-generic shorthand for the plain config type.
    /// </summary>
    public class BaseRandomDecider : BaseRandomDecider< BaseRandomDeciderConfig >
    {
        public BaseRandomDecider( BaseRandomDeciderConfig config ) : base( config )
        {
        }
    }
}
