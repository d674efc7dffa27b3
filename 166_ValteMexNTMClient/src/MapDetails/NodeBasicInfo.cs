/*
 * Holds a node's descriptive fields for showing and editing in a property grid. Attributes hide
 * internal members, mark others read-only, and attach localized captions, type converters and
 * editors. The name, primary role and polling address keep the raw assigned text but return a
 * cleaned form when read. The cleaning removes a marker text taken from the resources and trims
 * whitespace. The constructor creates the collection-valued members empty, and the two grid
 * collections always report that they need serializing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using ValteMex.NTM.Strings;

namespace ValteMex.NTM.Client.MapDetails
{
    public sealed class NodeBasicInfo : ICloneable
    {
        /// <summary>
        /// All four collection members are created here so a new instance never holds null for
        /// them. Scalar properties start null, or false for IsDirty.
        /// </summary>
        public NodeBasicInfo()
        {
            IpAddresses = new List<string>();
            AllNodeRoleWithIcons = new Dictionary<string, Bitmap>();
            IpAddressesCollection = new StringValuesCollectionBase<string>();
            RolesCollection = new StringValuesCollectionBase<CustomRole>();
        }

        [Browsable(false)]
        public int NodeID { get; set; }

        /// <summary>
        /// Stores the value exactly as assigned; only the getter cleans it.
        /// </summary>
        private string _nodeName;
        [DefaultValue("")]
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_VB0_63")]
        [TypeConverter(typeof(NodeBasicInfoStringTypeConverter))]
        public string NodeName
        {
            // Reading can differ from what was written. For example, assigning " Core1 " reads
            // back as "Core1", and any marker text is removed too.
            get { return CorrectValueGet(_nodeName); }
            set { _nodeName = value; }
        }

        [Browsable(false)]
        public string NamesHistory { get; set; }

        [Browsable(false)]
        public string OriginalName { get; set; }

        [Browsable(false)]
        public string OriginalIp { get; set; }

        [Browsable(false)]
        public string OriginalRole { get; set; }

        [Browsable(false)]
        public string MapPath { get; set; }

        private string _nodeRolePrimary;
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_MG0_1")]
        [Editor(typeof(NodeRolePropertyGridEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(NodeBasicInfoStringTypeConverter))]
        public string NodeRolePrimary
        {
            get { return CorrectValueGet(_nodeRolePrimary); }
            set { _nodeRolePrimary = value; }
        }
        
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_MG0_2")]
        [ReadOnly(true)]
        [TypeConverter(typeof(CustomCollectionConverter))]
        [Editor(typeof(CustomCollectionEditor), typeof(UITypeEditor))]
        public StringValuesCollectionBase<CustomRole> RolesCollection { get; set; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Dictionary<string, Bitmap> AllNodeRoleWithIcons { get; set; }

        private string _pollingIp;
        [DefaultValue("")]
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_MG0_5")]
        [TypeConverter(typeof(NodeBasicInfoStringTypeConverter))]
        public string PollingIpAddress
        {
            get { return CorrectValueGet(_pollingIp); }
            set { _pollingIp = value; }
        }

        /// <summary>
        /// Read-only text properties like this one return their value unchanged; only the three
        /// converter-backed properties pass through CorrectValueGet.
        /// </summary>
        [DefaultValue("")]
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_MG0_4")]
        [ReadOnly(true)]
        public string PhysicalAddress { get; set; }

        /// <summary>
        /// Separate from IpAddressesCollection, and nothing in this class copies items between the
        /// two.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<string> IpAddresses { get; set; }

        [ReadOnly(true)]
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_VB0_98")]
        [TypeConverter(typeof(CustomCollectionConverter))]
        [Editor(typeof(CustomCollectionEditor), typeof(UITypeEditor))]
        public StringValuesCollectionBase<string> IpAddressesCollection { get; set; }

        [DefaultValue("")]
        [ReadOnly(true)]
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_VB0_31")]
        public string HostName { get; set; }

        /// <summary>
        /// Removes every occurrence of the marker resource text, then trims leading and trailing
        /// whitespace. A null input stays null rather than becoming empty. The Contains test only
        /// skips the Replace call, and the result is the same either way.
        /// </summary>
        private string CorrectValueGet(string value)
        {
            if (value != null)
                return (value.Contains(Resources.LSLIBCODE_MG0_14)
                    ? value.Replace(Resources.LSLIBCODE_MG0_14, string.Empty)
                    : value).Trim();

            return null;
        }

        [DefaultValue("")]
        [ReadOnly(true)]
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_MG0_3")]
        public string SystemName { get; set; }

        [ReadOnly(true)]
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_VB0_41")]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string SystemDescription { get; set; }

        [DefaultValue("")]
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_VB0_37")]
        [ReadOnly(true)]
        public string MachineType { get; set; }

        [DefaultValue("")]
        [ReadOnly(true)]
        [Browsable(false)]
        public string Model { get; set; }

        [DefaultValue("")]
        [ReadOnly(true)]
        [Browsable(false)]
        public string SysObjectId { get; set; }

        [DefaultValue("")]
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_VB0_38")]
        [ReadOnly(true)]
        [Editor(typeof(NodeRolePropertyGridEditor), typeof(UITypeEditor))]
        public string Vendor { get; set; }

        [Browsable(false)]
        public string VendorIcon { get; set; }

        [DefaultValue("")]
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_MG0_9")]
        [ReadOnly(true)]
        public string SystemLocation { get; set; }

        [ReadOnly(true)]
        [DefaultValue("")]
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_VB0_40")]
        public string Contact { get; set; }

        [DefaultValue("")]
        [DisplayNameLocalized(typeof(Resources), "LSLIBCODE_VB0_42")]
        [ReadOnly(true)]
        public string PollingMethod { get; set; }

        /// <summary>
        /// No setter in this class changes this flag, so code that edits the node must set and
        /// clear it itself.
        /// </summary>
        [Browsable(false)]
        public bool IsDirty { get; set; }

        /// <summary>
        /// The component model finds ShouldSerialize methods by name. Returning true makes the grid
        /// treat these collections as always modified and show them in bold, and makes serializers
        /// always write them. A collection has no DefaultValue to compare against.
        /// </summary>
        public bool ShouldSerializeIpAddressesCollection()
        {
            return true;
        }

        public bool ShouldSerializeRolesCollection()
        {
            return true;
        }

        /// <summary>
        /// MemberwiseClone copies field values only. Strings are immutable, so the text properties
        /// are effectively independent. The lists, the bitmap dictionary and both collections stay
        /// shared references, so changing their contents through the clone also changes the source.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
