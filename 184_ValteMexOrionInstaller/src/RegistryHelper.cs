/*
 * Stores and reads named values under one fixed HKLM key through the 32-bit registry view, so 32-
 * and 64-bit processes reach the same location. Writes go through WriteRegistryKey, which opens or
 * creates the key and hands it to a callback. WriteRegistry chooses the value kind from the
 * value's runtime type via GetValueData and GetValueKind. Reads go through ReadRegistryKey, which
 * opens the key read-only and returns a fallback when the key is absent or access is denied.
 * ReadRegistry then turns the raw value into the requested type with ConvertValue.
 */
using System;
using System.Globalization;
using System.Security;
using Microsoft.Win32;

namespace ValteMex.Orion.Installer
{
    /// <summary>
    /// Helper class to work with Windows registry
    /// Contains static methods for writing and reading values with registry
    /// </summary>
    internal class RegistryHelper
    {
        // Key for storing information regarding Improvement Program policy participation
        private const string ImprovementKey = @"SOFTWARE\ValteMex\Orion\Improvement";

        internal static void WriteRegistryKey(Action<RegistryKey> writeAction)
        {
            // The 32-bit view is forced here and on the read path; if the two sides used different
            // views, a 64-bit process would write and read under different keys.
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))//Base registry key for both 32/64 bit apps
            using (RegistryKey key = baseKey.CreateSubKey(ImprovementKey))
            {
                // CreateSubKey opens an existing key or creates it; a null result becomes an
                // exception, so writeAction never receives null.
                if (key == null)
                {
                    throw new InvalidOperationException($@"{baseKey.Name} key '{ImprovementKey}' not available");
                }

                // The callback runs while both keys are open, and they are disposed as soon as it
                // returns, so it must not keep the key.
                writeAction(key);
            }
        }

        /// <summary>
        /// Writes a value to the registry
        /// </summary>
        internal static void WriteRegistry<T>(string name, T value)
        {
            Action<RegistryKey> writeAction = (key) =>
            {
                object data;
                RegistryValueKind kind;
                if (GetValueData(value, out data, out kind))
                {
                    key.SetValue(name, data, kind);
                }
                else
                {
                    // Values with no known kind go to the untyped SetValue overload, which picks
                    // the kind itself. Formattable values are passed as invariant-culture text.
                    var formattable = value as IFormattable;
                    key.SetValue(name, formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value);
                }
            };

            WriteRegistryKey(writeAction);
        }

        /// <summary>
        /// Returns true with data ready for a typed SetValue. Values that GetValueKind recognises
        /// pass through unchanged. A DateTime is not in GetValueKind's switch, so it is stored as
        /// round-trip "o" text with invariant culture. Anything else returns false with data set to
        /// the value itself.
        /// </summary>
        internal static bool GetValueData<T>(T value, out object data, out RegistryValueKind kind)
        {
            if (GetValueKind(value, out kind))
            {
                data = value;
                return true;
            }

            if (value is DateTime)
            {
                DateTime date = (DateTime)(object)value;
                data = date.ToString("o", CultureInfo.InvariantCulture);
                kind = RegistryValueKind.String;
                return true;
            }
            
            data = value;
            return false;
        }

        internal static bool GetValueKind<TValue>(TValue value, out RegistryValueKind kind)
        {
            var convertible = value as IConvertible;
            if (convertible != null)
            {
                // For example, a bool or int becomes DWord, while a long or uint becomes QWord.
                // UInt64, floating-point, decimal and DateTime values are not matched here and
                // fall through.
                switch (convertible.GetTypeCode())
                {
                    case TypeCode.Boolean:
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.UInt16:
                    case TypeCode.Int32:
                        {
                            kind = RegistryValueKind.DWord;
                            return true;
                        }
                    case TypeCode.UInt32:
                    case TypeCode.Int64:
                        {
                            kind = RegistryValueKind.QWord;
                            return true;
                        }
                    case TypeCode.Char:
                    case TypeCode.String:
                        {
                            kind = RegistryValueKind.String; 
                            return true;
                        }
                }
            }

            // Arrays are not IConvertible, so they are matched by type after the switch.
            if (value is string[])
            {
                kind = RegistryValueKind.MultiString;
                return true;
            }

            if (value is byte[])
            {
                kind = RegistryValueKind.Binary;
                return true;
            }

            kind = RegistryValueKind.Unknown;
            return false;
        }

        /// <summary>
        /// Only the two access exceptions are turned into the fallback; any other exception thrown
        /// by readFunc, such as a failed conversion, reaches the caller.
        /// </summary>
        internal static T ReadRegistryKey<T>(Func<RegistryKey, T> readFunc, T fallback)
        {
            // Use WOW6432Node key in case of 64bit machine
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey key = baseKey.OpenSubKey(ImprovementKey, false))
                {
                    // The key is opened read-only; when it does not exist, readFunc is not called
                    // at all.
                    return key != null ? readFunc(key) : fallback;
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                // Handle access permission problems (ReadPermission)
                return fallback;
            }
            catch (SecurityException)
            {
                // Handle registry security problems
                return fallback;
            }
        }

        internal static T ReadRegistryKey<T>(Func<RegistryKey, T> readFunc)
        {
            // With default(T) as fallback, a missing key or value reads as 0, false or null.
            return ReadRegistryKey(readFunc, default(T));
        }

        /// <summary>
        /// Reads the registry value with the specified name.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <param name="name">Name of the registry value.</param>
        /// <param name="fallback">The fallback.</param>
        /// <returns>Value of the specified key.</returns>
        internal static T ReadRegistry<T>(string name, T fallback)
        {
            return ReadRegistryKey(
                (key) =>
                    {
                        if (key == null) return fallback;
                        // Passing null as the default makes a missing value name come back as
                        // null, which ConvertValue maps to the fallback.
                        object obj = key.GetValue(name, null);
                        return ConvertValue(obj, fallback);
                    },
                fallback);
        }

        internal static T ReadRegistry<T>(string name)
        {
            return ReadRegistry<T>(name, default(T));
        }

        internal static T ConvertValue<T>(object obj, T fallback)
        {
            if (obj == null)
                return fallback;

            if (obj is T)
                return (T)obj;

            // A DWord read into an enum type yields the member whose underlying value matches,
            // e.g. stored 2 gives the member equal to 2.
            if (typeof(T).IsEnum)
                return (T)Enum.ToObject(typeof(T), obj);

            // A bool written as DWord comes back as int 1 and becomes true here; a stored string
            // "5" read as int becomes 5. Values that cannot convert throw instead of returning the
            // fallback.
            var value = (T)Convert.ChangeType(obj, typeof(T), CultureInfo.InvariantCulture);
            return value;
        }
    }
}
