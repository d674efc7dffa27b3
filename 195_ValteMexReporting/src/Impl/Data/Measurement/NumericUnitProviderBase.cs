using System;
using System.Linq;
using ValteMex.Reporting.Models.Data;

namespace ValteMex.Reporting.Impl.Data.Measurement
{
    /// <summary>
    /// Unit Provider base class for implementing units that use a decimal based multiplicative
    /// scheme.
    /// </summary>
    public abstract class NumericUnitProviderBase
    {
        /// <summary>
        /// Unit prefix
        /// </summary>
        protected string _idPrefix = null;

        /// <summary>
        /// Unit prefix with a slash (for performance purposes)
        /// </summary>
        protected string _idPrefixSlash;

        /// <summary>
        /// Available Units
        /// </summary>
        protected DataUnit[] _units = null;

        /// <summary>
        /// Compute the unit muliplier of the provided unit based on its suffix.
        /// </summary>
        /// <param name="UnitIdSuffix">Final character in the MeasurementId</param>
        /// <returns></returns>
        protected abstract double GetMultiplier(char UnitIdSuffix);

        /// <summary>
        /// List of type-valid units (eg bytes, kb, mb, gb) in increasing multiple order
        /// </summary>
        public DataUnit[] Units
        {
            // Null until Init runs.
            get { return _units; }
        }

        /// <summary>
        /// Initialize UnitProvider
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public virtual void Init(DataMeasurement config)
        {
            // Units must be listed in increasing order; LocateSuffix relies on the first threshold
            // above the value.
            _units = config.Units;
            _idPrefix = config.UnitIdPrefix;
            _idPrefixSlash = _idPrefix + "/";
            if (_units == null || _units.Length < 1)
                throw new InvalidOperationException("Data Units must be defined");
            foreach (var u in _units)
            {
                // Each suffix must be one character, because unit ids are matched as prefix, slash
                // and one character.
                if(u.UnitIdSuffix.Length != 1)
                    throw new NotSupportedException($"'{u.UnitIdSuffix}' is not understood by data converter");
                // test multipliers for validity
                GetMultiplier(u.UnitIdSuffix[0]);
            }
        }

        /// <summary>
        /// Retrieve delegate that performs the scale operation from the provided values to the other values
        /// This is more performant than simply calling GetAppropriateDataUnit
        /// </summary>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <returns></returns>
        public Func<double,double> GetScaleDelegate(DataUnit From, DataUnit To)
        {
            // The delegate works out the factor once, so scaling each value costs one multiply or
            // divide.
            var oldsuffix = From.UnitIdSuffix[0];
            var newsuffix = To.UnitIdSuffix[0];
            if (oldsuffix == newsuffix)
                return (x) => x;

            double oldmul = GetMultiplier(oldsuffix);
            double newmul = GetMultiplier(newsuffix);
            // From the base unit only a divide is needed; for example bytes to K on the 1024 scale
            // is x/1024.
            if (oldmul == 1)
                return (x) => x / newmul;
            // For example M to K on the 1000 scale gives 10^6/10^3 = 1000, so 2 M becomes 2000 K.
            var mod = oldmul / newmul;
            return (x) => x*mod;
        }

        /// <summary>
        /// Retrieve the Appropriate data unit from th provided value.
        /// </summary>
        /// <param name="ob"></param>
        /// <returns></returns>
        public DataUnit GetAppropriateDataUnit(DataObservation ob)
        {
            if (ob == null)
                throw new ArgumentNullException(nameof(ob));
            if (string.IsNullOrWhiteSpace(ob.DataUnitId))
                throw new ArgumentNullException("DataUnitId is not defined");
            var oldsuffix = FetchSuffixFromId(ob.DataUnitId);
            double mul;
            double oneBased;
            var newSuffix = AppropriateSuffix(ob.Value, oldsuffix, out mul, out oneBased);
            // Null when the chosen suffix is not among the units.
            return _units.FirstOrDefault((x) => x.UnitIdSuffix == newSuffix.ToString());
        }

        /// <summary>
        /// Automatically scale the value to an appropriate scale and provide
        /// a new DataObservation with the data unit and updated value.
        /// </summary>
        /// <param name="ob"></param>
        public void Scale(DataObservation ob)
        {
            if (ob == null)
                throw new ArgumentNullException("ob");
            if (string.IsNullOrWhiteSpace(ob.DataUnitId))
                throw new ArgumentNullException("DataUnitId is not defined");

            var oldsuffix = FetchSuffixFromId(ob.DataUnitId);
            double mul;
            double oneBased;
            var newsuffix = AppropriateSuffix(ob.Value, oldsuffix, out mul, out oneBased);

            // The observation is only changed when a different unit fits; otherwise value and id
            // stay as they were.
            if (oldsuffix != newsuffix)
            {
                double newmul;
                newmul = GetMultiplier(newsuffix);
                // The prefix is written in this provider's casing, not the casing of the input id.
                ob.DataUnitId = _idPrefixSlash + newsuffix;
                // For example 1536 K on the 1024 scale is 1572864 bytes; if M is chosen this gives
                // 1.5 M.
                ob.Value = oneBased / newmul;
            }
        }

        /// <summary>
        /// Scale to the given unit
        /// </summary>
        /// <param name="ob">Observation to modify</param>
        /// <param name="ToUnitId">Unit of measurement to convert to</param>
        public void Scale(DataObservation ob, string ToUnitId)
        {
            if (ob == null)
                throw new ArgumentNullException(nameof(ob));
            if (string.IsNullOrWhiteSpace(ob.DataUnitId))
                throw new ArgumentNullException(nameof(ob.DataUnitId)+" is not defined");
            if (string.IsNullOrWhiteSpace(ToUnitId))
                throw new ArgumentNullException(nameof(ToUnitId)+" is not defined");

            var oldsuffix = FetchSuffixFromId(ob.DataUnitId);
            var newsuffix = FetchSuffixFromId(ToUnitId);
            // Same suffix means nothing to convert, so the value stays as it was.
            if (oldsuffix == newsuffix)
                return;

            double oldmul, newmul;
            oldmul = GetMultiplier(oldsuffix);
            newmul = GetMultiplier(newsuffix);
            // For example 2 K to M on the 1000 scale: 2000 base units / 10^6 = 0.002 M.
            var oneBased = (oldmul == 1)
                ? ob.Value
                : ob.Value * oldmul;
            ob.DataUnitId = _idPrefixSlash + newsuffix;
            ob.Value = oneBased / newmul;
        }

        /// <summary>
        /// Fetch the suffix from the DataUnitId
        /// </summary>
        /// <param name="id">Data unit id (prefix, slash and suffix)</param>
        /// <returns></returns>
        private char FetchSuffixFromId(string id)
        {
            // The id must be the prefix, a slash and exactly one character; the prefix matches
            // ignoring case, the suffix does not.
            if(!id.StartsWith(_idPrefixSlash, StringComparison.OrdinalIgnoreCase) ||
               id.Length != _idPrefixSlash.Length + 1)
            {
                throw new NotSupportedException($"'{id}' is not understood by data converter");
            }
            return id[_idPrefixSlash.Length];
        }

        /// <summary>
        /// Locate the appropriate adjustment suffix
        /// </summary>
        /// <param name="value">Value in the historical unit</param>
        /// <param name="oldsuffix">Historical suffix</param>
        /// <param name="multiplier">Computed multiplier</param>
        /// <param name="oneBased">Computed value in 1 unit</param>
        /// <returns></returns>
        private char AppropriateSuffix(double value, char oldsuffix, out double multiplier, out double oneBased)
        {
            multiplier = GetMultiplier(oldsuffix);
            // Converts the value to base units, for example 3 K on the 1000 scale gives 3000.
            oneBased = (multiplier == 1)
                ? value
                : value * multiplier;
            return LocateSuffix(oneBased);
        }

        /// <summary>
        /// Locate the appropriate adjustment suffix
        /// </summary>
        /// <param name="oneBased">Value in 1 unit ( eg 1000 instead of 1 K )</param>
        /// <returns></returns>
        private char LocateSuffix(double oneBased)
        {
            var suffixAcc = '\0';
            // Negative values are sized by their magnitude, so -5000 picks the same unit as 5000.
            if (oneBased < 0)
                oneBased = -oneBased;
            for (int i=0,l=_units.Length; i<l; i++)
            {
                var u = _units[i];
                suffixAcc = u.UnitIdSuffix[0];
                // Picks the first unit whose Threshold is above the value, otherwise the last
                // unit. Thresholds are in base units, for example 3000 with a K threshold of
                // 1000000 picks K.
                if (i == (l - 1) || u.Threshold > oneBased)
                    break;
            }
            return suffixAcc;
        }
    }
}
