/*
 * Reads configuration settings by name as int, bool, description string, convertible struct or
 * enum, each with a default supplied by the caller.
 */
using System;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
	public interface ISettingsDAL
	{
		int GetCurrentInt(string configuration, Int32 defaultValue);
		string GetDescriptionString(string configuration, string defaultValue);
		bool GetCurrentValueBool(string configuration, bool defaultValue);
		T GetCurrent<T>(string configuration, T defaultValue) where T : struct, IConvertible;
		T GetCurrentEnum<T>(string configuration, T defaultValue) where T : Enum;
	}
}
