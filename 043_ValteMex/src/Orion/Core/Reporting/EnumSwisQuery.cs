/*
 * Maps raw values to display names read from a SWIS query given in the transformer configuration.
 * Init reads the query text and the federated and dynamic attributes, then loads the two-column
 * result into a case-insensitive dictionary right away, so query errors surface during Init.
 * GetValueDisplayName reloads on every call for dynamic queries. For federated queries it reloads
 * whenever the federation setting no longer matches the one the values were loaded with. Transform
 * looks each value up there and falls back to the raw text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting
{
    /// <summary>
    /// Transform sqldataset value to value retrieved from associated swis query to alter how value is represented.
    /// Useable for enum values.
    /// </summary>
    internal class EnumSwisQuery: IEnumApplicationType
	{
        private static readonly ValteMex.Logging.Log log = new ValteMex.Logging.Log();

		bool useFederation;
		bool isDynamic;
		/// <summary>
		/// The federation state the current values were loaded with; it is compared with
		/// IsFederatinEnabled to decide whether to reload.
		/// </summary>
		bool valuesAreFederated;
		string query;
		Dictionary<string, string> values;

        protected virtual bool IsFederatinEnabled
        {
            get { return SwisFederationInfo.IsFederationEnabled; }
        }

        public Dictionary<string, string> GetValueDisplayName()
        {
            // Example: a federated query is loaded while federation is off; once
            // IsFederatinEnabled becomes true the two states differ and the next lookup reloads. A
            // query that is neither federated nor dynamic is loaded only once.
            if (isDynamic || 
                (useFederation && valuesAreFederated != IsFederatinEnabled))
            {
                LoadData();
            }

            return values;
        }

        public void Init(XElement config)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));

            var configQuery = config.Element("query");
            if (configQuery == null)
                throw new ArgumentException("Missing query element");

	        query = configQuery.Value;
	        useFederation = configQuery.GetAttributeValue("federated", "false").Equals("true", StringComparison.OrdinalIgnoreCase);
	        isDynamic = configQuery.GetAttributeValue("dynamic", "false").Equals("true", StringComparison.OrdinalIgnoreCase);

	        LoadData();
		}

		private void LoadData()
		{
		    var settings = new SwisSettingsContext
		    {
                //if I played with federation in this scope and set it manually, do not overwrite it even if somewhere deep down would want to do that.
                AppendErrors = true,
		        FederationEnabled = useFederation && IsFederatinEnabled
            };
		    // The context is disposed when loading ends, after valuesAreFederated has been
		    // recorded from it.
		    using (var reuse = settings)
			{
				var table = QueryConfigData(query);

				var vals = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (var row in table.Rows.Cast<DataRow>())
				{
					string dupVal;
					var key = row[0].ToString();
					var val = row[1].ToString();
                    // With federation on, a repeated key keeps the first row and logs a warning.
                    // With federation off, a repeated key makes Add throw.
                    if (reuse.FederationEnabled == true && vals.TryGetValue(key, out dupVal))
                    {
                        log.WarnFormat("Skipping data for SWIS enum [{0}] for key [{1}] - [{2}] vs [{3}]", query, key, val, dupVal);
                    }
                    else
                    {
                        vals.Add(key, val);
                    }
				}
				// The field is replaced only after every row has been added, so a load that throws
				// leaves the earlier dictionary in place.
				values = vals;
                valuesAreFederated = reuse.FederationEnabled == true;
			}
        }

        /// <summary>
        /// Query data and assume the retrieved table has two columns. First is searched value, second is name to display instead.
        /// </summary>
        protected internal virtual DataTable QueryConfigData(string query)
        {
	        // This implementation always uses the system proxy creator, whatever creator was
	        // passed to the factory methods.
	        using (var feContextHolder = DataSourceFactory.GetReportingSystemProxyCreator().Create())
	        {
		        var dataSet = feContextHolder.Query(query);

		        // Column 0 becomes the key and column 1 the display name; any other column count
		        // is rejected.
		        if (dataSet.Columns.Count != 2)
			        throw new NotSupportedException("Query must return 2 columns: " + query);

		        return dataSet;
		    }
		}

        public void Init(DataTransformer transformer)
        {
            if (transformer.Config == null)
                throw new ArgumentNullException("config");
            Init(transformer.Config);
        }

        public Type GetOuputType()
        {
            return typeof(string);
        }

        public FieldRef[] GetRequiredProperties()
        {
            return null;
        }

        string Transform(object queriedValue)
        {
            if (queriedValue == DBNull.Value || queriedValue == null)
                return string.Empty;
            string dispName;
            if (!GetValueDisplayName().TryGetValue(queriedValue.ToString(), out dispName))
                return queriedValue.ToString();
            return dispName;
        }

        public object Transform(object[] queriedValues, int[] ordinals)
        {
            var ordinal = ordinals == null ? 0 : ordinals[0];
            var queriedValue = queriedValues[ordinal];
            return Transform(queriedValue);
        }

        public Func<object[], object> GetTransformDelegate(Type[] valueType, int[] ordinals)
        {
            var ord = ordinals == null ? 0 : ordinals[0];
            return x => this.Transform(x[ord]);
        }

        public IDataAggregator GetAggregator(Type[] valueType, int[] ordinals, Aggregate mode)
        {
            return null;
        }
	}
}
