using System;

namespace ValteMex.NTM.Data.Models
{
    /// <summary>
    /// The one MapDetails row of a map file.
    /// </summary>
    public class MapDetails
    {
        public string MapVersion { get; set; }

        public DateTime CreationTime { get; set; }

        public string Name { get; set; }
    }
}
