using System;
using System.Collections.Generic;
using System.Reflection;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Data.Measurement
{
    /// <summary>
    /// Repository of all transformers
    /// </summary>
    public class DataMeasurementRepository : IDataMeasurementRepository
    {
        /// <summary>
        /// Keys are unit id prefixes, matched ignoring case.
        /// </summary>
        private readonly Dictionary<string, DataMeasurement> _store = new Dictionary<string, DataMeasurement>(StringComparer.OrdinalIgnoreCase);

        private bool _isReadOnly;

        /// <summary>
        /// Whether modification to the store is prohibited.
        /// </summary>
        /// <remarks>
        /// It is up to the caller to decide if it should freeze the collection after it initializes.
        /// </remarks>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // Read-only is one-way; it cannot be turned off again.
                if (_isReadOnly && value == false)
                    throw new InvalidOperationException("Repository is read only.");
                _isReadOnly = value;
            }
        }

        /// <summary>
        /// GET list of measurements
        /// </summary>
        public IEnumerable<DataMeasurement> Measurements
        {
            // Returns the live values collection, with no locking.
            get { return _store.Values; }
        }

        /// <summary>
        /// Register a measurement
        /// </summary>
        /// <param name="item"></param>
        public void Register(DataMeasurement item)
        {
            // Unlike the transform repository, a load failure here is thrown to the caller and not
            // logged.
            if (_isReadOnly)
                throw new InvalidOperationException("Repository is read only.");
            var newItem = Load(item);
            // Keyed by prefix, so a second measurement with the same prefix replaces the first.
            _store[item.UnitIdPrefix] = newItem;
        }

        /// <summary>
        /// retrieve measurement by Unit ID string
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataMeasurement GetRef(string id)
        {
            // in case the id contains a / (as in /Storage) strip it out as the prefix has already been captured
            var slash = id.IndexOf('/');
            // For example "Storage/K" looks up "Storage"; an id without a slash is used as given.
            if (slash >= 0) id = id.Substring(0, slash);

            var ret = _store.TryGetValue(id, out var value) ? value : null;
            return ret;
        }

        private static DataMeasurement Load(DataMeasurement item)
        {
            // load assembly and create measurement
            // Code reference for .NET Types are in two part format: namespace.classname, assembly
            // as per http://msdn.microsoft.com/en-us/library/w3f99sx1(v=VS.110).aspx
            var pair = item.CodeBase.Split(',');
            // CodeBase must be exactly "type, assembly".
            if (pair.Length != 2)
                throw new NotSupportedException(
                    $"Data Unit Conversion type '{item.CodeBase}' must be in two part format: namespace.classname, assembly");

            Assembly asm;
            try
            {
                asm = Assembly.Load(pair[1].Trim());
            }
            catch (Exception ex)
            {
                throw new NotSupportedException(
                    $"Assembly reference '{pair[1]}' for Data Unit Conversion type couldn't be loaded",
                    ex);
            }

            object provider;
            try
            {
                // CreateInstance returns null for an unknown type, which the interface check below
                // turns into an error.
                provider = asm.CreateInstance(pair[0].Trim());
            }
            catch (Exception ex)
            {
                throw new NotSupportedException(
                    $"Class reference '{pair[0]}' for Data Unit Conversion type couldn't be loaded",
                    ex);
            }

            if (provider as IMeasurementScale == null)
                throw new NotSupportedException(
                    $"Data Unit Converstion type '{item.CodeBase}' does not implement IMeasurementScale");

            var newItem = new DataMeasurement
            {
                CodeBase = item.CodeBase,
                DisplayNameToken = item.DisplayNameToken,
                UnitIdPrefix = item.UnitIdPrefix,
                Units = item.Units,
                Config = item.Config,
                ScaleProvider = provider as IMeasurementScale,
            };

            (provider as IMeasurementScale).Init(newItem);
            // Units are read back from the provider after Init, so the stored item holds what the
            // provider kept.
            newItem.Units = (provider as IMeasurementScale).Units;
            return newItem;
        }
    }
}
