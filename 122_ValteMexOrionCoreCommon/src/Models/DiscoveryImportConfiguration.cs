/*
 * Data contract naming a discovery profile by ID, the node IDs to import, and a flag for deleting
 * the profile after the import.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Name = "DiscoveryImportConfiguration", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class DiscoveryImportConfiguration
    {
        [DataMember]
        public int ProfileID { get; set; }

        [DataMember]
        public List<int> NodeIDs { get; set; }

        [DataMember]
        public bool DeleteProfileAfterImport { get; set; }
    }
}
