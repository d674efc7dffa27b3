/*
 * Reads, writes, deletes and lists Windows registry keys and values by calling advapi32 directly,
 * and can pick the 32-bit or 64-bit registry view on a 64-bit OS. Each public operation first
 * checks the platform. ParsePath then splits the root hive name off a text path and returns a
 * handle to that hive. ParseOptions turns the Options flags into one or two view flags, and the
 * operation opens or creates the subkey once per flag before calling the matching internal helper.
 * Any failure is rethrown as an ApplicationException that names the path and value. IsOS64bit
 * fills a static SYSTEM_INFO once and keeps it for all later calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace ValteMex.Common.Utility
{
    /// <summary>
    /// Every member is static and takes a full path such as "HKLM\Software\Vendor", whose first
    /// segment names the hive, plus an Options mask that picks the registry view and, for writes,
    /// whether to flush.
    /// </summary>
    public static class RegistryHelperEx
    {
        #region public methods
	    /// <summary>
	    /// Returns defaultValue when the key cannot be opened, the value is absent or its type is
	    /// not one of the six handled kinds. It throws only for an unsupported platform, a bad path
	    /// or an error inside the native calls.
	    /// </summary>
	    public static object GetValue(string path, string valueName, object defaultValue, Options options)
        {
            ThrowIfNotSupportedPlatform();
            try
            {
                string tempPath = path;
                // tempPath is a copy because ParsePath rewrites its argument to the remaining
                // subkey path, while the untouched path is still needed for the error message.
                RegistryHelperEx.SafeRegistryHandle key = ParsePath(ref tempPath);
                // Reads get a single flag from ParseOptions, even with KeyBoth, so this loop
                // normally runs once. A failed open simply moves on, and the default is returned
                // when none succeeds.
                foreach (int rootKey in ParseOptions(options, false))
                {
                    RegistryHelperEx.SafeRegistryHandle subKey;
                    // The view flag is OR-ed into the access mask, so a flag of 0 opens the
                    // process's own view.
                    if (NativeMethods.RegOpenKeyEx(key, tempPath, 0, KEY_READ | rootKey, out subKey) == ERROR_SUCCESS && !subKey.IsInvalid)
                    {
                        return GetValueInternal(subKey, valueName, defaultValue);
                    }
                }
                return defaultValue;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Failed read value from registry: " + path + "." + valueName, ex);
            }
        }
	
	    /// <summary>
	    /// Creates the key path if needed and writes the value into every view ParseOptions yields.
	    /// With KeyBoth on a 64-bit OS the same value is written to the 32-bit view and then to the
	    /// 64-bit view. If the second write fails, the first stays in place.
	    /// </summary>
	    public static void SetValue(string path, string valueName, object value, Options options)
        {
            ThrowIfNotSupportedPlatform();
            try
            {
                string tempPath = path;
                RegistryHelperEx.SafeRegistryHandle key = ParsePath(ref tempPath);
                // writeAccess is true here, so KeyBoth expands to both view flags rather than the
                // single zero flag used for reads.
                int[] keys = ParseOptions(options, true);
                // The kind is worked out once before the loop, so a null or unsupported value
                // throws before any key is created.
                RegistryValueKind valueKind = GetValueType(ref value);
                foreach (int rootKey in keys)
                {
                    RegistryHelperEx.SafeRegistryHandle subKey;
                    // RegCreateKeyEx opens the key when it already exists and creates any missing
                    // parts of the path otherwise. The disposition output is discarded.
                    int result = NativeMethods.RegCreateKeyEx(key, tempPath, 0, null, 0, KEY_WRITE | rootKey, IntPtr.Zero, out subKey, out _);
                    if (result == ERROR_SUCCESS && !subKey.IsInvalid)
                    {
                        SetValueInternal(subKey, valueName, value, valueKind);
                        // RegFlushKey forces the key's data to disk after each view is written,
                        // instead of leaving it to the system's lazy write.
                        if ((options & Options.Flush) != 0)
                        {
                            result = NativeMethods.RegFlushKey(subKey);
                        }
                    }
                    else
                    {
                        // Unlike GetValue, a key that cannot be created or opened is an error
                        // here.
                        throw new Win32Exception(result);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Failed to update registry: " + path + "." + valueName, ex);
            }
        }

        /// <summary>
        /// A null or empty valueName deletes the whole key with all its subkeys. Any other name
        /// deletes only that value. Missing keys and missing values are both treated as already
        /// deleted, in every view ParseOptions yields.
        /// </summary>
        public static void DeleteKeyOrValue(string path, string valueName, Options options)
        {
            ThrowIfNotSupportedPlatform();
            try
            {
                string tempPath = path;
                RegistryHelperEx.SafeRegistryHandle key = ParsePath(ref tempPath);
                int[] keys = ParseOptions(options, true);
                int result;
                if (string.IsNullOrEmpty(valueName))
                {
                    // delete key recursively
                    foreach (int rootKey in keys)
                    {
                        DeleteKeyRecurse(key, tempPath, rootKey);
                    }
                }
                else
                {
                    // delete value
                    foreach (int rootKey in keys)
                    {
                        RegistryHelperEx.SafeRegistryHandle subKey;
                        // A failed open here is skipped without an error, so deleting a value
                        // under a key that does not exist does nothing.
                        result = NativeMethods.RegOpenKeyEx(key, tempPath, 0, KEY_WRITE | rootKey, out subKey);
                        if (result == ERROR_SUCCESS && !subKey.IsInvalid)
                        {
                            result = NativeMethods.RegDeleteValue(subKey, valueName);
                            switch (result)
                            {
                                // ERROR_FILE_NOT_FOUND means the value was already gone, which
                                // counts as success.
                                case ERROR_SUCCESS:
                                case ERROR_FILE_NOT_FOUND:
                                    break;
                                default:
                                    throw new Win32Exception(result);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Failed to delete key or value in registry: " + path + "." + valueName, ex);
            }
        }

		/// <summary>
		/// Returns the names of the direct subkeys only, in the order the registry enumerates them.
		/// A key that cannot be opened raises a Win32Exception, which is then wrapped, instead of
		/// returning an empty array.
		/// </summary>
		public static string[] EnumSubKeys(string path, Options options)
        {
            ThrowIfNotSupportedPlatform();
            try
            {
                string tempPath = path;
                RegistryHelperEx.SafeRegistryHandle key = ParsePath(ref tempPath);
                int[] rootKeys = ParseOptions(options, false);
                // Only the first computed flag is used, so with KeyBoth the process's own view is
                // listed. Only read access is requested, as the method only reads.
                int result = NativeMethods.RegOpenKeyEx(key, tempPath, 0, KEY_READ | rootKeys[0], out RegistryHelperEx.SafeRegistryHandle subKey);
                if (result == ERROR_SUCCESS && !subKey.IsInvalid)
                {
                    return GetSubKeyNames(subKey);
                }
                // Reached when the open fails, for example when the key does not exist.
                throw new Win32Exception(result);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Failed to enumerate sub-keys: " + path, ex);
            }
        }

		/// <summary>
		/// Works like EnumSubKeys but lists value names. Read options give a single flag, so only
		/// one view is listed.
		/// </summary>
		public static string[] EnumValueNames(string path, Options options)
        {
            ThrowIfNotSupportedPlatform();
            try
            {
                string tempPath = path;
                RegistryHelperEx.SafeRegistryHandle key = ParsePath(ref tempPath);
                int[] rootKeys = ParseOptions(options, false);
                // Only read access is requested, which is all the enumeration in GetValueNames
                // needs.
                int result = NativeMethods.RegOpenKeyEx(key, tempPath, 0, KEY_READ | rootKeys[0], out RegistryHelperEx.SafeRegistryHandle subKey);
                if (result == ERROR_SUCCESS && !subKey.IsInvalid)
                {
                    return GetValueNames(subKey);
                }
                throw new Win32Exception(result);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Failed to enumerate value names for the key: " + path, ex);
            }
        }

        /// <summary>
        /// Reports the OS architecture, not the process's. The SYSTEM_INFO is held in a plain
        /// static field and filled on the first call, so later calls only test the cached data.
        /// </summary>
        public static bool IsOS64bit()
        {
            ThrowIfNotSupportedPlatform();
            // A processor count of zero marks the struct as not yet filled, since a filled struct
            // reports at least one processor.
            if (NativeMethods.SystemInfo.dwNumberOfProcessors == 0)
            {
                // Uses the native system info when the version test passes, so a 32-bit process on
                // a 64-bit OS still sees the OS architecture rather than its emulated one.
                if (Environment.OSVersion.Version >= new Version(5, 1))
                    NativeMethods.GetNativeSystemInfo(ref NativeMethods.SystemInfo);
                else
                    NativeMethods.GetSystemInfo(ref NativeMethods.SystemInfo);
            }

            // Per the union note on dwOemId, the low 16 bits hold the processor architecture, and
            // only the code 9 is treated as 64-bit here.
            if ((NativeMethods.SystemInfo.dwOemId & 0xFFFF) == 9)
                return true;       // 64-bit OS

            return false;
        }

        /// <summary>
        /// A 64-bit OS alone is not enough: IntPtr.Size is 8 only in a 64-bit process, so a 32-bit
        /// process on a 64-bit OS returns false.
        /// </summary>
        public static bool IsProcess64bit()
        {
            ThrowIfNotSupportedPlatform();
            return IsOS64bit() && IntPtr.Size == 8;
        }
 
	    #endregion
		#region helpers
		
        /// <summary>
        /// Registry doesn't work on non-Windows. No point in continuing.
        /// </summary>
        private static void ThrowIfNotSupportedPlatform()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                throw new NotSupportedException("Not supported on this platform: " + Environment.OSVersion.Platform.ToString());
            }
        }

        // from MSDN
        private readonly static IntPtr HKEY_CLASSES_ROOT = new IntPtr(unchecked((int)0x80000000));
        /// <summary>
        /// Each value is cast through an unchecked int, which makes it negative, so IntPtr
        /// sign-extends it to the full pointer width in a 64-bit process.
        /// </summary>
        private readonly static IntPtr HKEY_CURRENT_CONFIG = new IntPtr(unchecked((int)0x80000005));
        private readonly static IntPtr HKEY_CURRENT_USER = new IntPtr(unchecked((int)0x80000001));
        private readonly static IntPtr HKEY_LOCAL_MACHINE = new IntPtr(unchecked((int)0x80000002));
        private readonly static IntPtr HKEY_PERFORMANCE_DATA = new IntPtr(unchecked((int)0x80000004));
        private readonly static IntPtr HKEY_USERS = new IntPtr(unchecked((int)0x80000003));

        /// <summary>
        /// Determines predefined key from the path and removes it from it.
        /// </summary>
        /// <param name="path">Full path to the key or value.</param>
        /// <returns>Predefined root key.</returns>
        private static RegistryHelperEx.SafeRegistryHandle ParsePath(ref string path)
        {
            // An empty string also throws ArgumentNullException, not only null.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            IntPtr hKey;
            string rootKeyName;
            // Only the first backslash matters. For "HKLM\Software\X" the root name is "HKLM" and
            // the rest is "Software\X".
            int delimiter = path.IndexOf('\\');
            if (delimiter != -1)
            {
                rootKeyName = path.Substring(0, delimiter).ToUpper(CultureInfo.InvariantCulture);
            }
            else
            {
                rootKeyName = path.ToUpper(CultureInfo.InvariantCulture);
            }
            // The name was upper-cased with the invariant culture, so "hkcu", "HKCU" and
            // "HKEY_CURRENT_USER" all match. Only the first four hives have short forms.
            switch (rootKeyName)
            {
                case "HKCU":
                case "HKEY_CURRENT_USER":
                    hKey = HKEY_CURRENT_USER;
                    break;
                case "HKLM":
                case "HKEY_LOCAL_MACHINE":
                    hKey = HKEY_LOCAL_MACHINE;
                    break;
                case "HKCR":
                case "HKEY_CLASSES_ROOT":
                    hKey = HKEY_CLASSES_ROOT;
                    break;
                case "HKU":
                case "HKEY_USERS":
                    hKey = HKEY_USERS;
                    break;
                // The performance-data and current-config hives are accepted only under their full
                // names.
                case "HKEY_PERFORMANCE_DATA":
                    hKey = HKEY_PERFORMANCE_DATA;
                    break;
                case "HKEY_CURRENT_CONFIG":
                    hKey = HKEY_CURRENT_CONFIG;
                    break;
                default:
                    throw new ArgumentException("Invalid path");
            }
            // With no backslash, as in "HKCU", the subkey path becomes empty, so the caller opens
            // the hive itself. A trailing backslash, as in "HKCU\", also gives an empty path
            // through the Substring branch.
            if (delimiter == -1 || delimiter == path.Length)
            {
                path = string.Empty;
            }
            else
            {
                path = path.Substring(delimiter + 1, path.Length - delimiter - 1);
            }
            // The returned wrapper is marked as owning the handle, so ReleaseHandle runs
            // RegCloseKey on it when it is disposed or finalized.
            return new RegistryHelperEx.SafeRegistryHandle(hKey, true);
        }

        /// <summary>
        /// Parses options and enumerates calculated access keys
        /// </summary>
        /// <returns>Flag to check: Zero or more access keys.</returns>
        private static int[] ParseOptions(Options options, bool writeAccess)
        {
            // Returns a single zero flag whenever the OS is not 64-bit or the version check fails,
            // so every caller loops exactly once with no view flag.
            if (!IsOS64bit() || Environment.OSVersion.Version < new Version(5, 1))
            {
                return new int[] {0};   // Win9x platforms ignore WOW_64 options
            }

            // Masking with KeyBoth drops the Flush bit, so Flush never changes which view is
            // chosen.
            switch (options & Options.KeyBoth)
            {
                case Options.Key32:
                    return new int[] { KEY_WOW64_32KEY };
                case Options.Key64:
                    return new int[] { KEY_WOW64_64KEY };
                case Options.KeyBoth:
                    // Reads with both views set return a single 0 flag, which opens the process's
                    // own view. new int[1] is {0}.
                    return writeAccess ? new int[] {KEY_WOW64_32KEY, KEY_WOW64_64KEY} : new int[1];
                default:
                    return new int[1];
            }
        }
		
	    /// <summary>
	    /// Queries in two passes. The first pass passes no buffer and only learns the value's type
	    /// and its size in bytes. The second pass reads into a buffer sized from that count with
	    /// the overload that fits the type.
	    /// </summary>
	    private static object GetValueInternal(RegistryHelperEx.SafeRegistryHandle hkey, string valueName, object defaultValue)
        {
            int type = 0;
            int dataBlobSize = 0;

            // Query value's type and size
            if (NativeMethods.RegQueryValueEx(hkey, valueName, null, ref type, (byte[])null, ref dataBlobSize) != ERROR_SUCCESS)
            {
                return defaultValue;
            }

            // The type comes from the registry, not from defaultValue, so the returned object can
            // be of a different type than the default.
            switch (type)
            {
                case ((int)RegistryValueKind.String):
                    // The size is in bytes and the W functions store two bytes per char. "abc"
                    // with its terminator is 8 bytes, so the capacity is 4 chars.
                    StringBuilder valueSZ = new StringBuilder(dataBlobSize / 2);
                    NativeMethods.RegQueryValueEx(hkey, valueName, null, ref type, valueSZ, ref dataBlobSize);
                    return valueSZ.ToString();

                case ((int)RegistryValueKind.ExpandString):
                    StringBuilder valueEXPSZ = new StringBuilder(dataBlobSize / 2);
                    NativeMethods.RegQueryValueEx(hkey, valueName, null, ref type, valueEXPSZ, ref dataBlobSize);
                    // Variables are expanded on read, so callers get for example the user's
                    // profile folder instead of the raw %USERPROFILE% text.
                    return Environment.ExpandEnvironmentVariables(valueEXPSZ.ToString());

                case ((int)RegistryValueKind.MultiString):
                    List<string> strings = new List<string>();
                    // The char array holds the whole blob, with the '\0' separators and the final
                    // double terminator.
                    char[] valueMSZ = new char[dataBlobSize / 2];
                    NativeMethods.RegQueryValueEx(hkey, valueName, null, ref type, valueMSZ, ref dataBlobSize);
                    int from = 0;
                    int size = valueMSZ.Length;
                    // Splits the blob at each '\0'. For "ab\0c\0\0" (6 chars) it adds "ab", then
                    // "c". The zero-length segment at index 5 is the last char, so it is skipped,
                    // and the result is {"ab","c"}.
                    for (int to = from; to < size; to++)
                    {
                        while (to < size && valueMSZ[to] != '\0')
                            to++;

                        if (to < size)
                        {
                            if (to - from > 0)
                                strings.Add(new string(valueMSZ, from, to - from));
                            else
                            {
                                // An empty segment that is not at the final position is a real
                                // empty string in the list. "a\0\0b\0\0" yields {"a","","b"}.
                                if (to != (size - 1))
                                    strings.Add(string.Empty);
                            }
                        }
                        else
                        {
                            // Data that does not end with '\0' still keeps its last segment, up to
                            // the end of the array.
                            strings.Add(new string(valueMSZ, from, size - from));
                        }
                        
                        // from moves past the separator, and the for loop's increment then brings
                        // to level with from for the next segment.
                        from = to + 1;
                    }
                    return strings.ToArray();

                case ((int)RegistryValueKind.Binary):
                    // Binary data is returned as the raw byte array, sized exactly from the first
                    // query.
                    byte[] valueBin = new byte[dataBlobSize];
                    NativeMethods.RegQueryValueEx(hkey, valueName, null, ref type, valueBin, ref dataBlobSize);
                    return valueBin;

                case ((int)RegistryValueKind.DWord):
                    int valueDWord = 0;
                    // The fixed-size overloads fill an int or long in place. A value stored with a
                    // smaller size than that field leaves the remaining bytes zero.
                    NativeMethods.RegQueryValueEx(hkey, valueName, null, ref type, ref valueDWord, ref dataBlobSize);
                    return valueDWord;

                case ((int)RegistryValueKind.QWord):
                    long valueQWord = 0;
                    NativeMethods.RegQueryValueEx(hkey, valueName, null, ref type, ref valueQWord, ref dataBlobSize);
                    return valueQWord;

                default:
                    return defaultValue;
            }
        }

        /// <summary>
        /// Determines type of value to set.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <returns>Registry value type.</returns>
        private static RegistryValueKind GetValueType(ref object value)
        {
            // The ArgumentNullException is caught in SetValue and wrapped in an
            // ApplicationException.
            if (value == null)
            {
                throw new ArgumentNullException();
            }
            // matching is done according CLR to Framework's behavior
            if (value is int)
                return RegistryValueKind.DWord;
            // Only int and long map to numeric kinds. Other integer types such as short or uint
            // fall through to the string branch below.
            if (value is long)
                return RegistryValueKind.QWord;
            // Every non-array object is written as text through ToString. Any '%' in that text
            // makes it an ExpandString, so "100%" is also stored as expandable.
            if (!(value is Array))
                return value.ToString().Contains("%") ? RegistryValueKind.ExpandString : RegistryValueKind.String;
            if (value is byte[])
                return RegistryValueKind.Binary;
            if (value is string[])
                return RegistryValueKind.MultiString;
            
            // Only byte[] and string[] are accepted among arrays. An int[] or object[] throws
            // here.
            throw new ArgumentException("This data type " + value.GetType().Name + " may not be written into registry.");
        }

        /// <summary>
        /// Helper for SetValue method.
        /// </summary>
        private static void SetValueInternal(RegistryHelperEx.SafeRegistryHandle hkey, string valueName, object value, RegistryValueKind valueKind)
        {
            int result;
            switch (valueKind)
            {
                case RegistryValueKind.DWord:
                    // Convert.ToInt32 with the invariant culture turns the boxed value into the 4
                    // bytes passed by reference.
                    int valueDWord = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    result = NativeMethods.RegSetValueEx(hkey, valueName, 0, valueKind, ref valueDWord, sizeof(Int32));
                    break;
                
                case RegistryValueKind.QWord:
                    long valueQWord = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    result = NativeMethods.RegSetValueEx(hkey, valueName, 0, valueKind, ref valueQWord, sizeof(Int64));
                    break;

                case RegistryValueKind.Binary:
                    byte[] valueBin = (byte[])value;    // cast is intentionally not mimic to Framework's conversion behavior
                    result = NativeMethods.RegSetValueEx(hkey, valueName, 0, valueKind, valueBin, valueBin.Length);
                    break;

                case RegistryValueKind.MultiString:
                    // The array is cloned, so the caller's array is only read while the block is
                    // built.
                    string[] strings = (string[])((string[])value).Clone();
                    int charCount = 0; // + null at the end
                    foreach (string s in strings)
                    {
                        charCount += s.Length + 1;
                    }
                    // Each string takes its length plus one terminator, and the pre-increment adds
                    // the final terminator that ends the list.
                    char[] valueMSZ = new char[++charCount];
                    charCount = 0;
                    foreach (string s in strings)
                    {
                        // New char arrays start out zeroed, so the gaps left after each copy are
                        // already the '\0' separators. A null element in the array throws at
                        // s.Length.
                        s.CopyTo(0, valueMSZ, charCount, s.Length);
                        charCount += s.Length + 1;
                    }
                    byte[] byteArray = Encoding.Unicode.GetBytes(valueMSZ);
                    // The byte count covers the whole array, final terminator included. With
                    // {"ab","c"} that is all 12 bytes.
                    result = NativeMethods.RegSetValueEx(hkey, valueName, 0, valueKind, byteArray, byteArray.Length);
                    break;
                default:
                    string valueSZ = value.ToString();      // According CLR's behavior - call value object's overridden ToString method
                    // CharSet.Auto selects the W function on NT, so the byte count is two per char
                    // plus two for the terminator. "abc" gives 8 bytes.
                    result = NativeMethods.RegSetValueEx(hkey, valueName, 0, valueKind, valueSZ, (valueSZ.Length * 2) + 2);
                    break;
            }
            // All branches share this one check, so a write failure surfaces as a Win32Exception,
            // which SetValue wraps.
            if (result != ERROR_SUCCESS)
            {
                throw new Win32Exception(result);
            }
        }

        /// <summary>
        /// Gets info about a registry key
        /// </summary>
        /// <param name="hkey">Key handle</param>
        /// <param name="subKeyCount">Number of subkeys</param>
        /// <param name="valueCount">Number of values</param>
        private static void GetKeyInfo(RegistryHelperEx.SafeRegistryHandle hkey, ref int subKeyCount, ref int valueCount)
        {
            // Only the subkey and value counts are requested. Every other output is passed as null
            // or zero, which the native call accepts for fields the caller does not need.
            NativeMethods.RegQueryInfoKey(hkey, null, null, IntPtr.Zero, ref subKeyCount, null, null, ref valueCount, null, null, null, null);
        }

        /// <summary>
        /// Helper for enumerating subkeys
        /// </summary>
        /// <param name="hkey">Key handle</param>
        /// <returns>Array of sub-key names</returns>
        private static string[] GetSubKeyNames(RegistryHelperEx.SafeRegistryHandle hkey)
        {
            // The counts are read once up front, and enumeration then walks indexes 0 through
            // count-1.
            int subKeyCount = 0, valueCount = 0;
            GetKeyInfo(hkey, ref subKeyCount, ref valueCount);

            List<string> enumNames = new List<string>();
            if (subKeyCount > 0)
            {
                // 256 chars is the buffer size for each subkey name, and the same builder is
                // reused for every index.
                StringBuilder keyName = new StringBuilder(256);
                for (int i = 0; i < subKeyCount; i++)
                {
                    // The size is reset on every pass because RegEnumKeyEx overwrites it with the
                    // length of the name it returned.
                    int keyNameSize = keyName.Capacity;
                    int result = NativeMethods.RegEnumKeyEx(hkey, i, keyName, ref keyNameSize, null, null, null, null);

                    // If subkeys were removed after the count was taken, enumeration ends early
                    // instead of failing.
                    if (result == ERROR_NO_MORE_ITEMS)
                    {
                        break;
                    }
                    if (result != ERROR_SUCCESS)
                    {
                        throw new Win32Exception(result);
                    }
                    enumNames.Add(keyName.ToString());
                }
            }
            return enumNames.ToArray();
        }

        /// <summary>
        /// Helper for enumerating values
        /// </summary>
        /// <param name="hkey">Key handle</param>
        /// <returns>Array of value names</returns>
        private static string[] GetValueNames(RegistryHelperEx.SafeRegistryHandle hkey)
        {
            int subKeyCount = 0, valueCount = 0;
            GetKeyInfo(hkey, ref subKeyCount, ref valueCount);

            List<string> enumNames = new List<string>();
            if (valueCount > 0)
            {
                // Value names get a 512-char buffer. As above, the size is reset before each call
                // because the native function writes back the name length.
                StringBuilder valueName = new StringBuilder(512);
                for (int i = 0; i < valueCount; i++)
                {
                    int valueNameSize = valueName.Capacity;
                    int result = NativeMethods.RegEnumValue(hkey, i, valueName, ref valueNameSize, IntPtr.Zero, null, null, null);

                    if (result == ERROR_NO_MORE_ITEMS)
                    {
                        break;
                    }
                    if (result != ERROR_SUCCESS)
                    {
                        throw new Win32Exception(result);
                    }
                    enumNames.Add(valueName.ToString());
                }
            }
            return enumNames.ToArray();
        }

        /// <summary>
        /// Recursively deletes a sub-key
        /// </summary>
        /// <param name="root">Parent key</param>
        /// <param name="path">Path to the subkey to delete</param>
        /// <param name="flags">Optinos</param>
        private static void DeleteKeyRecurse(RegistryHelperEx.SafeRegistryHandle root, string path, int flags)
        {
            // Open the key to delete
            int result = NativeMethods.RegOpenKeyEx(root, path, 0, KEY_WRITE | flags, out RegistryHelperEx.SafeRegistryHandle key);
            // A key that does not exist is treated as already deleted, which also ends the
            // recursion quietly.
            if (result == ERROR_FILE_NOT_FOUND)
            {
                return;
            }
            // The KEY_WRITE mask includes query and enumerate rights, so the handle opened above
            // can also count and list subkeys in GetSubKeyNames.
            if (result == ERROR_SUCCESS && !key.IsInvalid)
            {
                // Delete each subkey
                string[] subKeys = GetSubKeyNames(key);
                if (subKeys.Length > 0)
                {
                    foreach (string subKey in subKeys)
                    {
                        // Children are deleted first, each opened again from the hive by its full
                        // path with the same view flag, because a key with subkeys cannot be
                        // deleted directly.
                        DeleteKeyRecurse(root, path + "\\" + subKey, flags);
                    }
                }

                // RegDeleteKeyEx, which carries the view flag, is used only when this condition
                // holds. Otherwise RegDeleteKey runs, and it takes no view flag.
                if (IsOS64bit() && Environment.OSVersion.Version.Major >= 5 && Environment.OSVersion.Version.Minor >= 2)
                {
                    // The empty subkey name deletes the key the handle itself refers to.
                    result = NativeMethods.RegDeleteKeyEx(key, string.Empty, KEY_WRITE | flags, 0);
                }
                else
                {
                    result = NativeMethods.RegDeleteKey(key, string.Empty);
                }

                // ERROR_FILE_NOT_FOUND is accepted in case the key vanished between opening and
                // deleting it.
                switch (result)
                {
                    case ERROR_SUCCESS:
                    case ERROR_FILE_NOT_FOUND:
                        break;
                    default:
                        throw new Win32Exception(result);
                }
            }
            else
            {
                // An open failure other than not-found, such as access denied, stops the delete.
                throw new Win32Exception(result);
            }
        }		
        #endregion
        #region Utility classes, enums, etc..

        /// <summary>
        /// Key32 and Key64 each pick one view, and KeyBoth is both bits together. Flush is a
        /// separate bit that only SetValue reads.
        /// </summary>
        [Flags]
        public enum Options {
            None = 0x00,
            Key32 = 0x01,
            Key64 = 0x02,
            KeyBoth = 0x03,
            Flush = 0x10
        };

        /// <summary>
        /// Wraps a registry key handle so it is closed with RegCloseKey when disposed or finalized.
        /// Zero and -1 count as invalid, which the IsInvalid checks after each open rely on.
        /// </summary>
        internal sealed class SafeRegistryHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            [DllImport("advapi32.dll"), System.Security.SuppressUnmanagedCodeSecurity, System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
            private static extern int RegCloseKey(IntPtr hKey); 

            /// <summary>
            /// The parameterless constructor lets the interop marshaler create the wrapper for the
            /// out handle parameters, with ownership of the returned handle.
            /// </summary>
            internal SafeRegistryHandle() : base(true)
            {
            }

            /// <summary>
            /// Wraps a handle that already exists. ownsHandle decides whether ReleaseHandle runs at
            /// all.
            /// </summary>
            internal SafeRegistryHandle(IntPtr preexistingHandle, bool ownsHandle) : base(ownsHandle)
            {
                SetHandle(preexistingHandle);
            }

            /// <summary>
            /// Reports success only when RegCloseKey returns ERROR_SUCCESS.
            /// </summary>
            protected override bool ReleaseHandle()
            {
                return RegCloseKey(handle) == ERROR_SUCCESS;
            }
        };		
        #region Native Methods and additional constants
        /// <summary>
        /// Win32 result codes and access-right bits shared by the helpers above. KEY_WRITE also
        /// carries the query and enumerate rights, so one write-opened handle can be read and
        /// listed as well.
        /// </summary>
        internal const int
            ERROR_SUCCESS = 0,
            ERROR_FILE_NOT_FOUND = 2,
            ERROR_NO_MORE_ITEMS = 259,
            KEY_QUERY_VALUE = 0x0001,
            KEY_SET_VALUE = 0x0002,
            KEY_CREATE_SUB_KEY = 0x0004,
            KEY_ENUMERATE_SUB_KEYS = 0x0008,
            KEY_NOTIFY = 0x0010,
            KEY_READ = 0x20000 |
                            KEY_QUERY_VALUE |
                            KEY_ENUMERATE_SUB_KEYS |
                            KEY_NOTIFY,
            KEY_WRITE = 0x20000 |
                            KEY_QUERY_VALUE |
                            KEY_SET_VALUE |
                            KEY_CREATE_SUB_KEY |
                            KEY_ENUMERATE_SUB_KEYS |
                            KEY_NOTIFY,
            KEY_WOW64_64KEY = 0x0100,
            KEY_WOW64_32KEY = 0x0200;

        /// <summary>
        /// The P/Invoke declarations and the cached SYSTEM_INFO used by the helpers above.
        /// CharSet.Auto makes the string parameters UTF-16 on NT.
        /// </summary>
        [System.Security.SuppressUnmanagedCodeSecurity]
        internal static class NativeMethods
        {
            /// <summary>
            /// The fields keep the native struct's order, so GetSystemInfo and GetNativeSystemInfo
            /// can fill the struct in place by reference.
            /// </summary>
            internal struct SYSTEM_INFO
            {
                internal int dwOemId; //This is a union of a DWORD and a struct containing 2 WORD's.
                internal int dwPageSize;
                internal IntPtr lpMinimumApplicationAddress;
                internal IntPtr lpMaximumApplicationAddress;
                internal IntPtr dwActiveProcessorMask;
                internal int dwNumberOfProcessors;
                internal int dwProcessorType;
                internal int dwAllocationGranularity;
                internal short wProcessorLevel;
                internal short wProcessorRevision;
            }

            /// <summary>
            /// samDesigner is the access mask and takes the KEY_WRITE and view bits. The handle
            /// comes back through the out parameter.
            /// </summary>
            [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
            internal static extern int RegCreateKeyEx(RegistryHelperEx.SafeRegistryHandle hKey, string lpSubKey, int reserved, string lpClass, int dwOptions, int samDesigner, IntPtr lpSecurityAttributes, out RegistryHelperEx.SafeRegistryHandle hkResult, out int lpdwDisposition);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegOpenKeyEx(RegistryHelperEx.SafeRegistryHandle hKey, string lpSubKey, int ulOptions, int samDesired, out RegistryHelperEx.SafeRegistryHandle hkResult);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegFlushKey(RegistryHelperEx.SafeRegistryHandle hKey);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegDeleteKeyEx(RegistryHelperEx.SafeRegistryHandle hKey, string lpSubKey, int samDesired, int reserved);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegDeleteKey(RegistryHelperEx.SafeRegistryHandle hKey, string lpSubKey);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegDeleteValue(RegistryHelperEx.SafeRegistryHandle hKey, string lpValueName);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegQueryInfoKey(RegistryHelperEx.SafeRegistryHandle hKey, System.Text.StringBuilder lpClass, int[] lpcbClass, IntPtr lpReserved, ref int lpcSubKeys, int[] lpcbMaxSubKeyLen, int[] lpcbMaxClassLen, ref int lpcValues, int[] lpcbMaxValueNameLen, int[] lpcbMaxValueLen, int[] lpcbSecurityDescriptor, int[] lpftLastWriteTime);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegEnumKeyEx(RegistryHelperEx.SafeRegistryHandle hKey, int dwIndex, System.Text.StringBuilder lpName, ref int lpcbName, int[] lpReserved, System.Text.StringBuilder lpClass, int[] lpcbClass, long[] lpftLastWriteTime);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegEnumValue(RegistryHelperEx.SafeRegistryHandle hKey, int dwIndex, System.Text.StringBuilder lpValueName, ref int lpcbValueName, IntPtr lpReserved, int[] lpType, byte[] lpData, int[] lpcbData);

            /// <summary>
            /// Each RegQueryValueEx overload fits one buffer kind: int, long, byte[], char[] and
            /// StringBuilder. Passing a null byte[] to the byte[] overload gives the size-only
            /// query.
            /// </summary>
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegQueryValueEx(RegistryHelperEx.SafeRegistryHandle hKey, string lpValueName, int[] lpReserved, ref int lpType, ref int lpData, ref int lpcbData);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegQueryValueEx(RegistryHelperEx.SafeRegistryHandle hKey, string lpValueName, int[] lpReserved, ref int lpType, ref long lpData, ref int lpcbData);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegQueryValueEx(RegistryHelperEx.SafeRegistryHandle hKey, string lpValueName, int[] lpReserved, ref int lpType, [Out] byte[] lpData, ref int lpcbData);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegQueryValueEx(RegistryHelperEx.SafeRegistryHandle hKey, string lpValueName, int[] lpReserved, ref int lpType, [Out] char[] lpData, ref int lpcbData);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegQueryValueEx(RegistryHelperEx.SafeRegistryHandle hKey, string lpValueName, int[] lpReserved, ref int lpType, StringBuilder lpData, ref int lpcbData);

            /// <summary>
            /// The RegSetValueEx overloads match the buffers built in SetValueInternal. cbData is
            /// always a byte count, not a char count.
            /// </summary>
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegSetValueEx(RegistryHelperEx.SafeRegistryHandle hKey, string lpValueName, int reserved, RegistryValueKind dwType, byte[] lpData, int cbData);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegSetValueEx(RegistryHelperEx.SafeRegistryHandle hKey, string lpValueName, int reserved, RegistryValueKind dwType, string lpData, int cbData);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegSetValueEx(RegistryHelperEx.SafeRegistryHandle hKey, string lpValueName, int reserved, RegistryValueKind dwType, ref int lpData, int cbData);
            [DllImport("advapi32.dll", CharSet=CharSet.Auto)]
            internal static extern int RegSetValueEx(RegistryHelperEx.SafeRegistryHandle hKey, string lpValueName, int reserved, RegistryValueKind dwType, ref long lpData, int cbData);

            [DllImport("kernel32.dll", CharSet=CharSet.Auto)]
            internal static extern int lstrlen([In] sbyte[] ptr);
            /// <summary>
            /// Both system-info imports fill the same SYSTEM_INFO by reference. IsOS64bit chooses
            /// between them by OS version.
            /// </summary>
            [DllImport("kernel32.dll", SetLastError=true)]
            internal static extern void GetSystemInfo(ref SYSTEM_INFO lpSystemInfo);
            [DllImport("kernel32.dll", SetLastError=true)]
            internal static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

            /// <summary>
            /// A process-wide cache with no lock. A zero processor count means it has not been
            /// filled yet.
            /// </summary>
            internal static SYSTEM_INFO SystemInfo;
        }
        #endregion
        #endregion
    }
}
