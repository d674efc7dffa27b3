using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Licensing.Gen4.UI;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Management
{
    public class WinformsUserInterface: IWinformsUserInterface
    {
        private static readonly Log _log = new Log();
        private readonly ILicenseServices _wrapper;

        /// <summary>
        /// When this property is set, the member Form will be displayed in a modal dialog box with the specified IWin32Window as its owner.
        /// </summary>
        public IWin32Window Owner { get; set; }

        /// <summary>
        /// When this property is set, all forms launched by this interface will be shown on top of any other windows
        /// without losing their focus.
        /// </summary>
        public bool TopMost { get; set; }

        public WinformsUserInterface(ILicenseServices wrapper)
        {
            _wrapper = wrapper;
        }

        /// <summary>
        /// Launch a modal WINFORMS dialog that gathers contact information from the
        /// customer and saves that information locally for future use and reporting.
        /// This dialog is typically used to satisfy trial licensing requirements.
        /// </summary>
        /// <param name="force">true to bypass the 30 day timeout and always show the dialog.</param>
        /// <returns>true if the dialog was not needed or completed successfully; otherwise return false.</returns>
        public bool ShowContactInfo(bool force)
        {
            TimeSpan lookbackDays = TimeSpan.FromDays(30);
            // With force set, the 30 day check is skipped and the dialog always opens.
            if (!force)
            {
                // A missing date falls back to DateTime.MinValue, so the elapsed time is huge and
                // the dialog is shown. If the last entry was 10 days ago, 30 > 10 and the call
                // returns true without showing anything. At exactly 30 days or more, the dialog is
                // shown again.
                DateTime lastKnownDate = _wrapper.GetService<ILicenseStore>().PrimaryStore.AncillaryStore.LastContactInfoDate ??
                                         DateTime.MinValue;
                if (lookbackDays > DateTime.UtcNow.AllowTests() - lastKnownDate)
                    return true;
            }

            SaveLocalContactInfoForm form = new SaveLocalContactInfoForm();
            form.ShowDialog(Owner);
            return form.WasSuccessful;
        }

        /// <summary>
        /// Launch a modal WINFORMS dialog that gathers contact information from the
        /// customer for the given license.
        /// </summary>
        /// <param name="license">The license to register</param>
        /// <returns>true if the dialog completed successfully; otherwise return false.</returns>
        public bool ShowContactInfo(ILicenseDetail license)
        {
            // A null license shows nothing and reports failure.
            if (license == null)
                return false;
            UserRegistrationForm form = new UserRegistrationForm(_wrapper, license);
            // The form's TopMost is only ever set to true here, never cleared.
            if (TopMost)
                form.TopMost = true;
            form.ShowDialog(Owner);
            return form.WasSuccessful;
        }

        /// <summary>
        /// This form is the starting point for activating a product for which the user holds
        /// a license key. Launch the dialog only if the user should have had the option to install
        /// more licenses and failed to do so.
        /// Check DoWeShowActivationPrompt() first to verify
        /// </summary>
        /// <returns>
        /// Returns true if the installed keys changed before closing the form.
        /// Returns false otherwise.
        /// </returns>
        public bool ShowActivationPrompt(ILicenseDetail license)
        {
            ILicenseInventory inventory = _wrapper.GetService<ILicenseInventory>();
            IProductVersionDetails version = inventory.ManageProductVersionDetails(license);
            DateTime? productRtmDate = version?.Rtm;
            if (!productRtmDate.HasValue)
            {
                ILicenseStore store = _wrapper.GetService<ILicenseStore>();
                // With no RTM date, this only continues when the store's bypass delegate returns
                // true for this license. A null settings object, a null delegate or a false result
                // all throw.
                if (store.PrimaryStore.InternalSettings?.IsRtmBypassableDelegate?.Invoke(license) != true)
                    throw new InvalidOperationException("set rtm before calling ShowActivationPrompt");
                // The bypass date stands in as the RTM date for the activation parameters.
                productRtmDate = store.PrimaryStore.InternalSettings.RtmBypassDate;
            }

            ActivationParameters activationParameters = new ActivationParameters()
                                                        {
                                                            ProductName = license.ProductName, ProductVersion = version.Version,
                                                            LicenseVersion = license.LicenseVersion,
                                                            ProductRtmDate = productRtmDate.Value
                                                        };
            wizardForm form = new wizardForm(_wrapper, activationParameters);

            // Thumbprints are sorted before and after the dialog so that enumeration order never
            // counts as a change. Any added or removed key, including a duplicate thumbprint,
            // makes the sequences differ and returns true.
            string[] before = inventory.GetLicenses(license.ProductName, license.LicenseVersion)
                                       .Select(x => x.Thumbprint).OrderBy(x => x).ToArray();
            form.ShowDialog(Owner);
            string[] after = inventory.GetLicenses(license.ProductName, license.LicenseVersion)
                                      .Select(x => x.Thumbprint).OrderBy(x => x).ToArray();
            return !before.SequenceEqual(after);
        }

        /// <summary>
        /// Render one of many possible splash form, one for each scenario in which a user sees this form.
        /// Currently, it is time to show the following types of splash form:
        ///    -Commercial
        ///    -Expired
        ///    -No License Installed
        /// </summary>
        /// <param name="license">The license whose product the splash is shown for</param>
        /// <param name="force">Force the display of the splash</param>
        public bool ShowLicenseSplash(ILicenseDetail license, bool force = false)
        {
            if (license == null)
                throw new ArgumentNullException(nameof(license));

            string productName = license.ProductName;
            int licenseVersion = license.LicenseVersion;

            AdditionalLicenseData additionalData = _wrapper.GetService<ILicenseStore>().GetAdditionalLicenseData(productName, licenseVersion);
            // Without additional data the template id is 0, and that 0 is what a virtual license
            // below carries.
            int templateId = additionalData?.LicenseTemplateId ?? 0;
            ILicenseInventory service = _wrapper.GetService<ILicenseInventory>();
            // Temp keys are dropped here, so every later check on history and effective sees only
            // non-temp licenses.
            var history = service.GetLicenses(productName, licenseVersion)
                                 .Where(x => !x.IsTempKey).ToArray();
            var effective = service.ApplyEffectiveFilter(history).ToArray();

            // && binds tighter than ||, so the temp-key test applies only to Commercial. Any effective
            // VolumeCommercial or FreeTool license also counts.
            bool licenseWasUsedWhenInstalled = effective.Any(x => x.LicenseType == LicenseType.Commercial && !x.IsTempKey
                                                                  || x.LicenseType == LicenseType.VolumeCommercial
                                                                  || x.LicenseType == LicenseType.FreeTool
                                                             );

            // Unless forced, an effective Commercial, VolumeCommercial or FreeTool license means no splash and a result
            // of true.
            if (!force && licenseWasUsedWhenInstalled)
                return true;

            // Prefers an effective license and falls back to any historical one. When both are
            // empty, a license is built that carries only the product name, license version and
            // template id feature, so that version details can still be looked up.
            ILicenseDetail first = effective.FirstOrDefault() ?? history.FirstOrDefault();
            bool virtualLicenseApplied = false;
            if (first == null)
            {
                DeserializedLicense emptyLicense = new DeserializedLicense()
                                                   {
                                                       ProductName = productName, LicenseVersion = licenseVersion
                                                   };
                emptyLicense.AddFeature(new DeserializedFeature()
                                        {
                                            Name = WellKnownFeatures.LicenseTemplateIdFeatureName,
                                            FeatureValue = (ulong)templateId
                                        });
                first = new LicenseDetail(emptyLicense);
                virtualLicenseApplied = true;
            }

            IProductVersionDetails details = service.ManageProductVersionDetails(first);
            // Missing details, RTM or version ends the method with false and no splash. This is
            // the only path that returns false.
            if (details == null || !details.Rtm.HasValue || details.Version.IsEmpty())
            {
                _log.Error("set rtm & version with ManageProductVersionDetails before calling ShowActivationPrompt");
                return false;
            }

            Version version = details.Version;
            // The first effective license decides the trial splash. Evaluation is treated as a
            // trial in the flag passed below, and FreeTool has its own flag.
            ILicenseDetail activeLicense = effective.FirstOrDefault();
            if (activeLicense != null)
            {
                // With force set, VolumeCommercial and non-temp Commercial licenses still reach the splash instead
                // of returning early.
                if (!force)
                {
                    if (activeLicense.LicenseType == LicenseType.VolumeCommercial || activeLicense.LicenseType == LicenseType.Commercial && !activeLicense.IsTempKey)
                        return true;
                }
                SplashDriver.RunTrialSplash(_wrapper, activeLicense.ProductName, version, first.LicenseVersion,
                                            activeLicense.ExpirationDaysLeft,
                                            activeLicense.LicenseType == LicenseType.Commercial || activeLicense.LicenseType == LicenseType.Evaluation,
                                            activeLicense.LicenseType == LicenseType.FreeTool,
                                            details.Rtm.Value);
                return true;
            }

            // No license existed at all, so the no-license splash is shown rather than an expired
            // one.
            if (virtualLicenseApplied)
            {
                SplashDriver.RunNoLicenseInstalledSplash(_wrapper, first.ProductName, version, first.LicenseVersion, details.Rtm.Value);
                return true;
            }
            
            // Only historical, non-effective licenses of these types lead to the expired splash.
            // Any other history shows the no-license splash.
            IEnumerable<ILicenseDetail> blacklisted = history.Where(x => x.LicenseType == LicenseType.Subscription
                                                                         || x.LicenseType == LicenseType.Evaluation
                                                                         || x.LicenseType == LicenseType.Commercial && x.IsTempKey
                                                           );
            if (blacklisted.Any())
            {
                bool evalExtendable = blacklisted.Any(x => x.IsEvalExtendable());
                // The flag is true when any listed license is Evaluation or Commercial. It is passed to
                // the expired splash as is.
                bool includesNonEvalComponents = blacklisted.Any(x => x.LicenseType == LicenseType.Evaluation || x.LicenseType == LicenseType.Commercial);
                SplashDriver.RunExpiredSplash(_wrapper, first.ProductName, version, licenseVersion, includesNonEvalComponents, false, evalExtendable, details.Rtm.Value);
            }
            else
            {
                SplashDriver.RunNoLicenseInstalledSplash(_wrapper, first.ProductName, version, first.LicenseVersion, details.Rtm.Value);
            }

            return true;
        }
        
        /// <summary>
        /// Show a window to allow the customer to disable displaying this modal dialog in the future if
        /// they are running a maintenance expired item
        /// </summary>
        public bool ShowExpiredMaintenance(IEnumerable<MaintCheckResult> items, out List<MaintCheckResult> results)
        {
            // Results are rebuilt from scratch on every pass, so the caller only sees the state
            // from the last examination.
            results = new List<MaintCheckResult>();

            ILicenseInventory inventory = _wrapper.GetService<ILicenseInventory>();

            // Anonymous types compare by value, so items that share product, target version, RTM
            // and product version are examined only once.
            var distinct = items.Select(x => new { x.License.ProductName, x.TargetLicenseVersion, x.TargetRtm, x.ProductVersion }).Distinct().ToArray();
            // After every form in a pass has been dismissed, maintenance is examined again. The
            // loop ends only when nothing is actionable (true) or the user cancels (false).
            while (true)
            {
                results.Clear();
                foreach (var each in distinct)
                {
                    results.AddRange(inventory.ExamineMaintenance(each.ProductName, each.TargetLicenseVersion, each.ProductVersion, each.TargetRtm));
                }

                // Results in Ok are not prompted for. Every other status keeps the
                // loop going.
                MaintCheckResult[] actionable = results.Where(x => x.Status != MaintCheckState.Ok).ToArray();

                if (!actionable.Any())
                    return true;

                // Forms appear in a fixed order by product name, then license version.
                foreach (MaintCheckResult each in actionable.OrderBy(x => x.License.ProductName).ThenBy(x => x.License.LicenseVersion))
                {
                    DialogResult result = DialogResult.Retry;
                    // Retry reopens a fresh form for the same item. Any result other than Retry or
                    // Cancel moves on to the next item.
                    while (result == DialogResult.Retry)
                    {
                        MaintenanceExpired form = new MaintenanceExpired(each.License.ProductName, each.TargetLicenseVersion, each.ProductVersion,
                                                                         each.TargetRtm, TopMost);
                        result = form.ShowDialog(Owner);
                        // Cancel abandons all remaining items at once and returns false. The out
                        // list then holds the last examination's results.
                        if (result == DialogResult.Cancel)
                            return false;
                    }
                }
            }
        }

        /// <summary>
        /// Launch a modal WINFORMS dialog that allows the user to deactivate
        /// trial license keys.
        /// </summary>
        /// <returns>true unless the dialog returns DialogResult.Cancel</returns>
        public bool ShowDeactivationWizard(IEnumerable<ILicenseDetail> licenses)
        {
            // A null sequence is treated as empty, and only Commercial licenses are passed to the
            // wizard. The wizard is still shown when none remain.
            ILicenseDetail[] active = (licenses ?? Enumerable.Empty<ILicenseDetail>()).Where(x => x.LicenseType == LicenseType.Commercial).ToArray();

            DeactivationWizardForm form = new DeactivationWizardForm(_wrapper, active);
            // Any dialog result other than Cancel, such as OK or Abort, counts as success.
            return form.ShowDialog(Owner) != DialogResult.Cancel;
        }
    }
}
