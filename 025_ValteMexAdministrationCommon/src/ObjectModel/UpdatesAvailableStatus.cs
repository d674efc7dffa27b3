using System;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// Whether the catalog holds newer versions than the files pre-staged for the session.
    /// </summary>
    public class UpdatesAvailableStatus
    {
        public bool IsNewerVersionExists { get; set; }

        public DateTimeOffset? FilesPreStagedDate { get; set; }
    }
}
