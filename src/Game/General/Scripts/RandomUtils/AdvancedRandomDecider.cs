/*
 * Random yes/no decider whose success probability moves with its history. The config adds an
 * update mode, a per-visit probability delta, a pity reset probability, a visit window
 * [StartUpdateNumVisits, EndUpdateNumVisits) in which the delta applies, and a visit count that
 * forces an outcome. Decide forces the result when the next visit reaches ForcePityNumVisits, or
 * else rolls with the current probability. Update then counts the visit and adjusts or resets the
 * probability. Reset restores the config's base Probability.
 */
using System;

namespace Game.General.Scripts.RandomUtils
{
    [Serializable]
    public class AdvancedRandomDeciderConfig : BaseRandomDeciderConfig
    {
        public RandUpdateMode UpdateMode        => m_updateMode;
        public float          DeltaProbability  => m_deltaProbability;
        public float          PityResetProbability => m_pityResetProbability;
        public int            StartUpdateNumVisits => m_startUpdateNumVisits;
        public int            EndUpdateNumVisits   => m_endUpdateNumVisits;
        public int            ForcePityNumVisits   => m_forcePityNumVisits;

    #region Serialized Data Members

        [UnityEngine.SerializeField]
        RandUpdateMode m_updateMode;

        [UnityEngine.SerializeField]
        float m_deltaProbability;
        /// <summary>
        /// Probability applied after a pity reset, separate from the base Probability that Reset
        /// restores; it defaults to 1.
        /// </summary>
        [UnityEngine.SerializeField]
        float m_pityResetProbability = 1;

        [UnityEngine.SerializeField]
        int m_startUpdateNumVisits = 1;
        [UnityEngine.SerializeField]
        int m_endUpdateNumVisits   = 1000;

        [UnityEngine.SerializeField]
        int m_forcePityNumVisits = 10;
    #endregion
    }

    public class AdvancedRandomDecider< ConfigT > : BaseRandomDecider< ConfigT > where ConfigT : AdvancedRandomDeciderConfig
    {
    #region Private Data Members

        /// <summary>
        /// Current probability, starting at the config's Probability and moved by Update; it is not
        /// clamped, and since PassWithChance compares against a value no greater than 1, anything
        /// at or above 1 always passes.
        /// </summary>
        float m_probability;
        /// <summary>
        /// Visits since the last reset; Update increments it before applying the mode, and a pity
        /// reset sets it back to 0.
        /// </summary>
        int   m_numVisits;

    #endregion

        protected override float GetProbability()
        {
            return m_probability;
        }

        internal int GetNumVisits()
        {
            return m_numVisits;
        }

        internal RandUpdateMode GetUpdateMode()
        {
            return m_config.UpdateMode;
        }

        internal float GetDeltaProbability()
        {
            return m_config.DeltaProbability;
        }

        internal float GetPityResetProbability()
        {
            return m_config.PityResetProbability;
        }

        internal int GetStartUpdateNumVisits()
        {
            return m_config.StartUpdateNumVisits;
        }

        internal int GetEndUpdateNumVisits()
        {
            return m_config.EndUpdateNumVisits;
        }

        internal int GetForcePityNumVisits()
        {
            return m_config.ForcePityNumVisits;
        }

    #region Public Functions

        public AdvancedRandomDecider( ConfigT config ) : base( config )
        {
            Reset();
        }

        public void Reset()
        {
            m_probability = m_config.Probability;
            m_numVisits   = 0;
        }

        /// <summary>
        /// Example with SuccessPity, base 0.1, delta 0.05 and window [1, 1000): a failure takes
        /// visits to 1, inside the window, so the probability becomes 0.15; a success then sets it
        /// to PityResetProbability and visits to 0. Modes not handled in the switch only count the
        /// visit.
        /// </summary>
        internal void Update( bool success )
        {
            m_numVisits += 1;
            switch ( GetUpdateMode() )
            {
                case RandUpdateMode.SuccessPity:
                {
                    if ( success )
                    {
                        m_probability = GetPityResetProbability();
                        m_numVisits   = 0;
                        return;
                    } else if ( m_numVisits >= GetStartUpdateNumVisits() && m_numVisits < GetEndUpdateNumVisits() )
                    {
                        m_probability += GetDeltaProbability();
                        return;
                    }

                    break;
                }
                case RandUpdateMode.FailurePity:
                {
                    if ( !success )
                    {
                        m_probability = GetPityResetProbability();
                        m_numVisits   = 0;
                        return;
                    } else if ( m_numVisits >= GetStartUpdateNumVisits() && m_numVisits < GetEndUpdateNumVisits() )
                    {
                        m_probability += GetDeltaProbability();
                        return;
                    }

                    break;
                }
                case RandUpdateMode.ConstantDelta:
                {
                    if ( m_numVisits >= GetStartUpdateNumVisits() && m_numVisits < GetEndUpdateNumVisits() )
                    {
                        m_probability += GetDeltaProbability();
                        return;
                    }

                    break;
                }
            }
        }

        public override bool Decide()
        {
            // With ForcePityNumVisits 10, nine visits without a reset leave m_numVisits at 9, so 9
            // + 1 >= 10 forces the outcome: true for SuccessPity, false for FailurePity, while
            // ConstantDelta falls through to a normal roll. The forced result still goes through
            // Update, so SuccessPity resets its counter.
            if ( CheckNumVisitsPity() )
            {
                switch ( GetUpdateMode() )
                {
                    case RandUpdateMode.SuccessPity:
                        Update( success: true );
                        return true;
                    case RandUpdateMode.FailurePity:
                        Update( success: false );
                        return false;
                    default:
                        break;
                }
            }
            bool retVal = RandomDeciderUtils.PassWithChance( GetProbability() );
            Update( retVal );
            return retVal;
        }

        internal bool CheckNumVisitsPity()
        {
            return m_numVisits + 1 >= GetForcePityNumVisits();
        }
    #endregion
    }

    /// <summary>
    /// Non-generic shorthand for deciders that use the plain AdvancedRandomDeciderConfig.
    /// </summary>
    public class AdvancedRandomDecider : AdvancedRandomDecider< AdvancedRandomDeciderConfig >
    {
        public AdvancedRandomDecider( AdvancedRandomDeciderConfig config ) : base( config )
        {
        }
    }
}
