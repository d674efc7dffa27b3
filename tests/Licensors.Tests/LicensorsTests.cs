using System;
using System.Reflection;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.NTUtilities.Licensor;
using Xunit;

namespace Licensors.Tests
{
    // The programs' Main starts with TelneLor's strong-name check, which under Mono stops at the
    // mscoree P/Invoke; these tests start behind it, where Main goes on.
    public class LicensorsTests
    {
        private static Type Program(string assembly) => Assembly.Load(assembly).GetType(assembly + ".Program");

        private static object Call(Type program, string method, params object[] args) =>
            program.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).Invoke(null, args);

        [Fact]
        public void StatusWindowShowsThatNoLicenseWasLoaded()
        {
            using (var form = new MainForm(null))
            {
                form.Show();
                Assert.Equal("TelneLor Remote Support", form.Text);
                Assert.Contains("(The license could not be loaded)", form.Controls["licenseDetails"].Text);
                form.Close();
            }
        }

        [Theory]
        [InlineData(LicenseType.Evaluation, LicenseType.Commercial, 1)]
        [InlineData(LicenseType.Commercial, LicenseType.Evaluation, 0)]
        public void MrcLicensorPicksTheBetterLicense(LicenseType mrc, LicenseType ntu, int better)
        {
            var licenses = new ILicenseDetail[] { new LicenseDetail(new DeserializedLicense { LicenseType = mrc }), new LicenseDetail(new DeserializedLicense { LicenseType = ntu }) };
            Assert.Same(licenses[better], Call(Program("ValteMex.MRC.Licensor"), "GetBetterLicense", licenses[0], licenses[1]));
            Assert.Same(licenses[1], Call(Program("ValteMex.MRC.Licensor"), "GetBetterLicense", null, licenses[1]));
        }
    }
}
