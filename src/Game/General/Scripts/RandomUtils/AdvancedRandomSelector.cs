/*
 * Weighted random selector whose entry weights change with the selection history. Each entry keeps
 * its current weight and visit count. Select builds a weight table, returning at once any entry
 * whose SuccessPity count is due, and otherwise picks by weight through SelectHelper. After every
 * pick, each entry's Update runs with the selected key, so every entry counts a visit and the
 * picked one counts as a success. SelectWithForbidden does the same over the entries not listed as
 * forbidden.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Game.General.Scripts.RandomUtils
{
    [Serializable]
    public class AdvancedRandomSelectorEntryConfig< T > : BaseRandomSelectorEntryConfig< T >
    {
        public RandUpdateMode UpdateMode        => m_updateMode;
        public float          DeltaWeight       => m_deltaWeight;
        public float          PityResetWeight   => m_pityResetWeight;
        public int            StartUpdateNumVisits => m_startUpdateNumVisits;
        public int            EndUpdateNumVisits   => m_endUpdateNumVisits;
        public int            ForcePityNumVisits   => m_forcePityNumVisits;

    #region Serialized Data Members

        [SerializeField]
        RandUpdateMode m_updateMode;

        [SerializeField]
        float m_deltaWeight;
        /// <summary>
        /// Weight applied after a pity reset; it defaults to 1 and is independent of the base
        /// Weight that Reset restores.
        /// </summary>
        [SerializeField]
        float m_pityResetWeight = 1;

        [SerializeField]
        int m_startUpdateNumVisits = 1;
        [SerializeField]
        int m_endUpdateNumVisits   = 1000;

        [SerializeField]
        int m_forcePityNumVisits = 10;

    #endregion
    }

    public class AdvancedRandomSelectorEntry< T, ConfigT > : BaseRandomSelectorEntry< T, ConfigT > where ConfigT : AdvancedRandomSelectorEntryConfig< T >
    {
    #region Private Data Members

        /// <summary>
        /// Current weight; it starts at the config Weight via SetConfig and can go negative through
        /// DeltaWeight, which ComputeEntryWeightHelper treats as 0.
        /// </summary>
        float m_weight;
        int   m_numVisits = 0;

    #endregion

        internal override float GetWeight()
        {
            return m_weight;
        }

        internal int GetNumVisits()
        {
            return m_numVisits;
        }

        internal RandUpdateMode GetUpdateMode()
        {
            return m_config.UpdateMode;
        }

        internal float GetDeltaWeight()
        {
            return m_config.DeltaWeight;
        }

        internal float GetPityResetWeight()
        {
            return m_config.PityResetWeight;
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

        internal override void SetConfig( ConfigT config )
        {
            base.SetConfig( config );
            // Reset runs here because BaseRandomSelector creates entries with new() and then calls
            // SetConfig, so this is where an entry first gets its starting weight; without it the
            // weight would stay 0.
            Reset();
        }

    #region Public Functions

        internal void Reset()
        {
            m_weight    = m_config.Weight;
            m_numVisits = 0;
        }

        internal bool CheckNumVisitsPity()
        {
            // True when the visit about to happen reaches ForcePityNumVisits, for example 9 + 1 >=
            // 10.
            return m_numVisits + 1 >= GetForcePityNumVisits();
        }

        /// <summary>
        /// The weight counterpart of the decider's Update: the picked entry counts as a success,
        /// every other entry as a failure. A pity reset restores PityResetWeight and the count;
        /// otherwise a visit inside the window adds DeltaWeight.
        /// </summary>
        internal void Update( T selectedKey )
        {
            bool success = EqualityComparer< T >.Default.Equals( GetKey(), selectedKey );
            m_numVisits += 1;
            // Only SuccessPity and FailurePity can reset; ConstantDelta and any other mode only
            // apply the window delta. Example with FailurePity, starting weight 1, delta 0.5 and
            // window [1, 1000): an entry picked twice goes from 1 to 1.5 to 2, and the first round
            // it is not picked restores PityResetWeight.
            bool reset = GetUpdateMode() == RandUpdateMode.SuccessPity ? success
                       : GetUpdateMode() == RandUpdateMode.FailurePity && !success;
            if ( reset )
            {
                m_weight    = GetPityResetWeight();
                m_numVisits = 0;
            }
            else if ( m_numVisits >= GetStartUpdateNumVisits() && m_numVisits < GetEndUpdateNumVisits() )
            {
                m_weight += GetDeltaWeight();
            }
        }
    #endregion
    }

    public class AdvancedRandomSelector< T, EntryConfigT, EntryT > : BaseRandomSelector< T, EntryConfigT, EntryT > where EntryConfigT : AdvancedRandomSelectorEntryConfig< T > where EntryT : AdvancedRandomSelectorEntry< T, EntryConfigT >, new()
    {
    #region Public Functions

        public AdvancedRandomSelector( EntryConfigT[] entryConfigs, T defaultSelection ) : base( entryConfigs, defaultSelection )
        {
        }

        public void Reset()
        {
            for ( int i = 0; i < m_entries.Count; i++ )
            {
                m_entries[ i ].Reset();
            }
        }

        public override T Select()
        {
            T selected;
            var weightTable = new Tuple< T, float >[ m_entries.Count ];
            for ( int i = 0; i < m_entries.Count; i++ )
            {
                // The first entry in list order whose SuccessPity count is due wins outright,
                // skipping the draw for the rest; a FailurePity entry in that state only
                // contributes weight 0.
                float weight = ComputeEntryWeightHelper( m_entries[ i ], out bool isForced );
                if ( isForced )
                {
                    selected = m_entries[ i ].GetKey();
                    UpdateEntries( selected );
                    return selected;
                }

                weightTable[ i ] = new Tuple< T, float >( m_entries[ i ].GetKey(), weight );
            }

            // If no weight is positive, SelectHelper returns the default selection, and
            // UpdateEntries still runs with that key, so an entry whose key equals it counts as
            // picked.
            selected = SelectHelper( weightTable );
            UpdateEntries( selected );
            return selected;
        }

        public override T SelectWithForbidden( List< int > forbiddenIndices )
        {
            // When there are at least as many forbidden indices as entries, the default selection
            // is returned and no entry is updated.
            if ( forbiddenIndices.Count >= m_entries.Count )
                return m_defaultSelection;

            bool[] forbiddenMap = new bool[ m_entries.Count ];
            for ( int i = 0; i < m_entries.Count; i++ )
            {
                forbiddenMap[ i ] = false;
            }

            // forbiddenIndices must hold distinct, in-range indices: each marks one entry, and the
            // table below is sized as entries minus their count.
            for ( int i = 0; i < forbiddenIndices.Count; i++ )
            {
                forbiddenMap[ forbiddenIndices[ i ] ] = true;
            }

            T selected;

            var weightTable = new Tuple< T, float >[ m_entries.Count - forbiddenIndices.Count ];
            int j           = 0;
            for ( int i = 0; i < m_entries.Count; i++ )
            {
                if ( forbiddenMap[ i ] )
                    continue;

                float weight = ComputeEntryWeightHelper(m_entries[i], out bool isForced);
                if (isForced)
                {
                    selected = m_entries[i].GetKey();
                    UpdateEntries(selected);
                    return selected;
                }

                weightTable[j++] = new Tuple<T, float>(m_entries[i].GetKey(), weight);
            }

            selected = SelectHelper( weightTable );
            // Forbidden entries are left out of the draw but are still updated, so they count a
            // visit as not picked unless they share the selected key.
            UpdateEntries( selected );
            return selected;
        }

        /// <summary>
        /// Returns 1 and sets isForced for a SuccessPity entry whose pity count is due, 0 for a
        /// FailurePity entry in that state, and otherwise the current weight clamped to at least 0.
        /// </summary>
        private float ComputeEntryWeightHelper(EntryT entry, out bool isForced)
        {
            isForced = false;
            if ( entry.CheckNumVisitsPity() ) {
                switch ( entry.GetUpdateMode() ) {
                    case RandUpdateMode.SuccessPity:
                        isForced = true;
                        return 1f;
                    case RandUpdateMode.FailurePity:
                        return 0f;
                    default:
                        break;
                }
            }
            float weight = entry.GetWeight();
            if ( weight < 0 ) {
                return 0f;
            }
            return weight;
        }

        /// <summary>
        /// Every entry is updated, not only the picked one, because each tracks its own visit count
        /// and success is judged by comparing keys.
        /// </summary>
        private void UpdateEntries( T selectedKey )
        {
            for ( int i = 0; i < m_entries.Count; i++ )
            {
                m_entries[ i ].Update( selectedKey );
            }
        }
        #endregion
    }

    /// <summary>
    /// Shorthand that binds the default entry config and entry types.
    /// </summary>
    public class AdvancedRandomSelector< T > : AdvancedRandomSelector< T, AdvancedRandomSelectorEntryConfig< T >, AdvancedRandomSelectorEntry< T, AdvancedRandomSelectorEntryConfig< T > > >
    {
        public AdvancedRandomSelector( AdvancedRandomSelectorEntryConfig< T >[] entryConfigs, T defaultSelection ) : base( entryConfigs, defaultSelection )
        {
        }
    }
}
