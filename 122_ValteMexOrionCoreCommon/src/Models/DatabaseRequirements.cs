using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// What a module's manifest asks of the Orion database: whether it runs on Azure SQL, and the
    /// SQL Server features it needs.
    /// </summary>
    [Serializable]
    [DataContract(Name = "DatabaseRequirements", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class DatabaseRequirements
    {
        [Flags]
        public enum DatabaseFeatures
        {
            None = 0,
            Columnstore = 1,
            InMemoryOltp = 2
        }

        [DataMember]
        public bool AzureSupported { get; set; }

        [DataMember]
        public DatabaseFeatures RequiredFeatures { get; set; }
    }
}
