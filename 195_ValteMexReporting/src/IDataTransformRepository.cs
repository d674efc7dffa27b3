using System;
using System.Collections.Generic;

namespace ValteMex.Reporting
{
    using ValteMex.Reporting.Models.Data;

    /// <summary>
    /// [Internal] Reporting Infrastructure - Repository for DataTransformers.
    /// </summary>
    [UseByCoreOnly]
    public interface IDataTransformRepository
    {
        /// <summary>
        /// GetRef looks up a transformer by its id; Register adds one to the set.
        /// </summary>
        DataTransformer GetRef(String transformId);
        IEnumerable<DataTransformer> Transformers { get; }
        void Register(DataTransformer item);
    }

    /// <summary>
    /// [Internal] Reporting Infrastructure - Repository for DataMeasurement objects. Allows to
    /// analyze and dissect DataUnits into usable elements.
    /// </summary>
    public interface IDataMeasurementRepository
    {
        /// <summary>
        /// Lookup by id through GetRef; Register adds new measurements.
        /// </summary>
        IEnumerable<DataMeasurement> Measurements { get; }
        DataMeasurement GetRef(String id);
        void Register(DataMeasurement item);
    }
}
