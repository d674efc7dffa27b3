using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ValteMex.Licensing.Framework;
using ValteMex.Licensing.Framework.LARW;
using ValteMex.Licensing.Framework.OfflineActivation;
using Xunit;

namespace LicensingFramework.Tests
{
    public class LicensingTests
    {
        // The licensing server stand-in on this machine, reached through the proxy setting: it refuses every call.
        private static readonly Stubs.LicensingServer Server = new Stubs.LicensingServer(0).Start();

        private static HttpProxyDetails RefusingProxy()
        {
            return new HttpProxyDetails { UseProxy = true, Hostname = "127.0.0.1", Port = Server.Port };
        }

        [Fact]
        public void EmptyStore_HoldsNoLicenseForUnknownProduct()
        {
            var manager = LicenseManager.GetInstanceForMaintDateCheckOnly();
            Assert.Throws<ProductLicenseNotFoundException>(() =>
                manager.GetLicenses("TestProductNotInstalled", new Version(), string.Empty, 1, DateTime.Now, false, true, true));
        }

        [Fact]
        public void OfflineActivationString_WithoutVolumeSerial_FailsAsStoreError()
        {
            // Mono has no kernel32 GetVolumeInformation, so the machine binding takes the code's store-error path.
            var ex = Assert.Throws<ValteMex.Licensing.Framework.Store.LicenseStoreException>(() =>
                ActivationCommon.GetOfflineActivationString("TestProductOffline", new ProductVersionData(new Version(2020, 2)), 2020, new DateTime(2020, 6, 1)));
            Assert.Equal(ErrorCode.LicenseStoreError, ex.ErrorCode);
        }

        [Fact]
        public void GroupedUmid_ParsesBackAndCatchesTypo()
        {
            var umid = new UmidCalculatorGrouped
            {
                Version = 3,
                RandomBytes = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 },
                HardwareSerial = new byte[] { 0xDE, 0xAD, 0xBE, 0xEF },
                RtmDate = new DateTime(2020, 6, 1),
                ProductVersion = new Version(2020, 2, 1, 0),
                TemplateId = 77
            }.ToString();
            var parsed = new UmidCalculatorGrouped();
            Assert.True(parsed.TryParse(umid), umid);
            Assert.Equal(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }, parsed.HardwareSerial);
            Assert.Equal(new Version(2020, 2, 1, 0), parsed.ProductVersion);
            Assert.Equal(77, parsed.TemplateId);
            var typo = umid.Substring(0, 3) + (umid[3] == 'A' ? 'B' : 'A') + umid.Substring(4);
            Assert.False(new UmidCalculatorGrouped().TryParse(typo));
        }

        [Fact]
        public void OnlineActivation_RefusedServer_GivesFailure()
        {
            var details = new ActivationDetails { ProductName = "TestProductOnline", ActivationKey = "TESTKEY", LicenseVersion = 1, ProductVersion = new ProductVersionData(new Version(1, 0)), Proxy = RefusingProxy() };
            var activation = new ActivationGen3();
            var ar = activation.BeginActivateLicense(details, "A", "B", "a@b.example", "1", r => { }, details.Proxy);
            Assert.True(ar.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(60)));
            var response = activation.EndActivateLicense(ar);
            Assert.Equal(ActivationResultValues.Failure, response.activationResult);
            // The stand-in refuses the HTTPS tunnel of the certificate fetch (HTTP 400): the code's ProtocolError path.
            Assert.Contains("A firewall may block the connection", response.message);
        }

        private static ProductLicense TestLicense()
        {
            return new ProductLicense("TestProductReset", 1, "Test Product", "TESTKEY0TESTKEY0TESTKEY0TESTKEY0", LicenseType.Commercial,
                DateTime.MaxValue, 0, new LicenseFeature[0], false, DateTime.MaxValue, 1);
        }

        [Fact]
        public void OnlineReset_RefusedServer_ReportsFailed()
        {
            var results = LicenseManager.GetInstanceInternal().ResetLicenses(new IProductLicense[] { TestLicense() }, RefusingProxy()).ToList();
            Assert.Single(results);
            Assert.Equal(OnlineLicenseResetResult.ResetResult.Failed, results[0].Result);
        }

        private static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static Control Scene(Form wizard)
        {
            return ((Control)Field(wizard, "scenePanel")).Controls[0];
        }

        // Shows the wizard and runs one step per timer tick; the last step closes it.
        private static void RunWizard(Form wizard, params Action[] steps)
        {
            // A step that finds the wizard not ready yet (a slow machine) is tried again on the next
            // tick; an exception must not escape into the dialog's message loop, where it would hang.
            // A wizard that refuses to close while its operation runs is asked again each tick.
            int step = 0, failures = 0, closing = 0;
            Exception error = null;
            var timer = new Timer { Interval = 1000 };
            timer.Tick += (s, e) =>
            {
                if (step < steps.Length && error == null)
                {
                    try { steps[step](); step++; }
                    catch (Exception ex) { if (++failures >= 30) error = ex; }
                }
                if (step >= steps.Length || error != null)
                {
                    if (++closing > 30) wizard.Dispose(); else wizard.Close();
                }
            };
            timer.Start();
            wizard.ShowDialog();
            timer.Dispose();
            if (error != null)
                throw error;
        }

        [Fact]
        public void ActivationWizard_OnlineActivation_ShowsRefusal()
        {
            var wizard = LicenseManager.GetActivationWizard("TestProductWizard", new ProductVersionData(new Version(2020, 2)), 2020, new DateTime(2020, 6, 1));
            var next = (Button)Field(wizard, "nextButton");
            string result = null;
            RunWizard(wizard,
                () =>
                {
                    var entry = Scene(wizard);
                    ((RadioButton)Field(entry, "connectedYesButton")).Checked = true;
                    ((CheckBox)Field(entry, "useProxyChkBox")).Checked = true;
                    ((TextBox)Field(entry, "proxyHostTextbox")).Text = "127.0.0.1";
                    ((TextBox)Field(entry, "proxyPortTextbox")).Text = Server.Port.ToString();
                    ((TextBox)Field(entry, "activationKeyBox")).Text = "TESTKEY0TESTKEY0TESTKEY0TESTKEY0";
                },
                () => next.PerformClick(),
                () =>
                {
                    var details = Field(Scene(wizard), "userDetailsControl");
                    ((TextBox)Field(details, "firstNameBox")).Text = "Test";
                    ((TextBox)Field(details, "lastNameBox")).Text = "User";
                    ((TextBox)Field(details, "phoneBox")).Text = "1";
                    ((TextBox)Field(details, "emailBox")).Text = "test@example.com";
                    ((ValteMex.Licensing.Framework.UI.ActivationWizardScenes.ActivationSceneBase)Scene(wizard)).GetState();
                },
                () => next.PerformClick(),
                () => result = Scene(wizard).GetType().Name + ": " + string.Join(" | ", Scene(wizard).Controls.Cast<Control>().Select(c => c.Text)));
            Assert.StartsWith("ActivationResultScene", result);
            Assert.Contains("Activation failed", result);
        }

        [Fact]
        public void DeactivationWizard_OnlineDeactivation_ShowsRefusal()
        {
            // The wizard takes its proxy from the licence store: point it at this machine.
            new ValteMex.Licensing.Framework.Store.SingletonLicenseStoreFactory().CreateLicenseStore().SaveHttpProxySettings(RefusingProxy());
            var wizard = LicenseManager.GetDeactivationWizard(new IProductLicense[] { TestLicense() });
            var next = (Button)Field(wizard, "nextButton");
            string result = null;
            RunWizard(wizard,
                () => next.PerformClick(),
                () => next.PerformClick(),
                () => ((CheckBox)Field(Scene(wizard), "confirmCheckBox")).Checked = true,
                () => next.PerformClick(),
                () => { },
                () =>
                {
                    // The refusal comes back asynchronously: on a busy machine the panel shows a few ticks later.
                    var failed = ((Control)Field(Scene(wizard), "failedPanel")).Visible;
                    if (!failed)
                        throw new InvalidOperationException("The deactivation has not failed yet.");
                    result = Scene(wizard).GetType().Name + ": " + failed;
                });
            Assert.Equal("DeactivationOnline: True", result);
        }

        [Fact]
        public void MaintenanceExpiredDialog_Cancel_EndsWithCancel()
        {
            var type = Type.GetType("ValteMex.Licensing.Installer.MaintenanceExpired, ValteMex.Licensing.Installer");
            var dialog = (Form)Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { "TestProductMaint", new ProductVersionData(new Version(2020, 2)), 2020, new DateTime(2020, 6, 1), false }, null);
            var result = DialogResult.None;
            var timer = new Timer { Interval = 500 };
            timer.Tick += (s, e) => { timer.Stop(); ((Button)Field(dialog, "cancelButton")).PerformClick(); };
            timer.Start();
            result = dialog.ShowDialog();
            Assert.Equal(DialogResult.Cancel, result);
            Assert.Contains("TestProductMaint", dialog.Text);
        }

        [Fact]
        public void ResourceManager_TypeWithoutResources_GivesNullEachTime()
        {
            // No .resources is embedded for this type, as for the splash form.
            var resources = new InternalResourceManager(typeof(ActivationParameters));
            Assert.Null(resources.GetObject("$this.Icon"));
            Assert.Null(resources.GetObject("$this.Icon"));
        }

        [Theory]
        [InlineData("/check:TestProductMaint;2020.2 /silent", 0)]
        [InlineData("/check:TestProductMaint /silent", 2)]
        [InlineData("/check:TestProductMaint;2020.2;x /silent", 2)]
        [InlineData("/check:TestProductMaint;2020.2;4;2020-1-01 /silent", 2)]
        public void MaintDateCheck_ExitCode(string args, int expected)
        {
            var exe = Path.Combine(Path.GetDirectoryName(typeof(LicenseManager).Assembly.Location), "ValteMex.Licensing.Installer.exe");
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false };
            using (var p = Process.Start(psi))
            {
                Assert.True(p.WaitForExit(120000));
                Assert.Equal(expected, p.ExitCode);
            }
        }
    }
}
