using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ValteMex.NTM.Client.Visio;

[Serializable]
[DesignerCategory("code")]
[GeneratedCode("xsd", "4.0.30319.1")]
[DebuggerStepThrough]
[XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
public class Act_Type : NamedIndexedRow_Type
{
    private Cell_Type[] itemsField;

    [XmlElement("Invisible", typeof(Invisible_Type))]
    [XmlElement("Menu", typeof(Menu_Type))]
    [XmlElement("SortKey", typeof(SortKey_Type))]
    [XmlElement("ButtonFace", typeof(ButtonFace_Type))]
    [XmlElement("Checked", typeof(Checked_Type))]
    [XmlElement("Action", typeof(Action_Type))]
    [XmlElement("Disabled", typeof(Disabled_Type))]
    [XmlElement("BeginGroup", typeof(BeginGroup_Type))]
    [XmlElement("ReadOnly", typeof(ReadOnly_Type))]
    [XmlElement("TagName", typeof(TagName_Type))]
    public Cell_Type[] Items
    {
        get
        {
            return itemsField;
        }
        set
        {
            itemsField = value;
        }
    }
}
