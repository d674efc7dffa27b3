/*
 * Checks that the entries in a website settings collection carry the same SSL flags as the entry
 * returned by MainPollerOrDefault, and reports the outcome as a ValidationResult. An entry with no
 * SSL flags at all ends the check early with a warning. Otherwise the first entry whose flags
 * differ produces a failure that names both member types, and the check succeeds only when none
 * differ.
 */
using System;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Common;
using Res = ValteMex.Orion.ActiveDiagnostics.Strings.Resources;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability.WebsiteSettingsCollectionValidators
{
    internal sealed class SslSettingsValidator : IWebsiteSettingsCollectionValidator
    {
        public ValidationResult Validate(WebsiteSettingsCollection settingsCollection, string poolName)
        {
            if (settingsCollection == null)
            {
                throw new ArgumentNullException(nameof(settingsCollection));
            }

            // The check below tests the fields of the returned element rather than the element
            // itself, so a non-null field there means some entry has null SslFlags.
            var defaultSettings = settingsCollection.FirstOrDefault(s => s.websiteSettings.SslFlags == null);

            if (defaultSettings.poolMember != null || defaultSettings.websiteSettings != null)
            {
                return ValidationResult.Failure(CreateWarningResult(poolName, defaultSettings.poolMember.PoolMemberType));
            }

            var mainPoller = settingsCollection.MainPollerOrDefault();

            var differences = settingsCollection
                .Where(s => s.poolMember != mainPoller.poolMember || s.websiteSettings != mainPoller.websiteSettings);

            // This returns on the first mismatch, so only one differing member is reported even
            // when several differ. For example, if the main poller has flags A and the members
            // have A, B and C, only the B member is reported.
            foreach (var difference in differences)
            {
                if (difference.websiteSettings.SslFlags != mainPoller.websiteSettings.SslFlags)
                {
                    return ValidationResult.Failure(CreateFailureResult(poolName, difference.poolMember.PoolMemberType, mainPoller.poolMember.PoolMemberType));
                }
            }

            return ValidationResult.Success();
        }

        private static IDiagnosticResult CreateWarningResult(string poolName, string memberName)
        {
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Warning,
                DisplayName = string.Format(Res.HA_IISSettings_CheckSSL_DisplayName, poolName),
                Explanation = string.Format(Res.HA_IISSettings_CheckSSL_Failure, memberName)
            };
        }

        private static IDiagnosticResult CreateFailureResult(string poolName, string memberName, string mainPollerMemberName)
        {
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Failure,
                DisplayName = string.Format(Res.HA_IISSettings_CheckSSL_DisplayName, poolName),
                Explanation = string.Format(Res.HA_IISSettings_CheckSSL_Explanation, memberName, mainPollerMemberName),
                Resolution = string.Format(Res.HA_IISSettings_CheckSSL_Resolution, poolName)
            };
        }
    }
}
