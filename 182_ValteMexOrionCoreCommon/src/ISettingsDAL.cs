using System;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Reads and writes the product's Settings table (SettingsDAL), so that callers can depend on
    /// an interface.
    /// </summary>
    public interface ISettingsDAL
    {
        string GetCurrentString(string configuration, string defaultValue);
        int GetDefaultInt(string configuration, int defaultValue);
        T GetCurrent<T>(string configuration, T defaultValue) where T : struct, IConvertible;
        T GetDefault<T>(string configuration, T defaultValue) where T : struct, IConvertible;
        string Get(string settingName);
        string Get(string settingName, SqlConnection conn);
        void Set(string settingName, double value);
        int GetCurrentInt(string configuration, int defaultValue);
    }
}
