/*
 * Shows a selection list as a ring of switches. Initialize rebuilds one switch per list entry
 * through the ListView, turns on the selected one and sets the CircleLayoutGroup offset so the
 * selected entry lands at the layout's angle offset. OnSelect later moves that offset to a new
 * index, either at once or through a DOTween tween, and updates each switch's state to match. Both
 * required components are fetched in Awake, so Initialize and OnSelect depend on Awake having run
 * first.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [RequireComponent( typeof( ListView ) )]
    [RequireComponent( typeof( CircleLayoutGroup ) )]
    public class CircleChoiceUI : SelectionView
    {
        private ListView          m_listView;
        private CircleLayoutGroup m_layout;

        [SerializeField]
        private Switch m_prefab;

        [SerializeField]
        private TweenParameter m_tweenParameters;

        private readonly List<Switch> m_switches = new();

        private ISelectionList m_selectionList;
        /// <summary>
        /// Holds the tween for a selection change that is still running. It is killed before any
        /// new offset is set, so two tweens never drive NormalizedOffset at the same time.
        /// </summary>
        private Tween          m_changeSelectionTween;

        private void Awake()
        {
            m_listView = GetComponent<ListView>();
            m_layout   = GetComponent<CircleLayoutGroup>();
        }

        protected override void Initialize()
        {
            m_listView.Clear();
            m_switches.Clear();

            var selectedIndex = List.SelectedIndex;
            for ( var i = 0; i < List.Count; i++ )
            {
                var switchElement = m_listView.Add<Switch>( m_prefab );
                // Here the second argument is true, while OnSelect calls SetState with a single
                // argument.
                switchElement.SetState( selectedIndex == i, true );
                m_switches.Add( switchElement );
            }

            m_layout.NormalizedOffset = ComputeOffset( selectedIndex );
        }

        protected override void OnSelect( int index, bool instant )
        {
            // The running tween is killed first; otherwise it would keep writing its old target
            // after an instant jump.
            m_changeSelectionTween?.Kill();
            m_changeSelectionTween = null;

            if ( instant )
            {
                m_layout.NormalizedOffset = ComputeOffset( index );
            }
            else
            {
                m_changeSelectionTween =
                    DOTween.To( () => m_layout.NormalizedOffset,
                                 x => m_layout.NormalizedOffset = x,
                                 ComputeOffset( index ),
                                 m_tweenParameters.Duration ).ApplyParameter( m_tweenParameters );
            }

            // Only the switch at index is turned on. With a negative index, every switch is turned
            // off.
            for ( var i = 0; i < m_switches.Count; i++ )
            {
                m_switches[i].SetState( i == index );
            }
        }

        /// <summary>
        /// A non-negative index is used as the offset unchanged, so index 2 gives 2 and puts the
        /// third item at the angle offset. A negative index falls back to half the count of
        /// m_selectionList when that list is set: 6 entries give 3. Otherwise it falls back to 0.
        /// </summary>
        private float ComputeOffset( int index )
        {
            if ( 0 <= index )
            {
                return index;
            }

            if ( m_selectionList != null )
            {
                return m_selectionList.Count / 2f;
            }

            return 0f;
        }
    }
}
