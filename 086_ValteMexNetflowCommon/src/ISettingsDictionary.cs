/*
 * Settings lookup by key with typed getters for int, bool, string and object. Each getter has a
 * second overload that also takes a default value of the same type.
 */
namespace ValteMex.Netflow.Common
{
    public interface ISettingsDictionary
    {
        int Count { get; }
        bool ContainsKey(string key);

        int GetInt(string key);
        bool GetBool(string key);
        string GetString(string key);
        object GetObject(string key);

        int GetInt(string key, int defaultValue);
        bool GetBool(string key, bool defaultValue);
        string GetString(string key, string defaultValue);
        object GetObject(string key, object defaultValue);
    }
}
