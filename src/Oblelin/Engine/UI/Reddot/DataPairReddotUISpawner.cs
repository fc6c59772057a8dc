/*
 * Makes red dot visibility depend on a data value as well as the tag path. While enabled, the
 * spawner listens to a DataReceiver; on each change it spawns a dot when none exists, or removes
 * the current dot when it is no longer needed. TargetData is the key passed to ReddotManager for
 * both the activation check and deactivation. DataUIReddotSpawner uses the source data itself as
 * that key.
 */
using UnityEngine;
namespace Oblelin.Engine.UI.Reddot
{
    public abstract class DataPairUIReddotSpawner<DataA, DataB> : NonDataReddotUISpawner
    {
        [SerializeField]
        private DataReceiver<DataA> m_dataSource;

        // Target Data could be unique data object or almost unique data object such as levelTypeKey, LevelId, t<dataType>
        protected abstract DataB TargetData { get; }
        /// <summary>
        /// This reads the receiver on every access, so TargetData implementations always see the
        /// current value.
        /// </summary>
        protected DataA SourceData => m_dataSource.Data;

        protected override void OnMonoEnable()
        {
            m_dataSource.RegisterDataChange(OnSourceDataChanged);
        }

        protected override void OnMonoDisable()
        {
            m_dataSource.ReleaseDataChange(OnSourceDataChanged);
        }

        /// <summary>
        /// Hook that runs before each change is evaluated. It does nothing by default.
        /// </summary>
        protected virtual void BeforeSourceDataChanged()
        {

        }

        private void OnSourceDataChanged(bool instant, IAnimationProcess process)
        {
            BeforeSourceDataChanged();

            // With no dot, the spawner tries a non-instant spawn and returns. With a dot, it
            // destroys the dot only when it is no longer needed, and a still-needed dot is kept.
            if (m_dotInstance == null)
            {
                SpawnIfContextActivated(false);
                return;
            }

            if (!NeedDot())
            {
                DestoryDot(false);
            }
        }

        protected override bool NeedDot()
        {
            // Null target data means no dot, and the null check runs first so null is never passed
            // to the manager.
            return TargetData != null && ReddotManager.IsDotActivateWithData(Tag.RefTag, TargetData);
        }

        protected override bool TrySetDotDeactivation(string tag)
        {
            // TargetData is read once into a local. When it is null, the method returns false
            // without touching the manager.
            var targetData = TargetData;
            if(targetData != null)
            {
                return ReddotManager.TrySetDotActivationByPath(tag, false, targetData);
            }
            return false;
        }
    }

    public abstract class DataUIReddotSpawner<TData> : DataPairUIReddotSpawner<TData, TData>
    {
        /// <summary>
        /// Sealed so that the source data is always the lookup key.
        /// </summary>
        protected sealed override TData TargetData => SourceData;
    }
}
