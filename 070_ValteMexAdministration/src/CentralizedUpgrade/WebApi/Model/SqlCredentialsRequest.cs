using System.Runtime.Serialization;

namespace ValteMex.Administration.CentralizedUpgrade.WebApi.Model
{
    /// <summary>
    /// The database server and account whose database-creation rights are checked.
    /// </summary>
    [DataContract]
    public class SqlCredentialsRequest
    {
        [DataMember(Name = "server")]
        public string Server { get; set; }

        [DataMember(Name = "username")]
        public string Username { get; set; }

        [DataMember(Name = "password")]
        public string Password { get; set; }

        [DataMember(Name = "isWinAuth")]
        public bool IsWinAuth { get; set; }

        [DataMember(Name = "encrypt")]
        public bool Encrypt { get; set; }

        [DataMember(Name = "trustServerCertificate")]
        public bool TrustServerCertificate { get; set; }
    }
}
