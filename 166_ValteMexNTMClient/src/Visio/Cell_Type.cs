using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ValteMex.NTM.Client.Visio
{
    /// <summary>
    /// A ShapeSheet cell: its value as text, and the unit, formula and error attributes.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Cell_Type
    {
        [XmlAttribute]
        public string Unit { get; set; }

        [XmlAttribute]
        public string F { get; set; }

        [XmlAttribute]
        public string Err { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// A ShapeSheet row of a section; Del marks a row deleted from the master's.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Row_Type
    {
        [XmlAttribute]
        public ISOBoolean Del { get; set; }

        [XmlIgnore]
        public bool DelSpecified { get; set; }
    }

    /// <summary>
    /// An indexed row that also has a local and a universal name.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class NamedIndexedRow_Type : IndexedRow_Type
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string NameU { get; set; }
    }
}
