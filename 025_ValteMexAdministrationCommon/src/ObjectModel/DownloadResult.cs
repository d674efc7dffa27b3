using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// The final status of a download request and the local paths of the files it fetched.
    /// </summary>
    public class DownloadResult
    {
        public ProgressStatus Status { get; set; }

        public IEnumerable<string> InstallerLocations { get; set; } = Enumerable.Empty<string>();
    }
}
