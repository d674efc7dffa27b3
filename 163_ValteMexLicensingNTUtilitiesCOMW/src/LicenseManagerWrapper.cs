/*
 * COM entry point for finding this product's license. The constructor sets up logging, runs the
 * Gen4 licensing check and gets the license services. GetLicense then reads the inventory for the
 * product and version. When the inventory is empty, it loads an evaluation license file and reads
 * the inventory again.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using ValteMex.Licensing.Gen4;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using NTUtilities.Licensing.Common;
using ValteMex.Logging;

namespace ValteMex.Licensing.NTUtilities.COMWrapper
{
    [ComVisible(true)]
    [Guid("D938305F-383C-41fa-8EB4-AE5C5D98BCB9")]
    public class LicenseManagerWrapper : ILicenseManagerWrapper
    {
        private static readonly Log _log = new Log();
        private readonly ILicenseServices licServices;

        public LicenseManagerWrapper()
        {
            Log.Configure();
            _log.Info("COMWrapper started");

            // A failed check turns its message into a SecurityException thrown from the
            // constructor, so the object is never created.
            TelneLor.LicensingGen4Checker.CheckLicensingGen4(Assembly.GetAssembly(typeof(LicenseServiceSource)).Location, message => { throw new SecurityException(message); });

            licServices = new LicenseServiceSource().Services();
        }

        /// <summary>
        /// A relative name resolves against the process's current directory; a missing file gives
        /// an empty string, not an exception.
        /// </summary>
        private static string GetLicFileMod(string licFilePath)
        {
            return File.Exists(licFilePath) ? File.ReadAllText(licFilePath, Encoding.ASCII) : String.Empty;
        }

        /// <summary>
        /// Any exception while loading is logged as a warning and swallowed, so GetLicense still
        /// goes on to read the inventory again.
        /// </summary>
        private static void Create14DayEvalMod(ILicenseServices licServices, string licFileName)
        {
            try
            {
                // Try to create a 14 day license
                var offMgr = licServices.GetService<IOfflineManagement>();
                var fullText = GetLicFileMod(licFileName);
                offMgr.LoadContent(fullText).FirstOrDefault();
            }
            catch (Exception ex)
            {
                _log.Warn("We got an exception while creating 14-day evaluation license", ex);
            }
        }

        //#INPUT: Nothing
        //RESULT: Returns a Product Object wrapping the first license found
        public IProductLicenseWrapper GetLicense()
        {
            var allLicense = licServices.GetService<ILicenseInventory>().GetLicenses(LicenseInfo.ProductName, LicenseInfo.LicenseVersion).ToArray();
            // After the evaluation load, the return line reads the inventory again so it sees any
            // newly added license. If there is still none, FirstOrDefault passes null and
            // HasValidLicense reports false.
            if (allLicense.Length == 0)
                Create14DayEvalMod(licServices, "DRS-10-Evaluation.lic");
            //Call and check for a license
            return new ProductLicenseWrapper(licServices.GetService<ILicenseInventory>().GetLicenses(LicenseInfo.ProductName, LicenseInfo.LicenseVersion).FirstOrDefault());
        }
    }
}
