/*
 * Base weighted selector over a fixed list of keyed entries. The constructor turns each config
 * into an entry, in array order, by new() followed by SetConfig. Select and SelectWithForbidden
 * build a table of key and weight pairs and hand it to RandomUtils.SelectFromWeight, which returns
 * the default selection when no weight is positive. Weights here are the config weights,
 * unchanged; subclasses override GetWeight and the selection methods to vary them.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace Game.General.Scripts.RandomUtils
{
    [Serializable]
    public class BaseRandomSelectorEntryConfig< T >
    {
        public T     Key    => m_key;
        public float Weight => m_weight;

    #region Serialized Data Members

        [UnityEngine.SerializeField]
        T m_key;

        /// <summary>
        /// The weight defaults to 1, so entries left unedited are equally likely.
        /// </summary>
        [UnityEngine.SerializeField]
        float m_weight = 1;

    #endregion
    }

    public class BaseRandomSelectorEntry< T, ConfigT > where ConfigT : BaseRandomSelectorEntryConfig< T >
    {
    #region Protected Data Members

        protected ConfigT m_config;

    #endregion

        internal T GetKey()
        {
            return m_config.Key;
        }

        /// <summary>
        /// Virtual so derived entries can report a weight that differs from the config value.
        /// </summary>
        internal virtual float GetWeight()
        {
            return m_config.Weight;
        }

        /// <summary>
        /// Virtual so derived entries can set up their own state when the config is assigned.
        /// </summary>
        internal virtual void SetConfig( ConfigT config )
        {
            m_config = config;
        }
    }

    public class BaseRandomSelector< T, EntryConfigT, EntryT > where EntryConfigT : BaseRandomSelectorEntryConfig< T > where EntryT : BaseRandomSelectorEntry< T, EntryConfigT >, new()
    {
    #region Public Functions

        public BaseRandomSelector( EntryConfigT[] entryConfigs, T defaultSelection )
        {
            for ( int i = 0; i < entryConfigs.Length; i++ )
            {
                EntryT entry = new();
                entry.SetConfig( entryConfigs[ i ] );
                m_entries.Add( entry );
            }

            m_defaultSelection = defaultSelection;
        }

    #region Data Members

        protected T              m_defaultSelection;
        /// <summary>
        /// Exposes the live entry list, not a copy, so changes to it affect later selections.
        /// </summary>
        public List< EntryT > Entries => m_entries;
        protected        List< EntryT > m_entries = new();

    #endregion

        /// <summary>
        /// An empty entry list gives an empty table, so the default selection is returned.
        /// </summary>
        public virtual T Select()
        {
            Tuple< T, float >[] weightTable = new Tuple< T, float >[ m_entries.Count ];
            for ( int i = 0; i < m_entries.Count; i++ )
            {
                weightTable[ i ] = new Tuple< T, float >( m_entries[ i ].GetKey(), m_entries[ i ].GetWeight() );
            }

            return SelectHelper( weightTable );
        }

        public virtual T SelectWithForbidden( List< int > forbiddenIndices )
        {
            // Returns the default when the forbidden count matches or exceeds the entry count;
            // otherwise the indices must be distinct and in range, since the table is sized as
            // entries minus their count.
            if ( forbiddenIndices.Count >= m_entries.Count )
                return m_defaultSelection;

            bool[] forbiddenMap = new bool[ m_entries.Count ];
            for ( int i = 0; i < m_entries.Count; i++ )
            {
                forbiddenMap[ i ] = false;
            }

            for ( int i = 0; i < forbiddenIndices.Count; i++ )
            {
                forbiddenMap[ forbiddenIndices[ i ] ] = true;
            }

            Tuple< T, float >[] weightTable = new Tuple< T, float >[ m_entries.Count - forbiddenIndices.Count ];
            int                 j           = 0;
            for ( int i = 0; i < m_entries.Count; i++ )
            {
                if ( forbiddenMap[ i ] )
                    continue;
                weightTable[ j++ ] = new Tuple< T, float >( m_entries[ i ].GetKey(), m_entries[ i ].GetWeight() );
            }

            return SelectHelper( weightTable );
        }

        /// <summary>
        /// Used by both selectors so they pick with the same cumulative-weight draw and the same
        /// default.
        /// </summary>
        protected T SelectHelper( Tuple< T, float >[] weightTable )
        {
            return RandomUtils< T >.SelectFromWeight( weightTable, m_defaultSelection );
        }
    #endregion
    }

    public class BaseRandomSelector< T > : BaseRandomSelector< T, BaseRandomSelectorEntryConfig< T >, BaseRandomSelectorEntry< T, BaseRandomSelectorEntryConfig< T > > >
    {
        public BaseRandomSelector( BaseRandomSelectorEntryConfig< T >[] entryConfigs, T defaultSelection ) : base( entryConfigs, defaultSelection )
        {
        }
    }
}
