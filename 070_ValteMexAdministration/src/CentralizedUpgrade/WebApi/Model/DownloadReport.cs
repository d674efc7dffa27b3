using System;
using System.Collections.Generic;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.CentralizedUpgrade.WebApi.Model
{
    /// <summary>
    /// A server's download progress over all its executors, as it is kept (as JSON) in the
    /// session's Download column.
    /// </summary>
    public class DownloadReport
    {
        public Dictionary<Guid, Progress> SessionEvents { get; set; }

        public int Percent { get; set; }

        public ProgressStatus Status { get; set; }

        public ErrorReport ErrorReport { get; set; }

        public string DownloadSpeed { get; set; }
    }
}
