using System;
using System.Linq;

namespace ValteMex.Reporting
{
    using ValteMex.Reporting.Models.Data;

    /// <summary>
    /// The public C# interface can be used for external data transforms,
    /// NOTE: Sharing of data across applications requires that the transforms be 
    /// available in all sides of communication
    /// </summary>
    public interface IMeasurementScale
    {
        /// <summary>
        /// Initializes the scaler with the definition of the unit system on which it operates.
        /// </summary>
        /// <param name="config">The general description of the measurement and unit types</param>
        void Init(DataMeasurement config);

        /// <summary>
        /// The possible target units.
        /// </summary>
        /// <returns>The configuration object set by Init.</returns>
        DataUnit[] Units { get; }

        /// <summary>
        /// Identify the units that would best fit the data from the passed mesurement observation
        /// </summary>
        /// <param name="ob">the observation producing a measurement</param>
        /// <returns>the most appropriate data unit</returns>
        DataUnit GetAppropriateDataUnit(DataObservation ob);

        /// <summary>
        /// Change a measurement to fall within the appropriate data unit range
        /// </summary>
        /// <param name="m"></param>
        void Scale(DataObservation ob);

        /// <summary>
        /// Change a measurement into the passed unit
        /// </summary>
        /// <param name="m"></param>
        /// <param name="ToUnit">The alternate unit to convert to.</param>
        void Scale(DataObservation ob, String ToUnitId);

        /// <summary>
        /// prepare convertion delegate for faster value conversion
        /// </summary>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <returns>Delegate performing the actual conversion</returns>
        Func<Double, Double> GetScaleDelegate(DataUnit From, DataUnit To);
    }
}
