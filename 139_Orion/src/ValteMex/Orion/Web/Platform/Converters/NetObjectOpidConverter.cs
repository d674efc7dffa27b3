/*
 * Converts net object ids of the form PREFIX:ID to Opid values and back. GetOpid upper-cases the
 * prefix and offers the id to the first custom converter claiming that prefix; otherwise it parses
 * the number and looks up the entity type for the prefix. The reverse direction looks up the
 * prefix for an Opid's entity type and joins it with the first entity id. The parameterless
 * constructor needs the Windsor container to be present in application state.
 */
using ValteMex.Logging;
using ValteMex.Orion.NetObjects;
using ValteMex.Orion.Platform.Models;
using ValteMex.Orion.Web.Platform.Converters.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Web.Platform.Converters
{
	public interface INetObjectOpidConverter
	{
		Opid GetOpid(string netObjectId, int? siteId = null);
		string GetNetObjectId(string opid);
		string GetNetObjectId(Opid opid);
	}

	public class NetObjectOpidConverter : INetObjectOpidConverter
	{
		private readonly IEntityAbbreviationLookup _lookupDictionary;
		private readonly IEnumerable<ICustomNetObjectOpidConverter> _netObjectOpidConverters;

        public NetObjectOpidConverter()
            :this(
                 new EntityAbbreviationLookup(),
                 WindsorServiceLocator.Current.ResolveAll<ICustomNetObjectOpidConverter>())
        {
        }

		/// <summary>
		/// Logger
		/// </summary>
		readonly Log _log = new ValteMex.Logging.Log();

        /// <summary>
        /// Constructs the <see cref="NetObjectOpidConverter"/> object.
        /// </summary>
        /// <param name="lookupDictionary">The Entity to NetObject service.</param>
        /// <param name="customNetObjectOpidConverters">The custom converters tried before the default lookup.</param>
        public NetObjectOpidConverter(IEntityAbbreviationLookup lookupDictionary,
            IEnumerable<ICustomNetObjectOpidConverter> customNetObjectOpidConverters)
		{
            _lookupDictionary = lookupDictionary ?? throw new ArgumentNullException(nameof(lookupDictionary));
            _netObjectOpidConverters = customNetObjectOpidConverters ?? throw new ArgumentNullException(nameof(customNetObjectOpidConverters)); ;
        }

		/// <summary>
		/// Gets OPID (Orion Protocol Id) by NetObjectId.
		/// </summary>
		/// <param name="netObjectId"></param>
		/// <param name="siteId"></param>
		/// <returns></returns>
		public Opid GetOpid(string netObjectId, int? siteId = null)
		{
			// Only checks that a colon exists: "N:" passes here and fails at the integer parse,
			// while ":5" gives an empty prefix.
			if (string.IsNullOrWhiteSpace(netObjectId) || !netObjectId.Contains(":"))
			{
				throw new ArgumentException("netobject needs to be in STRING:INT format");
			}

			// Splits on every colon, so for "N:5:7" only "N" and "5" are used and the rest is
			// ignored.
			var x = netObjectId.Split(':');
			var abbr = x[0].ToUpper();
			Opid opid = null;

			if (_log.IsVerboseEnabled)
			{
				_log.Verbose($"Registered {_netObjectOpidConverters.Count()} NetObject OPID converters");
				foreach (var converter in _netObjectOpidConverters)
				{
					_log.Verbose($"NetObject: {converter.NetObjectPrefix}; Converter: {converter.GetType().FullName}");
				}
			}
			// The match is exact against the upper-cased prefix, so a converter exposing a
			// lower-case prefix is never chosen; only the first match is tried.
			var converterInUse = _netObjectOpidConverters.FirstOrDefault(converter => converter.NetObjectPrefix == abbr);
			if (converterInUse != null)
			{
				if (_log.IsVerboseEnabled)
				{
					_log.Verbose($"Try to convert {netObjectId} to Opid using '{converterInUse.GetType().FullName}'");
				}
				// A failed custom conversion falls through to the default lookup below instead of
				// returning.
				if (converterInUse.TryConvert(netObjectId, out opid, siteId))
				{
					_log.Verbose($"Conversion found '{opid}'");
					return opid;
				}
				if (_log.IsDebugEnabled)
				{
					_log.Debug($"Conversion for {netObjectId} was not found ('{converterInUse.GetType().FullName}')!");
				}
            }

            int netObjectElementId;
			// "N:abc" throws here even when the prefix is known.
			if (!int.TryParse(x[1], out netObjectElementId))
			{
				throw new ArgumentException("int parse failed; netobject needs to be in STRING:INT format");
			}

			// An unknown prefix leaves opid null, so the caller gets null rather than an
			// exception.
			var opidEntityName = _lookupDictionary.GetEntityFullName(abbr);
			if (!String.IsNullOrWhiteSpace(opidEntityName))
			{
				opid = new Opid(opidEntityName, new int[] { netObjectElementId }, siteId);
			}
			else
			{
				_log.Debug($"Failed to get opid for netObject:'{netObjectId}' and siteId:{siteId}");
			}
			return opid;
		}

		/// <summary>
		/// Returns the netObjectId as a string or null.
		/// </summary>
		/// <param name="opid"></param>
		/// <returns></returns>
		public string GetNetObjectId(string opid)
		{
			return GetNetObjectId(Opid.Parse(opid));
		}


		/// <summary>
		/// Returns the netObject Id as a string or null.
		/// </summary>
		/// <param name="opid"></param>
		/// <returns></returns>
		public string GetNetObjectId(Opid opid)
		{
			// An Opid with no entity ids yields the element type's default value after the colon.
			var netObject = _lookupDictionary.GetEntityAbbreviation(opid.EntityType);
			if (string.IsNullOrWhiteSpace(netObject))
			{
				return null;
			}
			var netObjectElementId = opid.EntityIds.FirstOrDefault();

			return $"{netObject}:{netObjectElementId}";
		}
	}
}
