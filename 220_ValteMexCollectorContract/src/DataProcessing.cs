using System;
using System.Collections.Generic;

namespace ValteMex.Collector.Contract
{
    /// <summary>
    /// A stage of the host's pipeline that processes what a job returned (JobResultPure, JobProgress).
    /// </summary>
    public interface IDataProcessingStage
    {
        /// <returns>true if the bag goes on down the pipeline, false to drop it</returns>
        bool Process(PropertyBag bag, IDataProcessingContext context);
    }

    public interface IDataProcessingContext
    {
        DataProcessingState State { get; }
    }

    /// <summary>
    /// The job whose data is processed: progress or result, its state and its entities ("N:5").
    /// </summary>
    public class DataProcessingState
    {
        public bool IsProgress { get; set; }

        public PollerJobState JobState { get; set; }

        public ICollection<string> Entities { get; set; }

        public override string ToString()
        {
            return string.Format("JobState={0}, IsProgress={1}, Entities={2}", JobState, IsProgress,
                Entities == null ? string.Empty : string.Join(",", Entities));
        }
    }

    public enum PollerJobState
    {
        CollectorFinished
    }

    /// <summary>
    /// Named values of one piece of data in the pipeline.
    /// </summary>
    [Serializable]
    public class PropertyBag : Dictionary<string, object>
    {
        /// <summary>
        /// The value as T, or T's default when the bag has none.
        /// </summary>
        public T TryGet<T>(string key)
        {
            object value;
            return TryGetValue(key, out value) && value is T ? (T)value : default(T);
        }
    }
}
