/*
 * Stores settings as string-keyed objects and reads them back as int, bool, string or object.
 * Overloads that take a default return it when the key is missing and log, rather than throw, when
 * an int or bool cannot be converted. Overloads without a default ask an optional delegate for a
 * value when the key is missing, and throw when neither the dictionary nor the delegate has one.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;

namespace ValteMex.Netflow.Common
{
    public class SettingsDictionary : ISettingsDictionary
    {
        /// <summary>
        /// Null after the parameterless constructor, in which case a missing key always throws in
        /// the overloads without a default.
        /// </summary>
        private DelegateTryDeterminDefaultValue TryDeterminDefaultValue;

        private Log _log = new Log();
        private Dictionary<string, object> _data = new Dictionary<string, object>();

        public SettingsDictionary() { }

        public SettingsDictionary(DelegateTryDeterminDefaultValue determineDefaultValue)
        {
            TryDeterminDefaultValue = determineDefaultValue;
        }

        public void Add(string key, object value)
        {
            // Dictionary.Add throws on a duplicate key, so values cannot be replaced through this
            // method.
            _data.Add(key, value);
        }

        public void Clear()
        {
            _data.Clear();
        }

        public bool ContainsKey(string key)
        {
            return _data.ContainsKey(key);
        }

        public int Count
        {
            get
            {
                return _data.Count;
            }
        }

        public int GetInt(string key, int defaultValue)
        {
            // A missing key yields defaultValue itself, which is then converted like a stored
            // value.
            var val = GetObject(key, defaultValue);
            int result = defaultValue;
            try
            {
                // A failed conversion is logged and defaultValue is kept; for example a stored
                // "abc" throws FormatException and the default is returned.
                result = Convert.ToInt32(val);
            }
            catch
            {
                FireInvalidSetting(key);
            }
            return result;
        }

        public bool GetBool(string key, bool defaultValue)
        {
            // A stored null makes ToString throw before any parsing; the catch logs it and
            // defaultValue is returned.
            var val = GetObject(key, defaultValue);
            bool result = defaultValue;
            try
            {
                int intVal;
                // Accepts "true" or "false" in any letter case first, then the integers 0 and 1.
                if (!Boolean.TryParse(val.ToString(), out result))
                {
                    if (Int32.TryParse(val.ToString(), out intVal))
                    {
                        if (intVal == 0)
                        {
                            result = false;
                        }
                        else if (intVal == 1)
                        {
                            result = true;
                        }
                    }
                }
            }
            catch
            {
                FireInvalidSetting(key);
            }
            return result;
        }

        public string GetString(string key, string defaultValue)
        {
            // Convert.ToString turns a stored null into an empty string, not into defaultValue.
            return Convert.ToString(GetObject(key, defaultValue));
        }

        public object GetObject(string key, object defaultValue)
        {
            object result;
            // Only a missing key falls back to the default; a key stored with a null value returns
            // null.
            if (!_data.TryGetValue(key, out result))
            {
                result = defaultValue;
            }
            return result;
        }

        public int GetInt(string key)
        {
            // Conversion errors propagate here, with no logging.
            return Convert.ToInt32(GetObject(key));
        }

        public bool GetBool(string key)
        {
            bool result;
            var val = GetObject(key);
            // Parses the same way as the overload with a default, but any integer other than 0 or
            // 1 and any other text is logged and returns false.
            if (!Boolean.TryParse(val.ToString(), out result))
            {
                int intVal;
                if (Int32.TryParse(val.ToString(), out intVal))
                {
                    if (intVal == 0)
                    {
                        result = false;
                    }
                    else if (intVal == 1)
                    {
                        result = true;
                    }
                    else
                    {
                        FireInvalidSetting(key);
                    }
                }
                else
                {
                    FireInvalidSetting(key);
                }
            }
            return result;
        }

        public string GetString(string key)
        {
            return Convert.ToString(GetObject(key));
        }

        public object GetObject(string key)
        {
            object value = null;
            if (!ContainsKey(key))
            {
                // The delegate is consulted only for missing keys; its value is not stored, so it
                // is asked again on each call.
                if (TryDeterminDefaultValue == null || !TryDeterminDefaultValue(key, out value))
                {
                    throw new System.SystemException(string.Format("Undefined setting [{0}]", key));
                }
            }
            // For an existing key the stored value is read; otherwise the delegate's value is
            // passed through as the default.
            return GetObject(key, value);
        }

        private void FireInvalidSetting(string key)
        {
            _log.ErrorFormat("Invalid setting {0}", key);
        }
    }
}
