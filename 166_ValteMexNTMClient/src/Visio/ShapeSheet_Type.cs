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
[XmlInclude(typeof(Shape_Type))]
[XmlInclude(typeof(PageSheet_Type))]
[XmlInclude(typeof(DocumentSheet_Type))]
[XmlInclude(typeof(StyleSheet_Type))]
public class ShapeSheet_Type
{
    private object[] itemsField;

    private ulong lineStyleField;

    private bool lineStyleFieldSpecified;

    private ulong fillStyleField;

    private bool fillStyleFieldSpecified;

    private ulong textStyleField;

    private bool textStyleFieldSpecified;

    private System.Xml.XmlAttribute[] anyAttrField;

    [XmlAnyElement]
    [XmlElement("Connection", typeof(Connection_Type))]
    [XmlElement("PageLayout", typeof(PageLayout_Type))]
    [XmlElement("Prop", typeof(Prop_Type))]
    [XmlElement("Layout", typeof(Layout_Type))]
    [XmlElement("RulerGrid", typeof(RulerGrid_Type))]
    [XmlElement("Scratch", typeof(Scratch_Type))]
    [XmlElement("Tabs", typeof(Tabs_Type))]
    [XmlElement("Char", typeof(Char_Type))]
    [XmlElement("Para", typeof(Para_Type))]
    [XmlElement("LayerMem", typeof(LayerMem_Type))]
    [XmlElement("Event", typeof(Event_Type))]
    [XmlElement("Fill", typeof(Fill_Type))]
    [XmlElement("Foreign", typeof(Foreign_Type))]
    [XmlElement("ForeignData", typeof(ForeignData_Type))]
    [XmlElement("Geom", typeof(Geom_Type))]
    [XmlElement("Group", typeof(Group_Type))]
    [XmlElement("Image", typeof(Image_Type))]
    [XmlElement("Line", typeof(Line_Type))]
    [XmlElement("Misc", typeof(Misc_Type))]
    [XmlElement("Protection", typeof(Protection_Type))]
    [XmlElement("Reviewer", typeof(Reviewer_Type))]
    [XmlElement("Text", typeof(Text_Type))]
    [XmlElement("TextBlock", typeof(TextBlock_Type))]
    [XmlElement("TextXForm", typeof(TextXForm_Type))]
    [XmlElement("XForm", typeof(XForm_Type))]
    [XmlElement("ConnectionABCD", typeof(ConnectionABCD_Type))]
    [XmlElement("Control", typeof(Control_Type))]
    [XmlElement("XForm1D", typeof(XForm1D_Type))]
    [XmlElement("SmartTagDef", typeof(SmartTagDef_Type))]
    [XmlElement("Align", typeof(Align_Type))]
    [XmlElement("Hyperlink", typeof(Hyperlink_Type))]
    [XmlElement("Act", typeof(Act_Type))]
    [XmlElement("Annotation", typeof(Annotation_Type))]
    [XmlElement("Field", typeof(Field_Type))]
    [XmlElement("Layer", typeof(Layer_Type))]
    [XmlElement("Help", typeof(Help_Type))]
    [XmlElement("Data1", typeof(Data1_Type))]
    [XmlElement("Data2", typeof(Data2_Type))]
    [XmlElement("Data3", typeof(Data3_Type))]
    [XmlElement("DocProps", typeof(DocProps_Type))]
    [XmlElement("PageProps", typeof(PageProps_Type))]
    [XmlElement("PrintProps", typeof(PrintProps_Type))]
    [XmlElement("StyleProp", typeof(StyleProp_Type))]
    [XmlElement("User", typeof(User_Type))]
    public object[] Items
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

    [XmlAttribute]
    public ulong LineStyle
    {
        get
        {
            return lineStyleField;
        }
        set
        {
            lineStyleField = value;
        }
    }

    [XmlIgnore]
    public bool LineStyleSpecified
    {
        get
        {
            return lineStyleFieldSpecified;
        }
        set
        {
            lineStyleFieldSpecified = value;
        }
    }

    [XmlAttribute]
    public ulong FillStyle
    {
        get
        {
            return fillStyleField;
        }
        set
        {
            fillStyleField = value;
        }
    }

    [XmlIgnore]
    public bool FillStyleSpecified
    {
        get
        {
            return fillStyleFieldSpecified;
        }
        set
        {
            fillStyleFieldSpecified = value;
        }
    }

    [XmlAttribute]
    public ulong TextStyle
    {
        get
        {
            return textStyleField;
        }
        set
        {
            textStyleField = value;
        }
    }

    [XmlIgnore]
    public bool TextStyleSpecified
    {
        get
        {
            return textStyleFieldSpecified;
        }
        set
        {
            textStyleFieldSpecified = value;
        }
    }

    [XmlAnyAttribute]
    public System.Xml.XmlAttribute[] AnyAttr
    {
        get
        {
            return anyAttrField;
        }
        set
        {
            anyAttrField = value;
        }
    }
}
