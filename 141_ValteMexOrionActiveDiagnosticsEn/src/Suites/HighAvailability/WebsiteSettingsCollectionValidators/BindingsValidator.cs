/*
 * Fails a pool when any member's website shares no binding with the main poller's website, or with
 * the first member's website when there is no main poller.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using System;
using System.Linq;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability.WebsiteSettingsCollectionValidators
{
    internal sealed class BindingsValidator : IWebsiteSettingsCollectionValidator
    {
        public ValidationResult Validate(WebsiteSettingsCollection settingsCollection, string poolName)
        {
            if (settingsCollection == null)
            {
                throw new ArgumentNullException(nameof(settingsCollection));
            }

            var mainPoller = settingsCollection.MainPollerOrDefault();
            // Bindings are compared by their string form, so two bindings match only when their
            // ToString text is equal.
            var mainPollerBindings = mainPoller.websiteSettings.Bindings.Select(b => b.ToString());

            foreach (var item in settingsCollection.Where(s => !(s.poolMember == mainPoller.poolMember && s.websiteSettings == mainPoller.websiteSettings)))
            {
                // One shared binding is enough to pass. With reference bindings A and B, a member
                // with B and D passes, while a member with only C fails. The first failing member
                // ends the check and is the only one reported.
                if (!item.websiteSettings.Bindings.Select(b => b.ToString()).Intersect(mainPollerBindings).Any())
                {
                    return ValidationResult.Failure(CreateFailureResult(poolName, item.poolMember.PoolMemberType, mainPoller.poolMember.PoolMemberType));
                }
            }

            return ValidationResult.Success();
        }

        private static IDiagnosticResult CreateFailureResult(string poolName, string memberName, string mainPollerMemberName)
        {
            return new DiagnosticResult
            {
                CurrentStatus = DiagnosticStatus.Error,
                DisplayName = string.Format(Resources.HA_IISSettings_CheckBindings_DisplayName, poolName),
                Explanation = string.Format(Resources.HA_IISSettings_CheckBindings_Explanation, memberName, mainPollerMemberName),
                Resolution = string.Format(Resources.HA_IISSettings_CheckBindings_Resolution, poolName),
                KnowledgeBaseId = "MT42690"
            };
        }
    }
}
