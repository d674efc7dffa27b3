// The product's usage statistics library (application improvement program) is not in the tree;
// this keeps the calls the NTM client makes: each event is written to the log, nothing is sent.
namespace ValteMex.Net.ApplicationImprovementProgramLibrary
{
    using ValteMex.Logging;

    public static class StatStorage
    {
        private static readonly Log log = new Log();

        public enum CommonAppEvents
        {
            DangerZone,
            Edge,
            EdgeLayerView,
            ObjectGroupedByProperty,
            Printing,
            RunDiscovery,
            VersionAndLicense,
            VisioExportDone,
            reportShown
        }

        public static void Write(string product, CommonAppEvents appEvent)
        {
            Write(product, appEvent.ToString(), string.Empty);
        }

        public static void Write(string product, CommonAppEvents appEvent, string value)
        {
            Write(product, appEvent.ToString(), value);
        }

        public static void Write(string product, string name, string value)
        {
            log.Debug($"Usage statistic {product}/{name}: {value}");
        }
    }
}
