/*
 * Describes one named value in an object identifier's enumeration, kept in private id and name
 * fields that carry the DataMember attributes. It also declares OidEnums and Oids as
 * Collection<string, ...> subclasses with their own data contract names and no added members.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Mib
{
    [Serializable]
    [DataContract(Name = "OidEnum", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class OidEnum : IGetIdentifier<string>
    {
        [DataMember(Name = "Id", Order = 1)]
        private string id;

        [DataMember(Name = "Name", Order = 1)]
        private string name = string.Empty;

        [NetworkObjectDisplay(Caption = "Id")]
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        [NetworkObjectDisplay(Caption = "Name")]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Read-only alias over the same field as Id, so setting Id changes ID too; it has no
        /// DataMember, so the value is serialized only once.
        /// </summary>
        public string ID
        {
            get { return id; }
        }
    }

    [Serializable]
    [DataContract(Name = "OidEnums", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class OidEnums : Collection<string, OidEnum>
    {
    }

    [Serializable]
    [DataContract(Name = "Oids", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class Oids : Collection<string, Oid>
    {
    }
}
