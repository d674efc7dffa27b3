/*
 * Static helpers that read, store, validate and remove licenses and connect to the activation web
 * services. License files hold base64 text, optionally escaped and split by '|', and are decoded
 * with LicenseBinaryFormatter; a SHA-1 fingerprint of the raw file is checked against the store's
 * blacklist before any decoding. Stored licenses come from the store that
 * SingletonLicenseStoreFactory creates and pass through expiry and cumulative-maintenance rules
 * before callers see them. Product resource assemblies and build timestamps are found through
 * registry paths under RegRoot. Service clients first adjust Microsoft.Web.Services3 settings
 * through DoServiceSetup and then get a fresh SecurityPolicy, a server certificate token and
 * optional proxy settings.
 */
#region

using System;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Configuration;
using Microsoft.Web.Services3.Design;
using Microsoft.Web.Services3.Security;
using Microsoft.Web.Services3.Security.Configuration;
using Microsoft.Web.Services3.Security.Tokens;

using Microsoft.Win32;

using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.LARW;
using ValteMex.Licensing.Framework.OfflineActivation;
using ValteMex.Licensing.Framework.Store;

#endregion

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Has no instance state: every member is static, so the helpers can be called in any order,
    /// and the only state shared between calls lives in the license store, the registry and the
    /// Microsoft.Web.Services3 configuration.
    /// </summary>
    internal class Utility
    {
        #region Members

        /// <summary>
        /// File name of the resources assembly; it is appended to the folder next to this assembly
        /// or to a folder read from the registry.
        /// </summary>
        public const string RESOURCE_ASSMEMBLY_NAME = "ValteMex.Licensing.Framework.Resources.dll";
        /// <summary>
        /// Composite format whose {0} is the product name; TryLookupProductTimestamp uses the
        /// result as a file search pattern in the product's folder.
        /// </summary>
        public const string PRODUCT_LICENSOR_FORMAT = "valtemex.{0}.licensor.exe";
        /// <summary>
        /// Default endpoint for GetReliableServiceGen3Client; the user-level SW_LICENSING_ENDPOINT
        /// environment variable replaces it when that variable is set.
        /// </summary>
        private const string ReliableServiceUrl = "http://licenseserver.example/Licensing/larw3td.svc/larw";
        /// <summary>
        /// Endpoint for GetUnreliableServiceGen3Client, which has no environment override.
        /// </summary>
        private const string UnreliableServiceUrl = "http://licensestatusserver.example/Licensing/larw3td.svc/larw";

        #endregion

        internal static String RegRoot
        {
            get
            {
                // A 64-bit process (pointer size 8) reads the 32-bit registry view through the
                // Wow6432Node path, so both process types reach the same keys.
                return IntPtr.Size == 8 ? @"SOFTWARE\Wow6432Node\Valtemex\Licensing" : @"SOFTWARE\Valtemex\Licensing";
            }
        }

        internal static ILicense[] GetProductLicenses(String product, int licenseVersion)
        {
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }
            // Results are appended in the order of licenseTypes: EvalExtension, then Evaluation,
            // FreeTool and Commercial.
            var licenses = new List<ILicense>(5);
            var storage = new SingletonLicenseStoreFactory().CreateLicenseStore();
            var licenseTypes = new List<LicenseType>(6);
            licenseTypes.Add(LicenseType.EvalExtension);
            licenseTypes.Add(LicenseType.Evaluation);
            licenseTypes.Add(LicenseType.FreeTool);
            licenseTypes.Add(LicenseType.Commercial);
            // Each type is read and filtered on its own, so GetValidLicenses computes the
            // cumulative maintenance minimum separately for each type group.
            foreach (var licType in licenseTypes)
            {
                try
                {
                    var lics = storage.RetrieveLicenses(product, licenseVersion, licType);
                    // An empty result is turned into ProductLicenseNotFoundException and caught
                    // just below, so a missing type is skipped just like a store failure, and the
                    // other types are still read.
                    if (lics.Count == 0)
                    {
                        throw new ProductLicenseNotFoundException(product, licenseVersion, ErrorCode.LicenseNotFound);
                    }
                    licenses.AddRange(GetValidLicenses(lics.Values));
                } catch(LicenseStoreException)
                {
                   
                } catch(ProductLicenseNotFoundException)
                {
                    
                }
            }
            // Returns an empty array when no type yields licenses; this method never throws for
            // missing licenses.
            return licenses.ToArray();
        }

        /// <summary>
        /// Keeps the licenses that ValidateLicensePredicate accepts and aligns their maintenance
        /// dates; the license objects are changed in place, so callers holding them see the new
        /// MaintenanceExpiration.
        /// </summary>
        internal static IList<ILicense> GetValidLicenses(IList<ILicense> licenses)
        {
            var validLicenses = new List<ILicense>();
            // MaxValue marks that no valid cumulative license has been seen yet.
            var minMaintenanceDate = DateTime.MaxValue;
            foreach (var license in licenses)
            {
                if (ValidateLicensePredicate(license))
                {
                    if (IsCumulativeLicense(license)&& minMaintenanceDate > license.MaintenanceExpiration)
                    {
                        minMaintenanceDate = license.MaintenanceExpiration;
                    }
                    validLicenses.Add(license);
                }
            }
            // If at least one valid cumulative license was found, every valid license, cumulative
            // or not, gets the earliest maintenance date. For example, two valid cumulative
            // licenses whose maintenance ends at different times both end up with the earlier end.
            if (minMaintenanceDate != DateTime.MaxValue)
            {
                foreach (var license in validLicenses)
                {
                    license.MaintenanceExpiration = minMaintenanceDate;
                }
            }
            // no valid licenses found but we have expired one
            if (validLicenses.Count == 0 && licenses.Count>0)
            {
                // When every license has expired, the first input license is returned anyway, so
                // callers can tell that a license exists but has expired. An empty input gives an
                // empty result.
                validLicenses.Add(licenses[0]);
            }
            return validLicenses;
        }

        internal static bool ValidateLicensePredicate(ILicense license)
        {
            if (license == null)
                throw new ArgumentNullException("license");

            // DateTime.MaxValue means the license never expires.
            if (license.AbsoluteExpirationDate == DateTime.MaxValue)
                return true;

            // Compares against local time; the license stops being valid at its expiration instant
            // itself, not after it.
            if (DateTime.Now >= license.AbsoluteExpirationDate)
                return false;

            return true;
        }
        
        internal static bool CommercialLicensePrediate(ILicense license)
        {
            if (license == null)
                throw new ArgumentNullException("license");

            return license.LicenseType == LicenseType.Commercial;
        }

        internal static ILicense[] FilterLicenses(ILicense[] licenses, Predicate<ILicense> filterPredicate)
        {
            if (licenses == null)
            {
                throw new ArgumentNullException("licenses");
            }
            if (filterPredicate == null)
            {
                throw new ArgumentNullException("filterPredicate");
            }
           

            // Array.FindAll returns a new array, which is empty when nothing matches; the input
            // array is not changed.
            return Array.FindAll(licenses, filterPredicate);
        }

        internal static ILicense GetLicenseFromFile(String fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            // ExitsLicenseFile looks for the name relative to this assembly's folder, while
            // File.OpenText below resolves it against the current directory; for a rooted path
            // both mean the same file.
            if (!ExitsLicenseFile(fileName))
            {
                throw new FileNotFoundException(fileName);
            }
            ILicense license = null;
            using (var file = File.OpenText(fileName))
            {
                var data = file.ReadToEnd();
                // The whole file is one base64 string; text that is not valid base64 makes
                // Convert.FromBase64String throw FormatException, which propagates.
                var binary = Convert.FromBase64String(data);
                license = GetLicenseFromByteArray(binary);
            }

            return license;
        }

        internal static bool IsLicFileOnBlacklist(string fileName)
        {
            try
            {
                // The fingerprint is computed over the raw file bytes, before any unescaping, so
                // the same text counts as the same file whatever encoding the file uses.
                var fingerprint = GetLicFileFingerprint(fileName);
                var dao = new LicenseStoreDAL();
                return dao.IsLicenseOnBlacklist(fingerprint);
            }
            catch (Exception)
            {
                // blacklist table might not be updated, if error occurs assume that license is not blacklisted
            }
            // Any failure, including a file that cannot be read, is reported as not blacklisted.
            return false;
        }

        internal static string GetLicFileFingerprint(string fileName)
        {
            var text = File.ReadAllBytes(fileName);
            // Returns the base64 SHA-1 hash of the file bytes, the same form that
            // IsLicFileOnBlacklist looks up.
            return GetFingerprint(text);
        }

        internal static void AddLicFileToBlacklist(string licenseSignature)
        {
            var dao = new LicenseStoreDAL();
            // The given string is stored as the blacklist entry unchanged; to match
            // IsLicFileOnBlacklist it has to be in the form that GetLicFileFingerprint produces.
            dao.AddBlacklistItem(licenseSignature);
        }

        internal static List<ILicense> GetLicensesFromFile(String fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            if (!ExitsLicenseFile(fileName))
            {
                throw new FileNotFoundException(fileName);
            }
            // The blacklist check runs before the file is decoded, so a blacklisted file fails
            // with LicenseFoundOnBlacklist even if its content is malformed.
            if (IsLicFileOnBlacklist(fileName))
            {
                Logger.Log.ErrorFormat(
                    "License file has been already used. It is possible to activate license only once. Get a new license file from the Customer Portal website.");
                throw new LicenseStoreException("", ErrorCode.LicenseFoundOnBlacklist);
            }
            var licenses = new List<ILicense>();
            string data;
            using (var file = File.OpenText(fileName))
            {
                data = file.ReadToEnd();
            }
            // Auto-negotiation: check is base64 encoding specified in the URL Message Protocol spec was used 
            try
            {
                // If unescaping throws, data keeps the raw file text and is decoded as plain
                // base64 below.
                var unescapedData = UmidToolkit.UnescapeLicense(data);
                data = unescapedData;
            }
            catch { /* unescaping failed. assume unescaped license */ }

            // Each '|'-separated segment is one base64 license, so "A|B" yields two licenses in
            // file order. An empty segment decodes to zero bytes and goes to the formatter, and
            // any decoding error ends the whole call.
            foreach (var s in data.Split('|'))
            {
                var binary = Convert.FromBase64String(s);
                var license = GetLicenseFromByteArray(binary);
                licenses.Add(license);
            }
            return licenses;
        }

        internal static ILicense GetLicenseFromByteArray(byte[] licenseData)
        {
            if (licenseData == null)
            {
                throw new ArgumentNullException("licenseData");
            }
            // A new formatter is created on every call; whatever Deserialize throws for bad data
            // reaches the caller.
            var binFormatter = new LicenseBinaryFormatter();
            var l = binFormatter.Deserialize(licenseData);
            return l;
        }

        internal static void InstallLicense(ILicense license, ActivationParameters activationParams)
        {
            // Passes a null previousKey, while the one-argument InstallLicense overload passes
            // string.Empty.
            InstallLicense(license, activationParams, null);
        }

        internal static void InstallLicense(ILicense license, ActivationParameters activationParams, string previousKey)
        {
            if (license == null)
                throw new ArgumentNullException("license");
            if (activationParams == null)
                throw new ArgumentNullException("activationParams");
            // Only Beta, Commercial, VolumeCommercial and MSP licenses are checked against the
            // product's release date; other types are stored without this check.
            switch (license.LicenseType)
            {
                case LicenseType.Beta:
                case LicenseType.Commercial:
                case LicenseType.VolumeCommercial:
                case LicenseType.MSP:
                    // A product released after maintenance ended is rejected; equal dates pass,
                    // which matches IsMaintenanceDateValid.
                    if (activationParams.ProductRtmDate > license.MaintenanceExpiration)
                    {
                        throw new MaintenanceExpiredException(license);
                    }
                    break;
            }
            InstallLicense(license, previousKey);
        }

        internal static void InstallLicense(ILicense license)
        {
            InstallLicense(license, string.Empty);
        }

        internal static void InstallLicense(ILicense license, string previousKey)
        {
            if (license == null)
                throw new ArgumentNullException("license");
            var store = new SingletonLicenseStoreFactory().CreateLicenseStore();
            // previousKey is handed to the store unchanged; this class only sets it to a non-null
            // key when removing a cumulative license.
            store.StoreLicense(license, previousKey);
        }

        internal static void RemoveLicense(ILicense license)
        {
            // Non-exact removal: the store deletes by product, version, type and family, whatever
            // the activation key.
            RemoveLicense(license, false);
        }

        internal static string GetFingerprint(byte[] bytes)
        {
            // SHA-1 gives 20 bytes, so the result is always a 28-character base64 string.
            using (var sha1 = new SHA1CryptoServiceProvider())
            {
                sha1.Initialize();
                var hash = sha1.ComputeHash(bytes);
                return Convert.ToBase64String(hash);
            }
        }

        internal static void RemoveLicense(ILicense license, bool exact)
        {
            RemoveLicense(license, exact, null);
        }

        internal static void RemoveLicense(ILicense license, bool exact, string fingerPrint)
        {
            if (license == null)
                throw new ArgumentNullException("license");
            var store = new SingletonLicenseStoreFactory().CreateLicenseStore();
            string previousKey = null;
            // if not exact item is required to be removed
            if (!exact)
            {
                // previousKey is still null here, so the store gets no key for a non-exact
                // removal.
                store.RemoveLicenseData(license.ProductName, license.LicenseVersion, license.LicenseType,
                                        license.LicenseFamilyId,
                                        previousKey);
                return;
            }
            // exact item is required to be deleted
            // try to find such license
            var licenses = store.RetrieveLicenses(license.ProductName, license.LicenseVersion, license.LicenseType);
            foreach (var pair in licenses)
            {
                // The stored license's signature is hashed for each candidate, including
                // candidates that the activation key check then skips.
                string currentFingerPrint = GetFingerprint(pair.Value.LicenseSignature);
                // compare actiovationKey, if differs go to next license
                if (pair.Value.ActivationKey != license.ActivationKey)
                {
                    continue;
                }
                // A null or empty fingerPrint means any candidate with the same activation key
                // matches.
                if (!string.IsNullOrEmpty(fingerPrint))
                {
                    if (fingerPrint != currentFingerPrint)
                    {
                        // go to next license in a cycle
                        continue;
                    }
                }
                // For a cumulative license the activation key is passed as previousKey so the
                // store can tell which cumulative item to remove.
                if (IsCumulativeLicense(license))
                {
                    previousKey = license.ActivationKey;
                }
                // valid item to be removed is found -> remove it
                store.RemoveLicenseData(license.ProductName, license.LicenseVersion, license.LicenseType,
                                        license.LicenseFamilyId,
                                        previousKey, fingerPrint);
                // Only the first matching entry is removed; if none matches, the method returns
                // without removing anything or reporting it.
                return;
            }
        }

        internal static Uri GetLarwEndpointUri()
        {
            Uri endpointAddress = null;
            // A client is created only to read the address that the "secure" policy yields, and it
            // is disposed right after.
            using (var serviceClient = new ActivationService())
            {
                serviceClient.SetPolicy("secure");
                endpointAddress = serviceClient.Destination.TransportAddress;
            }
            return endpointAddress;
        }

        /// <summary>
        /// Search for free tool license file
        /// </summary>
        /// <returns>True if file exists</returns>
        internal static bool FreeToolLicenseFileExists()
        {
            string trash;
            // The found path is not needed here, so it is thrown away.
            return FreeToolLicenseFileExists(out trash);
        }

        /// <summary>
        /// Search for free tool license file in ft subdirectory of the current assembly location.
        /// </summary>
        /// <param name="freeLicenseFilePath">Free tool license file path</param>
        /// <returns>True if file exists</returns>
        internal static bool FreeToolLicenseFileExists(out string freeLicenseFilePath)
        {
            freeLicenseFilePath = null;
            // search for free tool license file in the ft subdirectory of the assembly location
            var assemblyPath = Assembly.GetExecutingAssembly().Location;
            var directoryPath = Path.GetDirectoryName(assemblyPath);
            // no license sub-directory exists, no free licenses present
            var freeDirecoryPath = Path.Combine(directoryPath, "ft");
            // Without an ft folder next to this assembly there can be no free tool license.
            if (!Directory.Exists(freeDirecoryPath))
            {
                return false;
            }
            // search for any file which can contain license
            var licensefiles = Directory.GetFiles(freeDirecoryPath, "*.lic");
            if (licensefiles != null && licensefiles.Length > 0)
            {
                foreach (var licensefile in licensefiles)
                {
                    // Directory.GetFiles returns full paths, so Path.Combine with a rooted second
                    // part returns licensefile itself.
                    var fullLicensefilePath = Path.Combine(directoryPath, licensefile);
                    try
                    {
                        // The name is compared with ==, so it is ordinal and case-sensitive; .lic
                        // files with any other name are ignored.
                        if (Path.GetFileName(licensefile) == "freetool.lic")
                        {
                            // this is freetool license, not freeevaltool license, nevermind if it is valid or not
                            freeLicenseFilePath = fullLicensefilePath;
                            // assume that there is only one free license file
                            return true;
                        }
                        // there is file but not free tool file
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            // there is not any free file
            return false;
        }

        internal static string[] GetLicenseFilesInPath()
        {
            var assemblyPath = Assembly.GetExecutingAssembly().Location;
            var directoryPath = Path.GetDirectoryName(assemblyPath);
            // Searches only the folder of this assembly, not its subfolders, and returns full
            // paths; an empty array means none were found.
            return Directory.GetFiles(directoryPath, "*.lic");
        }

        internal static bool IsFreeToolLicense(ILicense license)
        {
            return IsLicenseOfType(license, EvalType.FreeTool);
        }

        internal static bool IsExtensionLicense(ILicense license)
        {
            return IsLicenseOfType(license, EvalType.EvalExtension);
        }

        private static bool IsLicenseOfType(ILicense license, EvalType type)
        {
            // A null license, or a license whose features cannot be read, gives false.
            if (license == null)
            {
               return false;
            }
            LicenseFeature[] features = null;
            try
            {
                features = Utility.GetValidLicenseFeatures(license);
            }
            catch
            {
                return false;
            }
            if (features == null || features.Length == 0)
            {
                return false;
            }
            return false;
        }

        internal static LicenseFeature[] GetValidLicenseFeatures(ILicense license)
        {
            if (license == null)
                throw new ArgumentNullException("license");
            var licenseFeatures = new List<LicenseFeature>();
            // Each feature is copied into a new LicenseFeature with its name and value, in the
            // license's own order; nothing is left out.
            foreach (IFeature feature in license.Features)
            {
                licenseFeatures.Add(new LicenseFeature(feature.Name, feature.FeatureValue));
            }
            return licenseFeatures.ToArray();
        }

        /// <summary>
        /// IsValidKeyFormat ensures that activationKey contains only letters and digits and is 32 chars long.
        /// Any '-' characters are removed before the tests, therefore xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx is equal to 
        /// xxx-xxx-xxxxx-xxxx-xxxxxxxxxxxxxxx
        /// </summary>
        /// <param name="activationKeyString"></param>
        /// <returns></returns>
        internal static bool IsValidKeyFormat(String activationKeyString)
        {
            if(activationKeyString==null)
            {
                return false;
            }
            // remove '-' char if it is present
            if (activationKeyString.Contains("-"))
            {
                // Every dash is removed wherever it is, so dashes split the key into groups
                // without counting toward the length.
                activationKeyString = activationKeyString.Replace("-", "");
            }
            // test length
            if(activationKeyString.Length!=32)
            {
                return false;
            }
            // not valid character at all
            var arr = activationKeyString.ToCharArray();
            // Char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII, and
            // lower-case as well as upper-case letters.
            foreach (var c in arr)
            {
                if (!Char.IsLetterOrDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Tests if license file exists on path of the current assembly
        /// </summary>
        /// <param name="filename">license file name</param>
        /// <returns>True if license file exists</returns>
        internal static bool ExitsLicenseFile(String filename)
        {
            String startup = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // A relative name is looked up in this assembly's folder; a rooted name makes
            // Path.Combine return that name, so that exact path is checked.
            return File.Exists(Path.Combine(startup, filename));
        }
        
        internal static bool ExistLicenseFileSubtraction(string extension)
        {
            string startup = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            
            // Returns true when this assembly's folder holds at least one .lic file, whatever the
            // argument is.
            String[] licenseFileNames = Directory.GetFiles(startup, "*.lic");

            if (licenseFileNames.Length > 0)
                return true;

            return false;
        }

        internal static int GetHashCode(String s)
        {
            if(s==null)
            {
                throw new ArgumentNullException("s");
            }
            // The string goes through UTF-16 bytes and back to characters before hashing.
            var arr = Encoding.Unicode.GetChars(Encoding.Unicode.GetBytes(s));
            // Seeding with the length makes strings that differ only in length hash differently.
            int hash = arr.Length;
            foreach (var x in arr)
            {
                // Each step rotates-and-mixes the running value and XORs in the character code.
                // For "A": hash starts at 1, then (1<<5)^(1>>27)^65 = 32^0^65 = 97.
                hash = (hash << 5) ^ (hash >> 27) ^ x;
            }
            // Masking clears the sign bit, so the result is never negative, although the shifts
            // can make the running value negative.
            return hash & Int32.MaxValue;
        }

        internal static ResourceManager GetImageResourceManager()
        {
            try
            {
                // Loads the resources assembly from this assembly's folder; any failure, such as a
                // missing file, falls back to the resources built into this assembly.
                Assembly resourcesAssembly = Assembly.LoadFile(GetDefaultResourcesAssemblyPath());
                return new ResourceManager("ValteMex.Licensing.Framework.Resources.Properties.Resources",
                                           resourcesAssembly);
            }
            catch
            {
                return new ResourceManager("ValteMex.Licensing.Framework.Properties.Resources",
                                           Assembly.GetExecutingAssembly());
            }
        }

        internal static ResourceManager GetImageResourceManager(string product, string version)
        {
            // Tries the product's registered resources assembly first and then the default one
            // next to this assembly; a null result selects the built-in resources.
            var resourceAssembly = GetProductResourcesAssembly(product, version);
            if (resourceAssembly != null)
            {
                return new ResourceManager("ValteMex.Licensing.Framework.Resources.Properties.Resources",
                                               resourceAssembly);
            }
            else
            {
                return new ResourceManager("ValteMex.Licensing.Framework.Properties.Resources",
                                           Assembly.GetExecutingAssembly());
               
            }
        }

        /// <summary>
        /// Attempts to get the resource assembly from a registered path, if not available, loads the default resource assembly
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="productVersion"></param>
        /// <returns></returns>
        internal static Assembly GetProductResourcesAssembly(string productName, string productVersion)
        {
            try
            {
                string resourceAssemblyPath = GetProductResourcesAssemblyPath(productName, productVersion);
                // Null or empty means the registry gave no usable path, so the default path next
                // to this assembly is used instead.
                if(string.IsNullOrEmpty(resourceAssemblyPath))
                {
                    Logger.Log.DebugFormat("Unable to get resource assembly product {0} version {1} from registry, will try executing assembly's location", productName, productVersion);
                    resourceAssemblyPath = GetDefaultResourcesAssemblyPath();
                }
                // The default path is never empty, so a load is attempted; a missing file throws,
                // which is logged below and gives null.
                if (!string.IsNullOrEmpty(resourceAssemblyPath))
                {
                    return Assembly.LoadFile(resourceAssemblyPath);
                }
                
            }
            catch (Exception ex)
            {
                Logger.Log.Debug(String.Format("Error loading licensing resource assembly for product {0} version {1}", productName, productVersion), ex);
            }
            return null;
        }

        internal static string GetProductResourcesAssemblyPath(string productName, string productVersion)
        {
            // This registry read catches its own errors and returns null, empty or the raw value,
            // so the checks below have to handle all three.
            string activationPath = GetProductResourcesAssemblyFolder(productName, productVersion);
            try
            {
                // A value without a backslash is not treated as a path, and null is returned.
                if (!string.IsNullOrEmpty(activationPath) && activationPath.Contains("\\"))
                {
                    //Clear activationPath from possible quotes, coming from old SAM installation
                    if(activationPath.Contains("\""))
                    {
                       // Removes the first quote and cuts the text at the next one. For example,
                       // "X:\dir\tool.exe" -x becomes X:\dir\tool.exe; with only one quote, just
                       // that quote is removed.
                       int firstIndex = activationPath.IndexOf("\"", StringComparison.InvariantCultureIgnoreCase);
                       if(firstIndex != -1)
                       {
                           activationPath = activationPath.Remove(firstIndex, 1);
                           int secondIndex = activationPath.IndexOf("\"", StringComparison.InvariantCultureIgnoreCase);
                           if(secondIndex != -1)
                           {
                               activationPath = activationPath.Remove(secondIndex);
                           }
                       }
                    }
                    
                    //for backwards compatibility, fix paths that may be slightly erratic
                    if(activationPath.EndsWith("exe", StringComparison.InvariantCultureIgnoreCase) || activationPath.EndsWith("dll", StringComparison.InvariantCultureIgnoreCase))
                    {
                        activationPath = Path.GetDirectoryName(activationPath);
                    }
                    
                    //add assembly name to the path, if we got only folder
                    activationPath = Path.Combine(activationPath, RESOURCE_ASSMEMBLY_NAME);
                    
                    // Returns the path only when the resources assembly is really there, so
                    // callers never get a path to a missing file.
                    return (File.Exists(activationPath)) ? activationPath : null;
                }
            }
            catch (Exception) { }
            
            Logger.Log.DebugFormat("Unable to get valid resource assembly path. Found activation path is: '{0}'", activationPath);
            return null;
        }

        internal static string GetProductResourcesAssemblyFolder(string productName, string productVersion)
        {
            RegistryKey productKey = null;
            try
            {
                //fallback code for SAM since it wasn't saving licensing registry entries for products until 5.2.0
                productKey = Registry.LocalMachine.OpenSubKey(string.Format(@"{0}\{1}\{2}\", RegRoot, productName, productVersion)) ?? GetProductKeyOnlyByName(productName);
                if (productKey == null)
                {
                    Logger.Log.DebugFormat("Unable to get registry key for product {0} version {1}", productName, productVersion);
                    return null;
                }

                //also check the style for UDT-something less than 2470 to make sure nobody gets confused when upgrade happens
                object val = productKey.GetValue("ActivationPath");
                string activationPath = "";

                if (val != null)
                {
                    activationPath = val.ToString();
                }
                else
                {
                    RegistryKey productSubKey = productKey.OpenSubKey("ActivationPath");
                    if (productSubKey != null)
                    {
                        val = productSubKey.GetValue("");
                        if (val != null)
                                    {
                            activationPath = val.ToString();
                        }
                    }
                }
                // An empty string means the key exists but holds neither form of ActivationPath,
                // while null means no key or an error.
                return activationPath;
            }
            catch (Exception ex)
            {
                Logger.Log.Debug(String.Format("Error getting path to resource assembly for product {0} version {1}", productName, productVersion), ex);
            }
            finally
            {
                if (productKey != null)
                {
                    // Closes whichever key was opened, including the one that
                    // GetProductKeyOnlyByName returned, on every path.
                    productKey.Close();
                }
            }
            return null;
        }

        private static string GetDefaultResourcesAssemblyPath()
        {
            string startup = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(startup, RESOURCE_ASSMEMBLY_NAME);
        }

        private static RegistryKey GetProductKeyOnlyByName(string productName)
        {
            using (RegistryKey productRegParentKey = Registry.LocalMachine.OpenSubKey(string.Format(@"{0}\{1}\", RegRoot, productName)))
            {
                if (productRegParentKey == null) return null;
                
                int maxVersion = 0;
            
                // Only subkey names that parse as integers count. For example, subkeys 510, 520
                // and beta give 520.
                foreach (string key in productRegParentKey.GetSubKeyNames())
                {
                    int version;
                    if (Int32.TryParse(key, out version) && version > maxVersion)
                    {
                        maxVersion = version;
                    }
                }
                
                //not found any subkeys, which are in version format (3 digits)? -> return null
                if (maxVersion == 0) return null;
                
                // The subkey is opened before the parent key is disposed; the caller owns it and
                // must close it.
                return productRegParentKey.OpenSubKey(maxVersion.ToString(CultureInfo.InvariantCulture));
            }
        }

        internal static ActivationService GetServiceClient(bool useProxy, string proxyAddress)
        {
            // The Microsoft.Web.Services3 settings are adjusted before each client is created, so
            // they are in force for its calls.
            DoServiceSetup();

            var service = new ActivationService();
            service.SetPolicy(SecurityPolicy);

            HttpProxyDetails proxyDetails = new HttpProxyDetails { UseProxy = useProxy, Address = proxyAddress };
            // The server certificate is fetched over the network, through the proxy if one is
            // given, and set as the service's credential for the anonymous-for-certificate policy.
            var cert = CertificateHandling.RetrieveCertificateFromWeb(proxyDetails);
            var token = new X509SecurityToken(cert);
            service.SetServiceCredential(token);

            //retrieve endpoint override from environment variable
            string endpointUrl = null;
            try
            {
              // Only the current user's environment is read; a process or machine variable of the
              // same name has no effect here.
              endpointUrl = Environment.GetEnvironmentVariable("SW_LICENSING_ENDPOINT", EnvironmentVariableTarget.User);

              //set endpoint url, if we have one
              if(endpointUrl != null)           
                  service.Url = endpointUrl;
            }
            catch(Exception e)
            {
                Logger.Log.WarnFormat("Error when getting environment variable SW_LICENSING_ENDPOINT. {0}", e.Message);
            }
                          
            if (useProxy && !String.IsNullOrEmpty(proxyAddress))
            {
                // The proxy is used without credentials and without bypassing local addresses;
                // this client has no proxy authentication.
                IWebProxy proxy = new WebProxy(proxyAddress, false);
                service.Proxy = proxy;
            }
            return service;
        }

        internal static ActivationGen3Service GetReliableServiceGen3Client(HttpProxyDetails proxyDetails)
        {
            //Default Endpoint url
            var endpointUrl = ReliableServiceUrl;   

            try
            {
                // The override is read only when this client is created, so a change takes effect
                // for clients created later.
                var overriddenUrl = Environment.GetEnvironmentVariable("SW_LICENSING_ENDPOINT", EnvironmentVariableTarget.User);

                //set endpoint url, if we have one
                if (overriddenUrl != null)
                    endpointUrl = overriddenUrl;
            }
            catch (Exception e)
            {
                Logger.Log.WarnFormat("Error when getting environment variable SW_LICENSING_ENDPOINT. {0}", e.Message);
            }

            return GetServiceGen3Client(endpointUrl, proxyDetails);
        }

        internal static ActivationGen3Service GetUnreliableServiceGen3Client(HttpProxyDetails proxyDetails)
        {
            // Always uses the fixed endpoint; the environment override applies only to the
            // reliable client.
            return GetServiceGen3Client(UnreliableServiceUrl, proxyDetails);
        }

        private static ActivationGen3Service GetServiceGen3Client(string url, HttpProxyDetails proxyDetails)
        {
            if (url == null)
                throw new ArgumentNullException("url");

            DoServiceSetup();
            
            var service = new ActivationGen3Service();      
            service.SetPolicy(SecurityPolicy);
            
            // proxyDetails is passed on as given, including null, and also decides below whether a
            // proxy is set.
            var cert = CertificateHandling.RetrieveCertificateFromWeb(proxyDetails);
            var token = new X509SecurityToken(cert);
            service.SetServiceCredential(token);
            service.Url = url;
                      
            // These token managers are looked up by token type in the shared
            // Microsoft.Web.Services3 configuration, so setting TripleDES here changes the default
            // for derived and encrypted keys across the process, not just for this client.
            ISecurityTokenManager stm = SecurityTokenManager.GetSecurityTokenManagerByTokenType("http://schemas.xmlsoap.org/ws/2005/02/sc/dk");
            stm.DefaultKeyAlgorithm = "TripleDES";
            stm = SecurityTokenManager.GetSecurityTokenManagerByTokenType("http://docs.oasis-open.org/wss/oasis-wss-soap-message-security-1.1#EncryptedKey");
            stm.DefaultKeyAlgorithm = "TripleDES";
            
            // A proxy is set only when details are present, enabled and have an address;
            // credentials are attached only when authentication is requested.
            if (proxyDetails!=null && proxyDetails.UseProxy && !string.IsNullOrEmpty(proxyDetails.Address))
            {
                IWebProxy proxy = new WebProxy(proxyDetails.Address, false);
                if (proxyDetails.UseAuthentication)
                {
                    proxy.Credentials = new NetworkCredential(proxyDetails.Username, proxyDetails.Password, proxyDetails.Domain);
                }
                service.Proxy = proxy;
            }
            return service;
        }

        internal static void DoServiceSetup()
        {
            //we had a bug, that did not save settings in time change, so licenses didn't work at all in the past,
            //   we can reset the timeout in configuration to a very high value to see, if this was the cause
            //   (it can be found in HKCU\Software\Microsoft\Web Services\3.0\Security\TimeToleranceInSeconds)
            //   so we change it to something like 24 hours here (1 day)
            try
            {
                // Reaches private fields and internal indexers of the Microsoft.Web.Services3
                // configuration by reflection; if any of those member names is not found, a null
                // reference is thrown, logged below and the remaining steps are skipped.
                SecurityConfiguration securityConf = WebServicesConfiguration.SecurityConfiguration;

                //set timestamp tolerance
                FieldInfo timeToleranceInSecondsInfo = typeof(SecurityConfiguration).GetField("_timeToleranceInSeconds", BindingFlags.NonPublic | BindingFlags.Instance);
                ConfigurationProperty timeToleranceInSeconds = (ConfigurationProperty)timeToleranceInSecondsInfo.GetValue(securityConf);

                Type configElemType = typeof(ConfigurationElement);

                MethodInfo indexer = configElemType.GetMethod("get_Item", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(ConfigurationProperty) }, null);
                ConfigurationElement configElement = (ConfigurationElement)indexer.Invoke(securityConf, new object[] { timeToleranceInSeconds });

                FieldInfo configPropertyTimeTolInfo = typeof(TimeToleranceConfigElement).GetField("_value", BindingFlags.NonPublic | BindingFlags.Instance);
                ConfigurationProperty configPropertyTimeTol = (ConfigurationProperty)configPropertyTimeTolInfo.GetValue(configElement);

                MethodInfo setItem = configElemType.GetMethod("set_Item", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(ConfigurationProperty), typeof(object) }, null);
                // 86400 seconds is 24 hours, the allowed clock difference for message timestamps.
                setItem.Invoke(configElement, new object[] { configPropertyTimeTol, 86400 }); 

                //set encoding key algorithm tolerance, it has to be RSA15 for the URL messaging spec
                FieldInfo binarySecurityTokenManagersInfo = typeof(SecurityConfiguration).GetField("_binarySecurityTokenManagers", BindingFlags.NonPublic | BindingFlags.Instance);
                ConfigurationProperty binarySecurityTokenManagers = (ConfigurationProperty)binarySecurityTokenManagersInfo.GetValue(securityConf);

                Type configBinSecTokenColType = typeof(BinarySecurityTokenManagerCollection);
                
                // Reuses the internal getter obtained above to read the X509 binary token manager
                // collection.
                BinarySecurityTokenManagerCollection binSecToken = (BinarySecurityTokenManagerCollection)indexer.Invoke(securityConf, new object[] { binarySecurityTokenManagers });

                MethodInfo getSecToken = configBinSecTokenColType.GetMethod("GetSecurityToken", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(string) }, null);
                
                ISecurityTokenManager tokenManager = (ISecurityTokenManager) getSecToken.Invoke(binSecToken, new object[] {"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3"});
                // RSA15 is set as the default key algorithm for X509v3 tokens; if the time
                // tolerance step failed, this step never runs.
                tokenManager.DefaultKeyAlgorithm = "RSA15";                                
            }
            catch(Exception e)
            {
                Logger.Log.Error("Error when setting up web service security.", e);
            }
        }

        /// <summary>
        /// Each read builds a new Policy, so callers can change the result without affecting other
        /// clients.
        /// </summary>
        internal static Policy SecurityPolicy
        {
            get
            {
                // 86400 seconds, one day, used as the lifetime of the security context.
                var dayOfValidity = 60*60*24;
                // Anonymous-for-certificate: the client does not identify itself, and messages are
                // protected with the server certificate set as the service credential.
                var str = new AnonymousForCertificateAssertion
                              {
                                  EstablishSecurityContext = false,
                                  RenewExpiredSecurityContext = true,
                                  RequireDerivedKeys = true,
                                  RequireSignatureConfirmation = true,
                                  TtlInSeconds = dayOfValidity
                              };
                str.Protection.Request.EncryptBody = true;
                str.Protection.Request.SignatureOptions = Microsoft.Web.Services3.Security.SignatureOptions.IncludeAction |
                                                          Microsoft.Web.Services3.Security.SignatureOptions.IncludeAddressing |
                                                          Microsoft.Web.Services3.Security.SignatureOptions.IncludeBody |
                                                          Microsoft.Web.Services3.Security.SignatureOptions.IncludeHeaders |
                                                          Microsoft.Web.Services3.Security.SignatureOptions.IncludeSoapFaults |
                                                          Microsoft.Web.Services3.Security.SignatureOptions.IncludeTimestamp;
                str.Protection.Response.EncryptBody = true;
                str.Protection.Response.SignatureOptions = Microsoft.Web.Services3.Security.SignatureOptions.IncludeAction |
                                                           Microsoft.Web.Services3.Security.SignatureOptions.IncludeAddressing |
                                                           Microsoft.Web.Services3.Security.SignatureOptions.IncludeBody |
                                                           Microsoft.Web.Services3.Security.SignatureOptions.IncludeHeaders |
                                                           Microsoft.Web.Services3.Security.SignatureOptions.IncludeSoapFaults |
                                                           Microsoft.Web.Services3.Security.SignatureOptions.IncludeTimestamp;
                // Faults are signed over the same parts as requests and responses but are not
                // encrypted.
                str.Protection.Fault.EncryptBody = false;
                str.Protection.Fault.SignatureOptions =  Microsoft.Web.Services3.Security.SignatureOptions.IncludeAction |
                                                           Microsoft.Web.Services3.Security.SignatureOptions.IncludeAddressing |
                                                           Microsoft.Web.Services3.Security.SignatureOptions.IncludeBody |
                                                           Microsoft.Web.Services3.Security.SignatureOptions.IncludeHeaders |
                                                           Microsoft.Web.Services3.Security.SignatureOptions.IncludeSoapFaults |
                                                           Microsoft.Web.Services3.Security.SignatureOptions.IncludeTimestamp;
                                                          
                var assertion = new RequireActionHeaderAssertion();
                // The empty array gives an empty policy, and the initializer then adds the
                // security assertion followed by the action header assertion.
                var policy = new Policy(new PolicyAssertion[0]) { Assertions = { str, assertion } };
                return policy;
            }
        }

        internal static bool IsMaintenanceDateValid(ILicense license, DateTime productRtmDate)
        {
            // The boundary is inclusive: a product released on the day maintenance ends is still
            // covered; a null license throws NullReferenceException.
            return productRtmDate <= license.MaintenanceExpiration;
        }

        /// <summary>
        /// Allow not administratos accounts only for invisible products
        /// </summary>
        /// <returns></returns>
        public static bool IsAnAdministrator()
        {
            // Checks the identity of the current thread's Windows token for membership in the
            // built-in Administrators group.
            var currentIdentity = WindowsIdentity.GetCurrent();
            if (currentIdentity == null)
            {
                return false;
            }
            var principal = new WindowsPrincipal(currentIdentity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        internal static byte GetLicenseInterfaceRevision()
        {
            Assembly ownAssembly = Assembly.GetExecutingAssembly();
            object[] attributes = ownAssembly.GetCustomAttributes(typeof(LicenseInterfaceRevisionAttribute), false);
            // Exactly one attribute must be present; none or several lead to ApplicationException.
            if (attributes != null && attributes.Length == 1)
            {
                LicenseInterfaceRevisionAttribute licenseAttribute = (LicenseInterfaceRevisionAttribute) attributes[0];
                return licenseAttribute.LicenseInterfaceRevision;
            }
            throw new ApplicationException("This assembly does not contain a LicenseInterfaceRevision attribute");
        }

        internal static bool IsDeactivationRequest(ILicense license)
        {
            // A deactivation is recognised by an explicit expiration whose absolute date is
            // DateTime.MinValue.
            return (license.ExpirationDate==ExpirationDateType.Explicit)&& (license.AbsoluteExpirationDate == DateTime.MinValue);
        }

        internal static bool IsCumulativeLicense(ILicense license)
        {
            bool result = false;
            //evaluation cannot be cumulative licence
            if(license.LicenseType != LicenseType.Commercial)
            {
               return result; 
            }
            // Works on a snapshot of the features; the name comparison ignores case using
            // invariant culture rules.
            foreach (IFeature feature in license.Features.ToArray())
            {
                if (String.Compare(feature.Name, WellKnownFeatures.IsCumulativeFeatureName,
                                   StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        internal static bool IsCumulativeLicense(IProductLicense license)
        {
            if(license.LicenseType!=LicenseType.Commercial)
            {
                return false;
            }
            ulong trash;
            // Only the presence of the feature matters; its value is discarded.
            return
                license.TryGetFeatureValue(WellKnownFeatures.IsCumulativeFeatureName, out trash);
        }

        internal static bool ContainsEvaluationOnly(List<IProductLicense> licenses)
        {
            if(licenses==null)
            {
               throw new ArgumentNullException("The licenes cannot be null");
            }
            // An empty list throws instead of returning true, so callers must not pass an empty
            // list.
            if(licenses.Count==0)
            {
                throw new ArgumentException("The licenes cannot be empty");
            }
            // have to check all licenses
            foreach (var lic in licenses)
            {
                // there has to be evalextension or eval licenes and nothing else
                if (lic.LicenseType != LicenseType.EvalExtension && (lic).LicenseType != LicenseType.Evaluation)
                {
                    return false;
                }
            }
            return true;
            
        }

        internal static List<IProductLicense> ToProductLicenses(IEnumerable<ILicense> licenses)
        {
            if (licenses == null)
            {
                throw new ArgumentNullException("The licenes cannot be null");
            }
            
            var productLicenses = new List<IProductLicense>();
            // Each license is wrapped in a new ProductLicense in input order; an empty input gives
            // an empty list.
            foreach (var license in licenses)
            {
                productLicenses.Add(new ProductLicense(license));
            }

            return productLicenses;
        }

        /// <summary>
        /// Attempt to retrieve registered path to product from the registry, and if its a path, 
        /// check if assembly is there and get its linker timestamp
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="licenseVersion"></param>
        /// <returns></returns>
        public static DateTime TryLookupProductTimestamp(string productName, string licenseVersion)
        {
            try
            {
                // Tries three candidates in order: the registered path itself if it is a file, the
                // resources assembly in its folder, and then the product's licensor executable;
                // the first one that exists gives the timestamp.
                string activationPath = GetProductResourcesAssemblyFolder(productName, licenseVersion);
                if (!string.IsNullOrEmpty(activationPath) && activationPath.Contains("\\"))
                {
                    //Clear activationPath from possible quotes, coming from old SAM installation
                    if (activationPath.Contains("\""))
                    {
                        // Same quote stripping as in GetProductResourcesAssemblyPath.
                        int firstIndex = activationPath.IndexOf("\"", StringComparison.InvariantCultureIgnoreCase);
                        if (firstIndex != -1)
                        {
                            activationPath = activationPath.Remove(firstIndex, 1);
                            int secondIndex = activationPath.IndexOf("\"", StringComparison.InvariantCultureIgnoreCase);
                            if (secondIndex != -1)
                            {
                                activationPath = activationPath.Remove(secondIndex);
                            }
                        }
                    }
                    //Try to get full assembly path
                    if (File.Exists(activationPath))
                    {
                        return RetrieveLinkerTimestamp(activationPath);
                    }
                                        
                    //for backwards compatibility, fix paths that may be slightly erratic
                    //if we got only a folder, or an exe file
                    if(activationPath.EndsWith(".exe", StringComparison.InvariantCultureIgnoreCase) || activationPath.EndsWith("dll", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Cuts everything from the last backslash, leaving the folder of the
                        // registered file.
                        activationPath = activationPath.Remove(activationPath.LastIndexOf('\\'));
                    }

                    //Add assembly name to the path, if we got only folder
                    string resourcesAssemblyPath = Path.Combine(activationPath, Utility.RESOURCE_ASSMEMBLY_NAME);
                    if (File.Exists(resourcesAssemblyPath))
                    {
                        return RetrieveLinkerTimestamp(resourcesAssemblyPath);
                    }
                    
                    //Get our licensor assembly
                    if (Directory.Exists(activationPath))
                    {
                        FileInfo[] licensorAssemblies = new DirectoryInfo(activationPath).GetFiles(string.Format(Utility.PRODUCT_LICENSOR_FORMAT, productName), SearchOption.TopDirectoryOnly);

                        // The timestamp is used only when exactly one file matches the licensor
                        // name.
                        if(licensorAssemblies.Length == 1 && File.Exists(licensorAssemblies[0].FullName))
                        {
                          return RetrieveLinkerTimestamp(licensorAssemblies[0].FullName);
                        }
                    }
                }
            }
            catch (Exception) { }
            // DateTime.MinValue means no timestamp could be found, including after any exception.
            return DateTime.MinValue;
        }

        public static DateTime RetrieveLinkerTimestamp(string filePath)
        {
            byte[] b = new byte[2048];
            Stream s = null;
            try
            {
                s = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                // Only the first 2048 bytes are read; the PE header offset found below must fall
                // inside them.
                s.Read(b, 0, 2048);
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                }
            }
            // In the PE format the 32-bit value at offset 60 is the offset of the PE signature;
            // the COFF TimeDateStamp comes 8 bytes after it, after the 4-byte signature, 2-byte
            // machine and 2-byte section count.
            int i = BitConverter.ToInt32(b, 60);
            // The linker timestamp is in seconds since 1970-01-01 UTC.
            int secondsSince1970 = BitConverter.ToInt32(b, i + 8);
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(secondsSince1970);
            // Only the whole-hour part of the local UTC offset is added, so an offset of plus 5
            // hours 30 minutes moves the time by 5 hours.
            dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
            return dt;
        }

    }
}
