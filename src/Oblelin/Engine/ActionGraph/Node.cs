/*
 * Base class of every graph node, holding position and runtime flags. Pause, Resume and Cancel
 * each set a flag and then call a virtual hook. Reset clears all the flags, and Executor.Run calls
 * it on every node before each run.
 */
using System;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// The base class of every graph node.
    /// </summary>
    [Serializable]
    public abstract class Node
    {
        #region Properties
        /// <summary>
        /// The position of the node in the visual graph.
        /// </summary>
        [HideInInspector]
        [OdinSerializeAttribute]
        public Vector2 Position { get; set; }

        public bool Paused { get; private set; }

        public bool Canceled { get; private set; }

        public bool Interrupted { get; private set; }
        #endregion

        #region Public Methods
        public void Pause()
        {
            Paused = true;
            OnPause();
        }

        public void Resume()
        {
            Paused = false;
            OnResume();
        }

        /// <summary>
        /// The flag is set before OnCancelled runs, so an override already sees Canceled as true.
        /// </summary>
        public void Cancel()
        {
            Canceled = true;
            OnCancelled();
        }

        /// <summary>
        /// Overrides should call the base method so that the three flags are still cleared at the
        /// start of a run.
        /// </summary>
        public virtual void Reset()
        {
            Paused = false;
            Canceled = false;
            Interrupted = false;
        }
        #endregion

        #region Protected Methods
        protected virtual void OnPause() { }

        protected virtual void OnResume() { }

        protected virtual void OnCancelled() { }
        #endregion
    }
}
