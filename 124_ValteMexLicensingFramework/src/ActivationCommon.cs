/*
 * Shared helpers for activation: listing keys of installed commercial licenses, installing or
 * removing licenses from bytes or from a file, mapping English messages to localized resources,
 * and building and parsing the offline activation string. GetOfflineActivationString packs a
 * serial checksum, a two-byte RTM day number, a four-byte template ID and an eight-byte version
 * into Base64. GetRtmDate, GetLicenseTemplateId and GetProductVersion read those fields back by
 * fixed offsets from the second part of a machine-info string split on the separator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.Interfaces;
using ValteMex.Licensing.Framework.LARW;
using ValteMex.Licensing.Framework.Properties;

namespace ValteMex.Licensing.Framework
{
    internal class ActivationCommon
    {
        /// <summary>
        /// Decoded lengths the parsers accept: the short form holds a four-byte prefix and the
        /// date, and the long form adds the template ID and version. The offsets give date bytes
        /// 4–5, template ID 6–9 and version 10–17, which gives 6 and 18 bytes.
        /// </summary>
        internal const int GEN2_MACHINE_LENGTH = 6;
        internal const int GEN3_MACHINE_LENGTH = 18;
        internal const int RTM_DATE_INDEX_START = 4;
        internal const int TEMPLATE_ID_INDEX_START = 6;
        internal const int VERSION_INDEX_START = 10;

        /// <summary>
        /// Collects keys only from licenses whose type is exactly Commercial, in enumeration order,
        /// keeping duplicates; with no match the array is empty. This test is narrower than
        /// IsCommercial, which also counts EvalExtension.
        /// </summary>
        internal static string[] GetCommercialActivationKeys()
        {
            ILicenseManagerGen3 licenseManager = LicenseManager.GetInstance();
            List<string> activationKeys = new List<string>();
            foreach (IProductLicense license in ((ILicenseManager)licenseManager).GetLicenses())
            {
                if (license.LicenseType == LicenseType.Commercial)
                {
                    activationKeys.Add(license.ActivationKey);
                }
            }
            return activationKeys.ToArray();
        }

        /// <summary>
        /// A deactivation request removes the matching license and any other license is installed;
        /// Success is returned unless a call throws.
        /// </summary>
        internal static LicenseInstallationResult InstallLicense(byte[] licenseToInstall, ActivationParameters activationParams)
        {
            if (licenseToInstall == null)
            {
                throw new ArgumentNullException("licenseToInstall");
            }

            ILicense l = Utility.GetLicenseFromByteArray(licenseToInstall);
            if (Utility.IsDeactivationRequest(l))
            {
                Logger.Log.Debug("Removing license (deactivation request)");
                Utility.RemoveLicense(l, exact: true);
                Logger.Log.Debug("Removing success (deactivation request)");
            }
            else
            {
                Logger.Log.Debug("Installing license");
                Utility.InstallLicense(l, activationParams);
                Logger.Log.Debug("Activation success");
            }

            return LicenseInstallationResult.Success;
        }

        /// <summary>
        /// Runs two passes, all deactivation requests first and then all installs, whatever their
        /// order in the file. If either pass touched a license counted by IsCommercial, the file's
        /// fingerprint is added to the blacklist. Exceptions are logged and rethrown, so earlier
        /// work remains and no blacklist entry is written.
        /// </summary>
        internal static LicenseInstallationResult InstallLicenseFromFile(Predicate<ILicense> validationPredicate, string fileName, ActivationParameters activationParams)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            Logger.Log.Debug("Installing license from file");
            try
            {
                var licenses = Utility.GetLicensesFromFile(fileName);
                var shouldCommercialFileBeRemoved = false;
                shouldCommercialFileBeRemoved = RemoveLicenses(licenses.FindAll(x => Utility.IsDeactivationRequest(x)));
                // The compound |= always evaluates its right side, so installs run even when the
                // removal pass already returned true.
                shouldCommercialFileBeRemoved |= InstallLicenses(licenses.FindAll(x => !Utility.IsDeactivationRequest(x)), activationParams);

                if (shouldCommercialFileBeRemoved)
                {
                    var fingerprint = Utility.GetLicFileFingerprint(fileName);
                    Logger.Log.DebugFormat("Adding non-commercial license file {0} on list.", fingerprint);
                    Utility.AddLicFileToBlacklist(fingerprint);
                }
            }
            catch (Exception ex)
            {
                string briefErrorMessage;
                var explanation = ExceptionHelper.ExplainLicenseInstallationException(ex, out briefErrorMessage);
                Logger.Log.Error(briefErrorMessage, ex);
                throw;
            }

            Logger.Log.Debug("Activation success");
            return LicenseInstallationResult.Success;
        }

        private static bool RemoveLicenses(List<ILicense> licenses)
        {
            var shouldCommercialFileBeRemoved = false;
            foreach (var l in licenses)
            {
                if (IsCommercial(l))
                {
                    shouldCommercialFileBeRemoved = true;
                }
                Logger.Log.Debug("Removing license (deactivation request)");
                Utility.RemoveLicense(l, exact: true);
                Logger.Log.Debug("Removing success (deactivation request)");
            }
            return shouldCommercialFileBeRemoved;
        }

        /// <summary>
        /// Returns true when a commercial license is present
        /// </summary>
        private static bool InstallLicenses(List<ILicense> licenses, ActivationParameters activationParams)
        {
            // parentKey follows a carry-forward rule: a cumulative license sets it to its own key,
            // and it stays for every later license until another cumulative one replaces it.
            var shouldCommercialFileBeRemoved = false;
            string parentKey = null;
            foreach (var l in licenses)
            {
                if (IsCommercial(l))
                {
                    shouldCommercialFileBeRemoved = true;
                }
                Logger.Log.Debug("Installing license");
                if (Utility.IsCumulativeLicense(l))
                {
                    parentKey = l.ActivationKey;
                }
                Utility.InstallLicense(l, activationParams, parentKey);
                Logger.Log.Debug("Activation success");
            }
            return shouldCommercialFileBeRemoved;
        }

        /// <summary>
        /// Every type except Evaluation and FreeTool counts, so Commercial and EvalExtension both
        /// return true.
        /// </summary>
        static bool IsCommercial(ILicense license)
        {
            return license.LicenseType != LicenseType.Evaluation && license.LicenseType != LicenseType.FreeTool;
        }

        /// <summary>
        /// Returns the suggested-UI-locale string for the first key whose en-US value equals
        /// message, or message unchanged when none matches.
        /// </summary>
        internal static string TranslateMessage(string message)
        {
            Logger.Log.Debug(string.Format("Looking for translation: {0}", message));

            var enLOCSet = Resources.ResourceManager.GetBaseResourceSet(new CultureInfo("en-US"), true, false);
            foreach (System.Collections.DictionaryEntry entry in enLOCSet)
            {
                if (entry.Value.Equals(message))
                {
                    Logger.Log.Debug("Translation found.");
                    return Resources.ResourceManager.GetString(entry.Key.ToString(), LocaleConfiguration.SuggestUiThreadLocale());
                }
            }

            return message;
        }

        /// <summary>
        /// The OLE Automation day number, truncated to a ushort and written as two bytes; 1 January
        /// 2000 becomes 36526.
        /// </summary>
        internal static byte[] GetOADateBytes(DateTime dateTime)
        {
            var oaDate = dateTime.ToOADate();
            var oaDateShort = (ushort)oaDate;
            var oaDateBytes = BitConverter.GetBytes(oaDateShort);
            return oaDateBytes;
        }

        /// <summary>
        /// Returns DateTime.MinValue for empty input, a missing second part, an unaccepted length
        /// or a parse error. A stored day number of 0 yields the current time. Any other n yields n
        /// days after 30 December 1899, so 36526 gives 1 January 2000.
        /// </summary>
        internal static DateTime GetRtmDate(string machineInfo)
        {
            var date = DateTime.MinValue;
            try
            {
                if (!string.IsNullOrEmpty(machineInfo))
                {
                    // Split treats every character of MACHINE_INFO_SEPARATOR as a separator, and
                    // only the element after the first one is decoded.
                    string[] splittedMachineInfo = machineInfo.Split(ActivationValidator.MACHINE_INFO_SEPARATOR.ToCharArray());
                    if (splittedMachineInfo.Length > 1)
                    {
                        byte[] decodedMachineInfo = Convert.FromBase64String(splittedMachineInfo[1]);
                        if (decodedMachineInfo.Length == GEN2_MACHINE_LENGTH || decodedMachineInfo.Length == GEN3_MACHINE_LENGTH)
                        {
                            ushort rtmDate = BitConverter.ToUInt16(decodedMachineInfo, RTM_DATE_INDEX_START);
                            date = rtmDate == 0 ? DateTime.Now : DateTime.FromOADate(rtmDate);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Unable to parse RTM date from machine info", ex);
            }

            return date;
        }

        /// <summary>
        /// Reads a four-byte template ID at offset 6, from the long form only; -1 marks empty
        /// input, any other length or a parse error.
        /// </summary>
        internal static int GetLicenseTemplateId(string machineInfo)
        {
            var licenseTemplateId = -1;
            try
            {
                if (!string.IsNullOrEmpty(machineInfo))
                {
                    string[] splittedMachineInfo = machineInfo.Split(ActivationValidator.MACHINE_INFO_SEPARATOR.ToCharArray());
                    if (splittedMachineInfo.Length > 1)
                    {
                        byte[] decodedMachineInfo = Convert.FromBase64String(splittedMachineInfo[1]);
                        if (decodedMachineInfo.Length == GEN3_MACHINE_LENGTH)
                        {
                            licenseTemplateId = BitConverter.ToInt32(decodedMachineInfo, TEMPLATE_ID_INDEX_START);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Unable to parse license template id from machine info", ex);
            }
            return licenseTemplateId;
        }

        /// <summary>
        /// GetVersionBytes stores Revision, Build, Minor and Major in that order, so the locals
        /// named major through revision actually hold Revision through Major. The reversed
        /// constructor arguments therefore rebuild Version(Major, Minor, Build, Revision).
        /// Unmatched input or an error leaves 0.0.0.0.
        /// </summary>
        internal static Version GetProductVersion(string machineInfo)
        {
            var version = new Version(0, 0, 0, 0);
            try
            {
                if (!string.IsNullOrEmpty(machineInfo))
                {
                    string[] splittedMachineInfo = machineInfo.Split(ActivationValidator.MACHINE_INFO_SEPARATOR.ToCharArray());
                    if (splittedMachineInfo.Length > 1)
                    {
                        byte[] decodedMachineInfo = Convert.FromBase64String(splittedMachineInfo[1]);
                        if (decodedMachineInfo.Length == GEN3_MACHINE_LENGTH)
                        {
                            int major = BitConverter.ToUInt16(decodedMachineInfo, VERSION_INDEX_START);
                            int minor = BitConverter.ToUInt16(decodedMachineInfo, VERSION_INDEX_START + 2);
                            int build = BitConverter.ToUInt16(decodedMachineInfo, VERSION_INDEX_START + 4);
                            int revision = BitConverter.ToUInt16(decodedMachineInfo, VERSION_INDEX_START + 6);
                            version = new Version(revision, build, minor, major);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Warn("Unable to parse product version from machine info", ex);
            }
            return version;
        }

        /// <summary>
        /// Wraps the Base64 serial, the separator and the Base64 machine info in square brackets.
        /// When the raw serial is 128 bits, UmidToolkit rewrites the result in grouped form; if
        /// that throws, the bracketed string is returned instead.
        /// </summary>
        internal static string GetOfflineActivationString(string productName, ProductVersionData productVersion, int licenseVersion, DateTime ProductRtmDate)
        {
            ILicenseStore store = new Store.SingletonLicenseStoreFactory().CreateLicenseStore();
            var serialNumber = store.GetOrCreateSerialNumber(productName, licenseVersion, true);
            string serial = Convert.ToBase64String(serialNumber);

            var licenseTemplateId = GetLicenseTemplateId(store, productName, licenseVersion);

            byte[] machineInfoChecksum = ActivationValidator.ComputeMachineInfoChecksum(serial);
            byte[] rtmDateBytes = GetOADateBytes(ProductRtmDate);
            var licenseTemplateIdBytes = BitConverter.GetBytes(licenseTemplateId);
            // The size is the checksum length plus two date bytes, four template-ID bytes and
            // eight version bytes. offset advances after each copy, so the fields sit back to back
            // and the version fills the last eight bytes.
            var machineInfo = new byte[machineInfoChecksum.Length + rtmDateBytes.Length + sizeof(int) + sizeof(ulong)];
            var offset = 0;

            Array.Copy(machineInfoChecksum, 0, machineInfo, offset, machineInfoChecksum.Length);
            offset += machineInfoChecksum.Length;
            Array.Copy(rtmDateBytes, 0, machineInfo, offset, rtmDateBytes.Length);
            offset += rtmDateBytes.Length;
            Array.Copy(licenseTemplateIdBytes, 0, machineInfo, offset, licenseTemplateIdBytes.Length);
            offset += licenseTemplateIdBytes.Length;
            var versionBytes = GetVersionBytes(productVersion.Version);
            Array.Copy(versionBytes, 0, machineInfo, offset, versionBytes.Length);

            string code64 = Convert.ToBase64String(machineInfo);
            var offlineActivationString = "[" + serial + ActivationValidator.MACHINE_INFO_SEPARATOR + code64 + "]";

            try
            {
                if (Store.NodeLock.IsSerialNumber128bits(serialNumber))
                {
                    return OfflineActivation.UmidToolkit.GetGroupedUmid(offlineActivationString);
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Cannot convert serial number into grouped format, continuing with B64.", ex);
                // continue with B64
            }

            return offlineActivationString;
        }

        /// <summary>
        /// Stops at the first license type whose RetrieveLicenses call does not throw
        /// LicenseStoreException, even if that type has no licenses. Within that list, ordered by
        /// DateTime key, the first license with a template-ID feature supplies the value. Otherwise
        /// 0 is returned.
        /// </summary>
        private static int GetLicenseTemplateId(ILicenseStore store, string productName, int licenseVersion)
        {
            LicenseType[] licenseTypesToTry = { LicenseType.Commercial, LicenseType.Evaluation, LicenseType.EvalExtension, LicenseType.FreeTool };
            SortedList<DateTime, ILicense> licenses = null;
            foreach (var licenseType in licenseTypesToTry)
            {
                try
                {
                    licenses = store.RetrieveLicenses(productName, licenseVersion, licenseType);
                }
                catch (Store.LicenseStoreException)
                {
                    continue;
                }
                break;
            }

            if (licenses == null)
            {
                Logger.Log.WarnFormat("No license for {0}:{1} was found to get license template ID for offline activation key.", productName, licenseVersion);
                return 0;
            }

            foreach (ILicense license in licenses.Values)
            {
                IFeature feature;
                if (license.Features.TryGet(WellKnownFeatures.LicenseTemplateIdFeatureName, out feature))
                {
                    return (int)feature.FeatureValue;
                }
            }

            Logger.Log.WarnFormat("No license containing license template ID feature for {0}:{1} was found for offline activation key.", productName, licenseVersion);
            return 0;
        }

        private static byte[] GetVersionBytes(Version version)
        {
            var result = new byte[8];
            Array.Copy(BitConverter.GetBytes(version.Revision), 0, result, 0, sizeof(Int16));
            Array.Copy(BitConverter.GetBytes(version.Build), 0, result, sizeof(Int16), sizeof(Int16));
            Array.Copy(BitConverter.GetBytes(version.Minor), 0, result, sizeof(Int16) * 2, sizeof(Int16));
            Array.Copy(BitConverter.GetBytes(version.Major), 0, result, sizeof(Int16) * 3, sizeof(Int16));
            return result;
        }
    }
}
