/*
 * Implements the plugin settings interface by forwarding each call to a Core.Common.SettingsDAL
 * created with each instance; GetDescriptionString reads through GetCurrentString.
 */
using System;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
    public class SettingsDAL : ISettingsDAL
    {
        private Core.Common.ISettingsDAL baseDal = new Core.Common.SettingsDAL();

        public int GetCurrentInt(string configuration, int defaultValue)
        {
            return baseDal.GetCurrentInt(configuration, defaultValue);
        }
        public bool GetCurrentValueBool(string configuration, bool defaultValue)
        {
            return baseDal.GetCurrent(configuration, defaultValue);
        }
        public string GetDescriptionString(string configuration, string defaultValue)
        {
            return baseDal.GetCurrentString(configuration, defaultValue);
        }

        public T GetCurrent<T>(string configuration, T defaultValue) where T : struct, IConvertible
        {
            return baseDal.GetCurrent(configuration, defaultValue);
        }

        /// <summary>
        /// Explicit implementation, reachable only through ISettingsDAL. The default goes in as its
        /// integer value and the stored integer comes back through Enum.ToObject, so a setting
        /// holding 2 yields the member whose value is 2.
        /// </summary>
        T ISettingsDAL.GetCurrentEnum<T>(string configuration, T defaultValue)
        {
            // The core settings store keeps an enum setting as its number.
            return (T)Enum.ToObject(typeof(T), baseDal.GetCurrentInt(configuration, Convert.ToInt32(defaultValue)));
        }
    }
}
