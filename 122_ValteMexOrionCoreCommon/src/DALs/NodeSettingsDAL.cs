using System;
using System.Collections.Generic;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
	/// <summary>
	/// Per-node settings (NodeSettings table: NodeID, SettingName, SettingValue).
	/// </summary>
	public static class NodeSettingsDAL
	{
		/// <summary>
		/// All settings of a node by name; where a name stands twice, the last row read wins.
		/// </summary>
		public static IDictionary<string, string> GetNodeSettings(int nodeID)
		{
			var settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			using (var command = SqlHelper.GetTextCommand("SELECT SettingName, SettingValue FROM [dbo].[NodeSettings] WITH (NOLOCK) WHERE NodeID = @NodeID"))
			{
				command.Parameters.AddWithValue("@NodeID", nodeID);
				using (var reader = SqlHelper.ExecuteReader(command))
				{
					while (reader.Read())
						settings[reader.GetString(0)] = reader.IsDBNull(1) ? null : Convert.ToString(reader.GetValue(1));
				}
			}
			return settings;
		}
	}
}
