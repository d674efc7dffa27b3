using Data = ValteMex.Reporting.Models.Data;
using Newtonsoft.Json;
using System.Linq; using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization; // Different use of XML in classes. It was used during c# to java conversion

namespace ValteMex.Reporting.Models.Selection
{
    /// <summary>
    /// Describes one selectable field, with its reference, display text, type info and navigation
    /// path.
    /// </summary>
    [DataContract]
	public class Field
    {
        /// <summary>
        /// Reference of field for QField object
        /// It should be in format EntityName|PropertyName
        /// </summary>
        [DataMember]
		public FieldRef RefID { get; set; }

        /// <summary>
        /// Human readable name of field
        /// </summary>
        [DataMember]
		public string DisplayName { get; set; }

        /// <summary>
        /// Has no DataMember, so data-contract serialization does not include it.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Not used anymore - you can set this to empty
        /// </summary>
        [DataMember]
		public string OwnerDisplayName { get; set; }

        /// <summary>
        /// Path to this field from the master table (Define in Expr.cs)
        /// Nodes|Volume>CustomProperties>Server Type
        /// Entity path is separated by "|" and navigation path by ">"
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
		public string NavigationPath { get; set; }

        /// <summary>
        /// Extended info about field - see DataTypeInfo definition for more info
        /// dataTypeInfo cannot be null
        /// </summary>
        [DataMember]
        public Data.DataDeclaration DataTypeInfo { get; set; }

        /// <summary>
        /// NavigationPath object for navigation through related entities
        /// </summary>
        [JsonProperty]
        public NavigationLinkItem[] NavigationPathItems { get; set; }

        public override string ToString()
        {
			// Used for debugging output; the RefID part prints the full Data string.
			return string.Format("{0}, ID=[{1}]", this.DisplayName, this.RefID);
        }
    }
}
