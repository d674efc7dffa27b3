/*
 * Shows the WinForms dialogs of the licensing engine: contact-info and registration forms, the
 * activation wizard, license splash screens chosen by license state, a maintenance-expired prompt
 * loop, and the deactivation wizard. Each method resolves the license store or inventory from the
 * wrapped ILicenseServices when it is called, rather than caching them. The settable Owner becomes
 * the parent window of each dialog. TopMost is passed on only to the registration form and the
 * maintenance dialog.
 */
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Licensing.Gen4.UI;
using ValteMex.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ValteMex.Licensing.Gen4.Management
{
    internal class WinformsUserInterface : IWinformsUserInterface
    {
        private static readonly Log _log = new Log();

        private readonly ILicenseServices _wrapper;

        public IWin32Window Owner { get; set; }
        public bool TopMost { get; set; }

        public WinformsUserInterface(ILicenseServices wrapper)
        {
            _wrapper = wrapper;
        }

        /// <summary>
        /// Without force, the form is skipped and true is returned when contact info was saved less
        /// than 30 days ago. For example, a save 10 days ago gives 30 days &gt; 10 days, so no form
        /// appears. A missing date counts as DateTime.MinValue, so the form always shows in that
        /// case.
        /// </summary>
        public bool ShowContactInfo(bool force)
        {
            var daysbetweenSaves = new TimeSpan(30, 0, 0, 0);
            if (!force)
            {
                var lastSaved = _wrapper.GetService<ILicenseStore>().PrimaryStore.AncillaryStore.LastContactInfoDate ?? DateTime.MinValue;

                if (daysbetweenSaves > DateTime.UtcNow.AllowTests() - lastSaved)
                {
                    return true;
                }
            }

            var form = new SaveLocalContactInfoForm();
            form.ShowDialog(Owner);
            return form.WasSuccessful;
        }

        /// <summary>
        /// A null license returns false without showing anything; otherwise the result is the
        /// registration form's WasSuccessful flag.
        /// </summary>
        public bool ShowContactInfo(ILicenseDetail license)
        {
            if (license == null) return false;

            var form = new UserRegistrationForm(_wrapper, license);
            if (TopMost) form.TopMost = true;
            form.ShowDialog(Owner);
            return form.WasSuccessful;
        }

        /// <summary>
        /// An RTM date is required. If version details give none, the store's bypass delegate may
        /// supply RtmBypassDate; otherwise this throws. The return value reports whether the
        /// installed licenses changed, not how the wizard was closed.
        /// </summary>
        public bool ShowActivationPrompt(ILicenseDetail license)
        {
            var inventory = _wrapper.GetService<ILicenseInventory>();
            var verInfo = inventory.ManageProductVersionDetails(license);

            DateTime? rtmDate = verInfo?.Rtm;
            if (rtmDate == null)
            {
                var store = _wrapper.GetService<ILicenseStore>();
                var bypass = store.PrimaryStore.InternalSettings?.IsRtmBypassableDelegate;
                if (bypass != null && bypass(license))
                {
                    rtmDate = store.PrimaryStore.InternalSettings.RtmBypassDate;
                }
                else
                {
                    throw new InvalidOperationException("set rtm before calling ShowActivationPrompt");
                }
            }
            var args = new ActivationParameters
            {
                ProductName = license.ProductName,
                ProductVersion = verInfo.Version,
                LicenseVersion = license.LicenseVersion,
                ProductRtmDate = rtmDate.Value
            };

            var form = new wizardForm(_wrapper, args);

            // Thumbprints are sorted before and after the wizard so that SequenceEqual compares
            // sets rather than orderings. For example, [A,B] before and [A,B,C] after gives true;
            // removing a license also gives true.
            var thumbprints = inventory.GetLicenses(license.ProductName, license.LicenseVersion)
                .Select(x => x.Thumbprint)
                .OrderBy(x => x)
                .ToArray();

            form.ShowDialog(Owner);

            var thumbprints2 = inventory.GetLicenses(license.ProductName, license.LicenseVersion)
                .Select(x => x.Thumbprint)
                .OrderBy(x => x)
                .ToArray();

            return !thumbprints.SequenceEqual(thumbprints2);
        }

        /// <summary>
        /// A null license throws. Temporary keys are dropped before the effective filter is
        /// applied. Unless force is set, the method returns true with no splash once any filtered
        /// license is non-temporary commercial, volume commercial or a free tool.
        /// </summary>
        public bool ShowLicenseSplash(ILicenseDetail license, bool force = false)
        {
            if (license == null)
            {
                throw new ArgumentNullException("license");
            }

            var prod = license.ProductName;
            var ver = license.LicenseVersion;

            int templateId = _wrapper.GetService<ILicenseStore>().GetAdditionalLicenseData(prod, ver)?.LicenseTemplateId ?? 0;
            var services = _wrapper.GetService<ILicenseInventory>();
            var licenses = services.GetLicenses(prod, ver).Where(x => !x.IsTempKey).ToArray();
            var filtered = services.ApplyEffectiveFilter(licenses).ToArray();
            bool weGood = filtered.Any(x =>
                ((x.LicenseType == LicenseType.Commercial) && !x.IsTempKey) ||
                (x.LicenseType == LicenseType.VolumeCommercial) ||
                (x.LicenseType == LicenseType.FreeTool)
            );

            if (!force && weGood)
            {
                return true;
            }

            // With no installed license at all, a synthetic license is built that carries only the
            // template id feature. That id is 0 when the store has no additional data. The
            // synthetic license lets ManageProductVersionDetails still resolve a version and RTM
            // date, and removeSelect marks this case.
            var sample = filtered.FirstOrDefault() ?? licenses.FirstOrDefault();
            bool removeSelect = false;
            if (sample == null)
            {
                var tmp = new DeserializedLicense
                {
                    ProductName = prod,
                    LicenseVersion = ver
                };
                tmp.AddFeature(new DeserializedFeature
                {
                    Name = WellKnownFeatures.LicenseTemplateIdFeatureName,
                    FeatureValue = (ulong)templateId
                });
                sample = new LicenseDetail(tmp);
                removeSelect = true;
            }

            IProductVersionDetails vers = services.ManageProductVersionDetails(sample);
            // Missing version details, a missing RTM or an empty version make the method log and
            // return false without any splash.
            if (vers == null || vers.Rtm == null || vers.Version.IsEmpty())
            {
                _log.Error("set rtm & version with ManageProductVersionDetails before calling ShowActivationPrompt");
                return false;
            }

            var matchVer = vers.Version;

            // The first effective license drives the trial splash. The second flag is true for
            // commercial or eval-extension licenses, and the third is true for free tools.
            var e = filtered.FirstOrDefault();
            if (e != null)
            {
                if (!force)
                {
                    if ((e.LicenseType == LicenseType.VolumeCommercial)
                        || ((e.LicenseType == LicenseType.Commercial) && !e.IsTempKey))
                    {
                        return true;
                    }
                }
                SplashDriver.RunTrialSplash(_wrapper, e.ProductName, matchVer, sample.LicenseVersion, e.ExpirationDaysLeft,
                    ((e.LicenseType == LicenseType.Commercial) || (e.LicenseType == LicenseType.EvalExtension)),
                    (e.LicenseType == LicenseType.FreeTool),
                    vers.Rtm.Value);
            }
            else
            {
                // A synthetic sample means nothing is installed, so the no-license splash is shown
                // directly.
                if (removeSelect)
                {
                    SplashDriver.RunNoLicenseInstalledSplash(_wrapper, sample.ProductName, matchVer, sample.LicenseVersion, vers.Rtm.Value);
                    return true;
                }

                // Here no license passed the effective filter. Licenses of expirable types produce
                // the expired splash, with flags for whether an eval extension is possible and
                // whether a license can be obtained. Any other kind produces the no-license
                // splash.
                var onlyExp = licenses.Where(
                        x =>
                            (x.LicenseType == LicenseType.FullLicense) ||
                            (x.LicenseType == LicenseType.EvalExtension) ||
                            ((x.LicenseType == LicenseType.Commercial) && x.IsTempKey)
                    );

                if (onlyExp.Any())
                {
                    var canExtend = onlyExp.Any(x => x.IsEvalExtendable());
                    var tryGetLicense = onlyExp.Any(x => (x.LicenseType == LicenseType.EvalExtension) || (x.LicenseType == LicenseType.Commercial));

                    SplashDriver.RunExpiredSplash(_wrapper, sample.ProductName, matchVer, ver, tryGetLicense, false, canExtend, vers.Rtm.Value);
                }
                else
                {
                    SplashDriver.RunNoLicenseInstalledSplash(_wrapper, sample.ProductName, matchVer, sample.LicenseVersion, vers.Rtm.Value);
                }
            }
            return true;
        }

        /// <summary>
        /// Requests are deduplicated on product, target version, RTM and product version, and then
        /// re-examined on every pass until all results are Ok, which returns true. Each failing
        /// item gets a dialog, ordered by product name and then license version. Retry reopens the
        /// same dialog and Cancel returns false at once. Any other result moves on to the next
        /// item, and after the last item the whole examination runs again.
        /// </summary>
        public bool ShowExpiredMaintenance(IEnumerable<MaintCheckResult> items, out List<MaintCheckResult> results)
        {
            results = new List<MaintCheckResult>();
            var inventory = _wrapper.GetService<ILicenseInventory>();

            var group = items
                .Select(x => new { x.License.ProductName, x.TargetLicenseVersion, x.TargetRtm, x.ProductVersion })
                .Distinct()
                .ToArray();

            while (true)
            {
                // Results are cleared on each pass, so on return they hold only the latest
                // examination, including the failing items when the user cancels.
                results.Clear();

                foreach (var x in group)
                {
                    results.AddRange(inventory.ExamineMaintenance(x.ProductName, x.TargetLicenseVersion, x.ProductVersion, x.TargetRtm));
                }

                var itemsToRefresh = results.Where(x => x.Status != MaintCheckState.Ok).ToArray();
                if (!itemsToRefresh.Any()) return true;

                foreach (var item in itemsToRefresh.OrderBy(x => x.License.ProductName).ThenBy(x => x.License.LicenseVersion))
                {
                    var choice = DialogResult.Retry;
                    while (choice == DialogResult.Retry)
                    {
                        MaintenanceExpired dlg = new MaintenanceExpired(item.License.ProductName, item.TargetLicenseVersion, item.ProductVersion, item.TargetRtm, TopMost);
                        choice = dlg.ShowDialog(Owner);
                        if (choice == DialogResult.Cancel)
                        {
                            return false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null sequence is treated as empty. Only commercial licenses are handed to the wizard,
        /// and any close other than Cancel counts as success.
        /// </summary>
        public bool ShowDeactivationWizard(IEnumerable<ILicenseDetail> licenses)
        {
            var items = (licenses ?? Enumerable.Empty<ILicenseDetail>())
                .Where(x => x.LicenseType == LicenseType.Commercial)
                .ToArray();
            var win = new DeactivationWizardForm(_wrapper, items);
            return win.ShowDialog(Owner) != DialogResult.Cancel;
        }
    }
}
