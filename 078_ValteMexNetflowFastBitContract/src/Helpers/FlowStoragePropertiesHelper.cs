/*
 * Reads, creates and upgrades an XML properties file that records the flow-storage schema version
 * of a database folder. TryGetFlowStorageSchemaVersion reads the number from the file's Version
 * element; when the file is absent, it infers version 1 from the folder layout.
 * CreateFlowStoragePropertiesFile writes the current version, and UpgradeFlowStorageSchemaVersion
 * overwrites an existing file's Version with it. These three methods report failure as false plus
 * a log entry rather than an exception. Upgrade loads the existing file, so it returns false when
 * no file exists yet.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using ValteMex.Logging;
namespace ValteMex.Netflow.FastBit.Contract.Helpers
{
    public static class FlowStoragePropertiesHelper
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Current schema version, written by both Create and Upgrade.
        /// </summary>
        public static readonly int FlowStorageSchemaVersion = 3;
        public static readonly int MinimumSupportedUpgradeSchemaVersion = 1;

        private const string flowStorageFile = "FlowStorageProperties.xml";
        private const string rootElement = "FlowStorageSchemaConfiguration";
        private const string versionElement = "Version";

        /// <summary>
        /// Returns true with the detected version, or false with version -1 when neither the file
        /// nor the version 1 layout can be read.
        /// </summary>
        public static bool TryGetFlowStorageSchemaVersion(string databaseFolder, out int version)
        {
            log.DebugFormat("Start reading from {0} in folder:{1}", flowStorageFile, databaseFolder);
            // version stays -1 on every false return, including a parse failure, because
            // Int32.Parse throws before the assignment.
            version = -1;
            // This check runs outside the try block, so a null folder makes Path.Combine throw
            // ArgumentNullException out of this method.
            if (!CheckIfFlowStoragePropertiesFileExist(databaseFolder)) 
            {
                log.Info("Flow Storage properties file does not exist, checking for schema v1 folder");
                if (!IsFlowStorageVersion1Folder(databaseFolder))
                {
                    log.InfoFormat("Unable to detect version of {0} folder.",databaseFolder);
                    return false;
                }

                log.Info("Detected Flow Storage schema version 1 folder");
                // A folder without the properties file that still has both expected subfolders is
                // treated as schema version 1.
                version = 1;
                return true;
            }

            try
            {
                XElement root = XElement.Load(Path.Combine(databaseFolder, flowStorageFile));

                // Only the Version child is read, and the root name is not checked. For example, a
                // Version element holding 3 yields 3. A missing element gives
                // NullReferenceException and non-numeric text gives FormatException; both are
                // caught below.
                version = Int32.Parse(root.Element(versionElement).Value);
                log.InfoFormat("Detected schema version: {0}", version);
                return true;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Exception was throw while reading from {0}. Exception:{1}",flowStorageFile,ex);
            }
            return false;
        }

        public static bool CheckIfFlowStoragePropertiesFileExist(string databaseFolder)
        {
            string path = Path.Combine(databaseFolder, flowStorageFile);
            return File.Exists(path);
        }

        public static bool CreateFlowStoragePropertiesFile(string databaseFolder)
        {
            log.DebugFormat("Start creating {0} in folder:{1} with schema version {2}", flowStorageFile,databaseFolder, FlowStorageSchemaVersion);
            try
            {
                // Produces a FlowStorageSchemaConfiguration root wrapping Version 3. Invariant
                // culture keeps the digits culture-neutral, and Save replaces any existing file.
                XElement root = new XElement(rootElement,
                                             new XElement(versionElement, (new XText(FlowStorageSchemaVersion.ToString(CultureInfo.InvariantCulture)))));

                root.Save(Path.Combine(databaseFolder, flowStorageFile));
                log.InfoFormat("{0} was created succesfuly in folder:{1}", flowStorageFile, databaseFolder);

                return true;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Exception was throw while creating {0}. Exception :{1}", flowStorageFile, ex);
            }

            return false;
        }

        /// <summary>
        /// Writes the current version whatever value is stored, and keeps every other element of
        /// the file unchanged.
        /// </summary>
        public static bool UpgradeFlowStorageSchemaVersion(string databaseFolder)
        {
            log.DebugFormat("Start writing to {0} in folder:{1}", flowStorageFile,databaseFolder);
            try
            {
                XElement root = XElement.Load(Path.Combine(databaseFolder, flowStorageFile));

                // If Version is missing, Element returns null; the assignment then throws, and the
                // exception is caught, so the method returns false.
                root.Element(versionElement).Value = FlowStorageSchemaVersion.ToString(CultureInfo.InvariantCulture);
                root.Save(Path.Combine(databaseFolder, flowStorageFile));
                log.InfoFormat("{0} was updated succesfuly in folder:{1} with schema version {2}", flowStorageFile, databaseFolder, FlowStorageSchemaVersion);

                return true;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Exception was throw while writing to {0}. Exception: {1}", flowStorageFile, ex);
            }
            return false;
        }

        /// <summary>
        /// Exceptions raised while checking are logged as warnings and count as not version 1.
        /// </summary>
        static bool IsFlowStorageVersion1Folder(string databaseFolder)
        {
            log.DebugFormat("Start checking if folder:{0} is flow storage v1 folder", databaseFolder);
            try
            {
                string flowsFolder = Path.Combine(databaseFolder,"Flows");
                string segmentsFolder = Path.Combine(databaseFolder, "IPGroupSegments");
                bool isFlowsCondition = Directory.Exists(flowsFolder);
                bool isSegmentsConditions = Directory.Exists(segmentsFolder);

                log.InfoFormat("Directory: {0}. Exist:{1}",flowsFolder,isFlowsCondition);
                log.InfoFormat("Directory: {0}. Exist:{1}", segmentsFolder, isSegmentsConditions);


                // Both the Flows and IPGroupSegments subfolders must exist; one alone is not
                // enough.
                return isFlowsCondition && isSegmentsConditions;
            }
            catch (Exception ex)
            {
                log.WarnFormat("Exception was throw file checking directory:{0}. Exception:{1}",databaseFolder,ex);
            }

            return false;
        }
    }
}
