/*
 * Describes one object identifier entry for transport under a data contract: its ID, name,
 * description, MIB, tree index, access and status, units, calculation, whether it has children,
 * its enumerated values as OidEnums, string type, poll type and variable type. Each value lives in
 * a private field that carries the DataMember attribute, and each public property only reads or
 * writes that field. All properties but ID also carry NetworkObjectDisplay with a caption equal to
 * the property name. Oids, declared beside OidEnum, is a Collection<string, Oid> of these.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Mib
{
    [Serializable]
    [DataContract(Name = "Oid", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class Oid : IGetIdentifier<string>
    {
        /// <summary>
        /// The serializer reads and writes these fields directly and never runs the setters; the
        /// explicit names fix the wire element names whatever the field is called. Every member has
        /// Order 1, so within that order the serializer sorts them alphabetically by name.
        /// </summary>
        [DataMember(Name = "ID", Order = 1)]
        private string id;

        /// <summary>
        /// The empty-string initializers apply only to instances built with new; the data contract
        /// serializer creates objects without running initializers, so a missing element leaves the
        /// field null. id and stringType have no initializer and start null either way.
        /// </summary>
        [DataMember(Name = "Name", Order = 1)]
        private string name = string.Empty;

        [DataMember(Name = "Description", Order = 1)]
        private string description = string.Empty;

        [DataMember(Name = "MIB", Order = 1)]
        private string mib = string.Empty;

        [DataMember(Name = "TreeIndex", Order = 1)]
        private string treeIndex = string.Empty;

        /// <summary>
        /// access, status, pollType and variableType start at their enum's zero value until set or
        /// deserialized.
        /// </summary>
        [DataMember(Name = "Access", Order = 1)]
        private AccessType access;

        [DataMember(Name = "Status", Order = 1)]
        private StatusType status;

        [DataMember(Name = "Units", Order = 1)]
        private string units = string.Empty;

        [DataMember(Name = "Calculation", Order = 1)]
        private string calculation = string.Empty;

        [DataMember(Name = "HasChildren", Order = 1)]
        private bool hasChildren;

        /// <summary>
        /// enums starts null, and nothing here creates an OidEnums, so Enums stays null until it is
        /// set or deserialized.
        /// </summary>
        [DataMember(Name = "Enums", Order = 1)]
        private OidEnums enums;

        [DataMember(Name = "StringType", Order = 1)]
        private string stringType;

        [DataMember(Name = "PollType", Order = 1)]
        private OidPollType pollType;

        [DataMember(Name = "VariableType", Order = 1)]
        private OidVariableType variableType;

        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        [NetworkObjectDisplay(Caption = "Name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [NetworkObjectDisplay(Caption = "TreeIndex")]
        public string TreeIndex
        {
            get { return treeIndex; }
            set { treeIndex = value; }
        }

        [NetworkObjectDisplay(Caption = "Description")]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        [NetworkObjectDisplay(Caption = "MIB")]
        public string MIB
        {
            get { return mib; }
            set { mib = value; }
        }

        [NetworkObjectDisplay(Caption = "Access")]
        public AccessType Access
        {
            get { return access; }
            set { access = value; }
        }

        [NetworkObjectDisplay(Caption = "Status")]
        public StatusType Status
        {
            get { return status; }
            set { status = value; }
        }

        [NetworkObjectDisplay(Caption = "Units")]
        public string Units
        {
            get { return units; }
            set { units = value; }
        }

        [NetworkObjectDisplay(Caption = "Calculation")]
        public string Calculation
        {
            get { return calculation; }
            set { calculation = value; }
        }

        [NetworkObjectDisplay(Caption = "HasChildren")]
        public bool HasChildren
        {
            get { return hasChildren; }
            set { hasChildren = value; }
        }

        [NetworkObjectDisplay(Caption = "Enums")]
        public OidEnums Enums
        {
            get { return enums; }
            set { enums = value; }
        }

        [NetworkObjectDisplay(Caption = "StringType")]
        public string StringType
        {
            get { return stringType; }
            set { stringType = value; }
        }

        [NetworkObjectDisplay(Caption = "PollType")]
        public OidPollType PollType
        {
            get { return pollType; }
            set { pollType = value; }
        }

        [NetworkObjectDisplay(Caption = "VariableType")]
        public OidVariableType VariableType
        {
            get { return variableType; }
            set { variableType = value; }
        }
    }
}
