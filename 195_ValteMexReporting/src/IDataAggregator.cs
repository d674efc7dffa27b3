namespace ValteMex.Reporting
{
    /// <summary>
    /// The public C# interface can be used for external data transforms,
    /// NOTE: Sharing of data across applications requires that the transforms be 
    /// available in all sides of communication
    /// </summary>
    public interface IDataAggregator
    {
        /// <summary>
        /// Resensitizes all pushed states, including canonical, to default value
        /// </summary>
        void ResetState();
        /// <summary>
        /// Pushes current state on top of stack, further changes to state can be undone by consequent MergeState
        /// </summary>
        void PushState();
        /// <summary>
        /// After PushState one can merge state to undo indluded values 
        /// </summary>
        void MergeState();
        /// <summary>
        /// Add another entity for aggregation, 
        /// </summary>
        /// <param name="queriedValues"></param>
        void Include(object[] queriedValues);
        /// <summary>
        /// Current value of the aggregation
        /// </summary>
        object CurrentValue(bool forExcel);
    }
}
