using System;
using System.Runtime.Serialization;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting
{
    /// <summary>
    /// We're supposed to extend the DataSelector class so it talks to the Orion API,
    /// *BUT*, we cannot assume that the customer can distribute the Orion DLL.
    /// (And we cannot distribute it either.)
    /// This serializable class can be used to provide crucial "navigation hints"
    /// between the data selectors and the renderers.
    /// </summary>
    [DataContract]
    public class FieldsGroup
    {
        /// <summary>
        /// Carries the navigation hints as plain serializable data, so no assembly beyond this one
        /// is needed to read them on either side of the data contract.
        /// </summary>
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public string GroupID { get; set; }
        [DataMember]
        public string NavigationPath { get; set; }
        [DataMember]
        public NavigationLinkItem[] NavigationPathItems { get; set; }

        /// <summary>
        /// Diagnostic text only; null members are formatted as empty, so this never throws.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, ID=[{1}], Path={2}", DisplayName, GroupID, NavigationPath);
        }
    }

    /// <summary>
    /// Same hints as FieldsGroup, plus Level for the category's depth along the navigation path.
    /// </summary>
    [DataContract] public class FieldsCategory
    {
        [DataMember] public string DisplayName { get; set; }
        [DataMember] public string CategoryID { get; set; }
        [DataMember] public string NavigationPath { get; set; }
        [DataMember] public int Level { get; set; }
        [DataMember] public NavigationLinkItem[] NavigationPathItems { get; set; }

        /// <summary>
        /// Diagnostic text only; the format matches FieldsGroup.ToString apart from the ID source.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, ID=[{1}], Path={2}",DisplayName,CategoryID, NavigationPath);
        }
    }

    /// <summary>
    /// Use by Core only indicates that the code is mean to be used by Reporting Core.
    /// </summary>
    /// <remarks>
    /// Doomed to become a Roslyn analyzer.
    /// </remarks>
    public class UseByCoreOnlyAttribute : System.Attribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public UseByCoreOnlyAttribute()
        {}
    }

    /// <summary>
    /// Implement by Core only indicates that the code is mean to be used by Modules as it's the part of Core's mechanism.
    /// </summary>
    /// <remarks>
    /// Doomed to become a Roslyn analyzer.
    /// </remarks>
    public class ImplementByCoreOnlyAttribute : System.Attribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ImplementByCoreOnlyAttribute()
        { }
    }
}
