/*
 * Holds descriptive text about an application (name, vendor, category, subcategory, group) under
 * an integer ID, and supports copying through ICloneable.
 */
using System;
using System.ComponentModel;

namespace ValteMex.Netflow.Contracts.Applications
{
    public class AdvancedApplication : ICloneable
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Vendor { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public string ApplicationGroup { get; set; }

        /// <summary>
        /// Returns a member-wise copy; the string members are immutable, so the copy and the
        /// original share no mutable state.
        /// </summary>
        public object Clone()
        {
            return new AdvancedApplication
            {
                ID = ID,
                Name = Name,
                Vendor = Vendor,
                Category = Category,
                SubCategory = SubCategory,
                ApplicationGroup = ApplicationGroup,
            };
        }
    }
}
