/*
 * Holds how a custom property is used, as a data contract: its name, label, help text and
 * compatible entity names, with string constants naming five standard usages.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [DataContract(Name = "CustomPropertyUsage", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Serializable]
    public class CustomPropertyUsage
    {
        public CustomPropertyUsage()
        {
            // Starts the list empty; data-contract deserialization skips constructors, so a
            // missing element leaves it null.
            this.CompatibleEntitites = new List<string>();
        }

        /// <summary>
        /// Orders the usages with entity detail first; the constants are compile-time, so declaring
        /// them below still fills the array.
        /// </summary>
        public static string[] DefaultUsages = new string[]{IsForEntityDetailName, IsForFilteringName,
            IsForGroupingName, IsForAlertingName, IsForReportingName};

        public const string IsForFilteringName = "IsForFiltering";
        public const string IsForGroupingName = "IsForGrouping";
        public const string IsForEntityDetailName = "IsForEntityDetail";
        public const string IsForAlertingName = "IsForAlerting";
        public const string IsForReportingName = "IsForReporting";

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public string HelpText { get; set; }

        [DataMember]
        public IList<string> CompatibleEntitites { get; set; }
    
    }
}
