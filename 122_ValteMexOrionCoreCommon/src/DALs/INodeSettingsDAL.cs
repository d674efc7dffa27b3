using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface INodeSettingsDAL
{
	/// <summary>
	/// Remove all settings for specified node
	/// </summary>
	void DeleteNodeSettings(int nodeID);

	/// <summary>
	/// Delete specific setting for specified node
	/// </summary>
	void DeleteSpecificSettingForNode(int nodeID, string settingName);

	/// <summary>
	/// Delete specific setting
	/// </summary>
	void DeleteSpecificSettings(int nodeSettingID, string settingName);

	/// <summary>
	/// Insert specific setting
	/// </summary>
	void InsertNodeSetting(int nodeID, string settingName, object settingValue);

	/// <summary>
	/// Insert specific setting,update if exists
	/// </summary>
	void InsertNodeSettingIfNotExist(int nodeID, string settingName, object settingValue);

	/// <summary>
	/// Update the setting name value
	/// </summary>
	void UpdateSettingValue(int nodeSettingID, string settingName, object settingValue);

	/// <summary>
	/// Insert specific setting name value, clear all first
	/// </summary>
	void SafeInsertNodeSetting(int nodeID, string settingName, object settingValue);

	/// <summary>
	/// Insert node's settings
	/// </summary>
	void InsertSettings(int nodeID, IDictionary<string, string> settings);

	/// <summary>
	/// Updates setting value for all nodes
	/// </summary>
	/// <remarks>
	/// There's a risk for SQL injection - whereClause should not include any data provided by the 3rd parties
	/// </remarks>
	/// <param name="settingName">Setting name</param>
	/// <param name="settingValue">Setting value</param>
	/// <param name="whereClause">Where clause on <see cref="T:ValteMex.Orion.Core.Common.Models.Node" /> object</param>
	[Obsolete("Supplying whole whereClause poses an SQL injection risk. Use safe overload with nodeIds param instead.")]
	void UpdateSpecificSettingForAllNodes(string settingName, string settingValue, string whereClause);

	/// <summary>
	/// Updates setting value for nodes selected by <paramref name="nodeIds" />
	/// </summary>
	/// <param name="settingName">Setting name</param>
	/// <param name="settingValue">Setting value</param>
	/// <param name="nodeIds">List of NodeIDs</param>
	void UpdateSpecificSettingForAllNodes(string settingName, string settingValue, List<int> nodeIds);

	/// <summary>
	/// Get specific setting
	/// </summary>
	/// <returns>Dictionary of node settings(name:value)</returns>
	IDictionary<string, string> GetNodeSettings(int nodeID);

	/// <returns>List of node settings</returns>
	string GetLastNodeSettings(int nodeID, string settingName);

	/// <summary>
	/// Set specific setting
	/// </summary>
	/// <returns>Node's settings</returns>
	string GetNodeSettings(int nodeSettingID, string settingName);
}
