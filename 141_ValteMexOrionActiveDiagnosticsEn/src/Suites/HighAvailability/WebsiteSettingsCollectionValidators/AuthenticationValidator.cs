/*
 * Checks that the authentication modes of the Orion website agree across a pool's members. It
 * first looks for any member with anonymous, forms or Windows authentication disabled, and returns
 * a Warning for the first one found. Otherwise it compares each other member's three modes with
 * those of the main poller, or with the first member when there is no main poller. It gathers one
 * message per difference into a single Error result.
 */
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability.WebsiteSettingsCollectionValidators
{
    internal sealed class AuthenticationValidator : IWebsiteSettingsCollectionValidator
    {
        public ValidationResult Validate(WebsiteSettingsCollection settingsCollection, string poolName)
        {
            if (settingsCollection == null)
            {
                throw new ArgumentNullException(nameof(settingsCollection));
            }

            // FirstOrDefault yields a tuple with both parts null when no member matches, and the
            // test below detects that case.
            var authenticationDisabled = settingsCollection.FirstOrDefault(s =>
                s.websiteSettings.AnonymousAuthenticationState == WebsiteAuthenticationModeState.Disabled
                || s.websiteSettings.FormsAuthenticationState == WebsiteAuthenticationModeState.Disabled
                || s.websiteSettings.WindowsAuthenticationState == WebsiteAuthenticationModeState.Disabled
            );

            // Any Disabled mode ends the check here, so the comparisons below run only when no
            // mode on any member is Disabled.
            if (authenticationDisabled.poolMember != null || authenticationDisabled.websiteSettings != null)
            {
                return ValidationResult.Failure(CreateWarningResult(poolName, authenticationDisabled.poolMember.PoolMemberType));
            }

            var failureMessages = new List<string>();
            var mainPoller = settingsCollection.MainPollerOrDefault();

            // The reference entry is excluded by reference equality on both tuple parts, so it is
            // never compared with itself. With a single member, or with none, the loop does
            // nothing and the check succeeds.
            foreach (var item in settingsCollection.Where(s => !(s.poolMember == mainPoller.poolMember && s.websiteSettings == mainPoller.websiteSettings)))
            {
                // The message is chosen by this member's own state. For example, if this member
                // has anonymous authentication Enabled and the reference member does not, the
                // Enabled message naming this member is added. One member can add up to three
                // messages.
                if (item.websiteSettings.AnonymousAuthenticationState != mainPoller.websiteSettings.AnonymousAuthenticationState)
                {
                    failureMessages.Add(string.Format(
                        item.websiteSettings.AnonymousAuthenticationState == WebsiteAuthenticationModeState.Enabled
                            ? Resources.HA_IISSettings_AnonymousAuthentication_Enabled
                            : Resources.HA_IISSettings_AnonymousAuthentication_Disabled,
                        item.poolMember.PoolMemberType));
                }
                if (item.websiteSettings.FormsAuthenticationState != mainPoller.websiteSettings.FormsAuthenticationState)
                {
                    failureMessages.Add(string.Format(
                        item.websiteSettings.FormsAuthenticationState == WebsiteAuthenticationModeState.Enabled
                            ? Resources.HA_IISSettings_FormsAuthentication_Enabled
                            : Resources.HA_IISSettings_FormsAuthentication_Disabled,
                        item.poolMember.PoolMemberType));
                }
                if (item.websiteSettings.WindowsAuthenticationState != mainPoller.websiteSettings.WindowsAuthenticationState)
                {
                    failureMessages.Add(string.Format(
                        item.websiteSettings.WindowsAuthenticationState == WebsiteAuthenticationModeState.Enabled
                            ? Resources.HA_IISSettings_WindowsAuthentication_Enabled
                            : Resources.HA_IISSettings_WindowsAuthentication_Disabled,
                        item.poolMember.PoolMemberType));
                }
            }

            // Differences from all members are reported together in one result; the check does not
            // stop at the first difference.
            if (failureMessages.Any())
            {
                return ValidationResult.Failure(CreateFailureResult(poolName, mainPoller.poolMember.PoolMemberType, failureMessages));
            }
            return ValidationResult.Success();
        }

        private static IDiagnosticResult CreateWarningResult(string poolName, string memberName)
        {
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Warning,
                DisplayName = string.Format(Resources.HA_IISSettings_CheckAuthentication_DisplayName, poolName),
                Explanation = string.Format(Resources.HA_IISSettings_CheckAuthentication_Failure, memberName)
            };
        }

        /// <summary>
        /// The explanation names the reference member first, then lists each difference on its own
        /// line.
        /// </summary>
        private static IDiagnosticResult CreateFailureResult(string poolName, string mainPollerMemberName, IEnumerable<string> failureMessages)
        {
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Error,
                DisplayName = string.Format(Resources.HA_IISSettings_CheckAuthentication_DisplayName, poolName),
                Explanation = string.Format(Resources.HA_IISSettings_CheckAuthentication_Explanation, mainPollerMemberName) + Environment.NewLine + string.Join(Environment.NewLine, failureMessages),
                Resolution = string.Format(Resources.HA_IISSettings_CheckAuthentication_Resolution, poolName)
            };
        }
    }
}
