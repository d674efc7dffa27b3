using System.Collections.Generic;
using ValteMex.Orion.Diagnostics.WebApi.Validation;

namespace ValteMex.Orion.Diagnostics.WebApi.Models
{
    /// <summary>
    /// A run request from the web page: the objects to collect and the options chosen for them.
    /// SaveFolder is set by the service, not by the client.
    /// </summary>
    public class RunDiagnosticsParameters
    {
        [MinElements(1)]
        public List<DiagnosticsObjectId> DiagObjectIds { get; set; }

        public int IgnoreFilesOlderThanDays { get; set; }

        public List<string> IncludedGroups { get; set; }

        public List<string> IncludedTasks { get; set; }

        public string SaveFolder { get; set; }
    }
}
