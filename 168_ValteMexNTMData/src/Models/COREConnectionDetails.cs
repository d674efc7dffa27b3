using System;

namespace ValteMex.NTM.Data.Models
{
    /// <summary>
    /// The monitoring server a map is exported to.
    /// </summary>
    public class COREConnectionDetails
    {
        public int Id { get; set; }

        public string ServerAddress { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public Guid? MapId { get; set; }
    }
}
