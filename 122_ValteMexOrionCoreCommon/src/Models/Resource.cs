/*
 * Models a monitored resource as a tree: each Resource has a name, an integer Data value, a text
 * variant, a type, a subtype, a parent index and a child Resources collection. Add and ExistsData
 * work only on the direct children. ResourceInterface extends it with interface fields, and
 * setting ifDescr, ifAlias or ifName rebuilds Name from them, but only once ResourceType is
 * Interface. The base fields are private but written directly by Add when it builds a child.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// Class defines resource (ComponentAvailability or CheckDataPoint) on Monitored End-Point (MEP)
    /// </summary>
    [Serializable]
    [DataContract(Name = "Resource", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class Resource
    {
        [DataMember(Name = "Name", Order = 1)]
        private string name;

        [NetworkObjectDisplayAttribute(Caption = "Name")]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [DataMember(Name = "Data", Order = 1)]
        private int data;

        [DataMember(Name = "DataVariant", Order = 1)]
        private string dataVariant = String.Empty;

        /// <summary>
        /// Decides whether ResourceInterface derives Name from its interface fields.
        /// </summary>
        [DataMember(Name = "ResourceType", Order = 1)]
        private ResourceType resourceType;

        [DataMember(Name = "SubType", Order = 1)]
        private string subType;

        /// <summary>
        /// Contract names are what the other side matches on, so changing one breaks reading data
        /// written under the old name.
        /// </summary>
        [DataMember(Name = "ParentInde", Order = 1)]
        private int parentIndex;

        /// <summary>
        /// Starts as an empty collection so Add and ExistsData work on a new instance. If the
        /// property is set to null, both of them throw.
        /// </summary>
        [DataMember(Name = "Resources", Order = 1)]
        private Resources resources = new Resources();

        public int Data
        {
            get { return this.data; }
            set { this.data = value; }
        }

        public string DataVariant
        {
            get { return this.dataVariant; }
            set { this.dataVariant = value; }
        }

        public ResourceType ResourceType
        {
            get { return this.resourceType; }
            set { this.resourceType = value; }
        }

        public string SubType
        {
            get { return this.subType; }
            set { this.subType = value; }
        }

        public int ParentIndex
        {
            get { return this.parentIndex; }
            set { this.parentIndex = value; }
        }

        public Resources Resources
        {
            get { return this.resources; }
            set { this.resources = value; }
        }

        /// <summary>
        /// The child gets only data, name and dataVariant. Its ResourceType is the enum default and
        /// its own child collection is empty.
        /// </summary>
        public void Add(int data, string name, string dataVariant)
        {
            Resource resource = new Resource();
            resource.data = data;
            resource.name = name;
            resource.dataVariant = dataVariant;
            this.resources.Add(resource);        
        }

        /// <summary>
        /// Scans only direct children and stops at the first match. A value held by a grandchild is
        /// not found.
        /// </summary>
        public bool ExistsData(int data)
        {
            foreach (Resource resource in this.resources)
            {
                if (resource.data == data)
                    return true;
            }
            return false;
        }
        
    }

    [Serializable]
    [DataContract(Name = "ResourceInterface", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class ResourceInterface : Resource
    {
        #region Private Variables

        [DataMember(Name = "ifDescr", Order = 1)]
        private string _ifDescr;

        [DataMember(Name = "ifAlias", Order = 1)]
        private string _ifAlias;

        [DataMember(Name = "ifOperStatus", Order = 1)]
        private int _ifOperStatus;

        [DataMember(Name = "ifType", Order = 1)]
        private int _ifType;

        [DataMember(Name = "ifTypeName", Order = 1)]
        private string _ifTypeName;

        [DataMember(Name = "ifTypeDescription", Order = 1)]
        private string _ifTypeDescription;

        [DataMember(Name = "ifName", Order = 1)]
        private string _ifName;

        [DataMember(Name = "ifMACAddress", Order = 1)]
        private string _ifMACAddress;

        [DataMember(Name = "ifMTU", Order = 1)]
        private int _ifMTU;

        [DataMember(Name = "ifSpeed", Order = 1)]
        private string _ifSpeed;

        #endregion


        #region Properties

        public string ifDescr
        {
            get { return this._ifDescr; }
            // Each of the three naming setters rebuilds Name. ResourceType must already be
            // Interface, or Name is left unchanged.
            set 
            { 
                this._ifDescr = value;
                this.SetInterfaceFullName();
            }
        }

        public string ifAlias
        {
            get { return this._ifAlias; }
            set 
            { 
                this._ifAlias = value;
                this.SetInterfaceFullName();
            }
        }

        public int ifOperStatus
        {
            get { return this._ifOperStatus; }
            set { this._ifOperStatus = value; }
        }

        public int ifType
        {
            get { return this._ifType; }
            set { this._ifType = value; }
        }

        public string ifTypeName
        {
            get { return this._ifTypeName; }
            set { this._ifTypeName = value; }
        }

        public string ifTypeDescription
        {
            get { return this._ifTypeDescription; }
            set { this._ifTypeDescription = value; }
        }

        public string ifName
        {
            get { return this._ifName; }
            set 
            { 
                this._ifName = value;
                this.SetInterfaceFullName();
            }
        }

        /// <summary>
        /// Builds a display name from ifName, ifAlias and ifDescr. For example, ifName "1/22" with
        /// alias "Uplink" gives "Port 1/22 · Uplink". Descr "Ethernet 0" with name "Eth-0" and no
        /// alias gives "Ethernet 0 - Eth-0".
        /// </summary>
        private void SetInterfaceFullName()
        {
            if (ResourceType != ResourceType.Interface)
                return;

            string interfaceFullName = "?";


            // True only when ifName is non-empty, contains a slash, and every character is a digit
            // or slash.
            bool notNullIfNameContainsSlashOnlyNumbers = false;

            if (!String.IsNullOrEmpty(this.ifName))
            {
                if (ifName.Contains("/")) // some cisco version shows Port 1/22 or even 2/1/2
                {
                    notNullIfNameContainsSlashOnlyNumbers = true;
                }

                if (notNullIfNameContainsSlashOnlyNumbers)
                {
                    // Char.IsNumber also accepts non-ASCII numeric characters. An ifName such as
                    // "Gi1/0/1" fails here and falls to the descr-based branch.
                    for (int index = 0; index < this.ifName.Length; index++)
                    {
                        if (!Char.IsNumber(ifName[index]) && ifName[index] != '/')
                        {
                            notNullIfNameContainsSlashOnlyNumbers = false;
                            break;
                        }
                    }
                }
            }

            if (notNullIfNameContainsSlashOnlyNumbers)
            {
                // When there is no alias, the descr fills the slot, for example "Port 1/22 ·
                // GigabitEthernet1/0/22".
                interfaceFullName = String.Format("Port {0} · {1}", this.ifName, String.IsNullOrEmpty(this.ifAlias) ? this.ifDescr : this.ifAlias);
            }
            else
            {
                interfaceFullName = this.ifDescr;
                if (!string.IsNullOrEmpty(this.ifAlias))
                {
                    interfaceFullName += " · " + this.ifAlias;
                }
                else if (this.ifName != null)
                {
                    if (interfaceFullName != null)
                    {
                        // Spaces are stripped from descr and hyphens from ifName before an
                        // uppercase comparison. Descr "Gi 0/1" and name "Gi-0/1" both give
                        // "GI0/1", so nothing is appended.
                        if (interfaceFullName != this.ifName && interfaceFullName.Replace(" ", "").Trim().ToUpper() != this.ifName.Replace("-", "").Trim().ToUpper())
                        {
                            interfaceFullName += " - " + this.ifName;
                        }
                    }
                    else
                    {
                        // With no descr and no alias, the name alone is used.
                        interfaceFullName = ifName;
                    }
                }
            }

            // Name can end up null when ifDescr and ifName are both null and there is no alias.
            this.Name = interfaceFullName;
        }

        public string ifMACAddress
        {
            get { return this._ifMACAddress; }
            set { this._ifMACAddress = value; }
        }

        public int ifMTU
        {
            get { return this._ifMTU; }
            set { this._ifMTU = value; }
        }

        public string ifSpeed
        {
            get { return this._ifSpeed; }
            set { this._ifSpeed = value; }
        }

        #endregion
    }
}
