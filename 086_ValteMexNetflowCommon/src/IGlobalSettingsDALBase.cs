/*
 * Generic settings store: read one key, read all keys as a dictionary, or write one key.
 * CBQoSGlobalSettingsDAL implements it with TValue set to int?.
 */
using System.Collections.Generic;

namespace ValteMex.Netflow.Common
{
    public interface IGlobalSettingsDALBase<TValue>
    {
        TValue GetSetting(string key);
        Dictionary<string, TValue> GetSettings();
        void SetSetting(string key, TValue value);
    }
}
