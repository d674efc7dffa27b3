/*
 * Describes a menu entry for XmlSerializer: scalar fields map to attributes of a "menuitem"
 * element, and each placement rule is an "assignmentrule" child.
 */
namespace ValteMex.Packaging.Contract
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlType("menuitem")]
    public class MenuItem
    {
        [XmlAttribute("id")]
        public Guid Id { get; set; }

        [XmlAttribute("name")]
        public String Name { get; set; }

        [XmlAttribute("action")]
        public String Action { get; set; }

        [XmlAttribute("description")]
        public String Description { get; set; }

        /// <summary>
        /// Serialized as "true" or "false", following XML Schema boolean.
        /// </summary>
        [XmlAttribute("newwindow")]
        public bool NewWindow { get; set; }

        /// <summary>
        /// XmlElement on a list writes each rule as a direct child with no wrapping element, and
        /// reads them back the same way.
        /// </summary>
        [XmlElement("assignmentrule")]
        public List<AssignmentRule> AssignmentRules { get; set; }
    }

    [XmlType("assignmentrule")]
    public class AssignmentRule
    {
        [XmlAttribute("menubarname")]
        public String MenuBarName { get; set; }

        [XmlAttribute("referencemenuitem")]
        public String ReferenceMenuItem { get; set; }

        [XmlAttribute("insertbefore")]
        public String InsertBefore { get; set; }

        [XmlAttribute("insertafter")]
        public String InsertAfter { get; set; }
    }
}
