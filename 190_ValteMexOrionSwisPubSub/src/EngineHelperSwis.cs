/*
 * Looks up the local engine's ID and the primary engine's server name through SWIS queries. On any
 * exception it logs a warning and asks EngineHelper instead. The engine ID is kept in a static
 * field shared by every instance, so once a SWIS lookup succeeds, later calls skip the query. The
 * primary name is queried on every call.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.Swis.PubSub
{
	internal class EngineHelperSwis : IEngineHelper
	{
		private static readonly Log _log = new Log();
		/// <summary>
		/// Static, so the cached ID outlives instances; it stays null until a SWIS query finds a
		/// row.
		/// </summary>
		private static int? _currentEngineId;

		private readonly ISwisConnectionProxyCreator _swisProxyCreator;

		public EngineHelperSwis(ISwisConnectionProxyCreator swisProxyCreator)
		{
			_swisProxyCreator = swisProxyCreator ?? throw new ArgumentNullException(nameof(swisProxyCreator));
		}

		public int GetCurrentEngineId()
		{
			try
			{
				// If no row matches this machine, _currentEngineId stays null and the .Value read
				// in GetCurrentEngineIdSwis throws, so that case also lands in the catch below.
				return _currentEngineId ?? GetCurrentEngineIdSwis();
			}
			catch (Exception ex)
			{
				_log.Warn("Could not read Engine ID from SWIS due to exception. Trying it through direct SQL query.", ex);
				return new EngineHelper().GetCurrentEngineId();
			}
		}

		private int GetCurrentEngineIdSwis()
		{
			using (var swis = _swisProxyCreator.CreateSwisConnection())
			{
				// Selects the engine row whose ServerName equals this machine's name.
				var parameters = new Dictionary<string, object> {{"ServerName", Environment.MachineName}};
				var table = swis.Query("SELECT EngineID FROM Orion.Engines WHERE ServerName = @ServerName", parameters);
				if (table.Rows.Count > 0)
				{
					_currentEngineId = (int)table.Rows[0]["EngineID"];
				}
			}

			return _currentEngineId.Value;
		}

		public string GetPrimaryEngineName()
		{
			try
			{
				return GetPrimaryEngineNameSwis();
			}
			catch (Exception ex)
			{
				_log.Warn("Could not read Primary Engine name from SWIS due to exception. Trying it through direct SQL query.", ex);
				return new EngineHelper().GetPrimaryEngineName();
			}
		}

		private string GetPrimaryEngineNameSwis()
		{
			using (var swis = _swisProxyCreator.CreateSwisConnection())
			{
				var table = swis.Query("SELECT ServerName FROM Orion.Engines WHERE Engines.ServerType = 'Primary'");
				if (table.Rows.Count > 0)
				{
					return (string)table.Rows[0]["ServerName"];
				}
				else
				{
					// With no primary engine row this returns null instead of throwing, so the
					// EngineHelper fallback is not tried.
					return null;
				}
			}
		}
	}
}
