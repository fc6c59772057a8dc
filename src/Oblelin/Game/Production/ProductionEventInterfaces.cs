namespace Oblelin.Game.Production
{
    /// <summary>
    /// Indexes refer to positions in the controller's QueuedProduction list at the time of the
    /// event.
    /// </summary>
    public interface IProductionQueueListener
    {
        public void OnProductionAdded(ProductionDataPack addedData);

        public void OnProductionCanceled(int index);

        public void OnProductionCompleted(int index);

        public void OnProductionCountChanged(int index);

        public void OnProductionProgressChanged(int index);
    }

    /// <summary>
    /// TempProduction provide an alternative method of getting production events before the production queue
    /// controller is created and initialized
    /// </summary>
    /// <typeparam name="T">Type of the listener, should be a IProductionQueueListener</typeparam>
    public interface ITempProductionEventProvider<T>
    {
        /// <summary>
        /// The same listener must be passed to Remove as was given to Add, or it keeps receiving
        /// events.
        /// </summary>
        public void AddProductionEventListener(T listener);
        public void RemoveProductionEventListener(T listener);
    }
}
