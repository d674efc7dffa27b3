using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ValteMex.NTM.Client.Visio
{
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Fill_Type : Row_Type
    {
        private Cell_Type[] itemsField;
        
        [XmlElement("FillBkgnd", typeof(FillBkgnd_Type))]
        [XmlElement("FillBkgndTrans", typeof(FillBkgndTrans_Type))]
        [XmlElement("FillForegnd", typeof(FillForegnd_Type))]
        [XmlElement("FillForegndTrans", typeof(FillForegndTrans_Type))]
        [XmlElement("FillPattern", typeof(FillPattern_Type))]
        [XmlElement("ShapeShdwObliqueAngle", typeof(ShapeShdwObliqueAngle_Type))]
        [XmlElement("ShapeShdwOffsetX", typeof(ShapeShdwOffsetX_Type))]
        [XmlElement("ShapeShdwOffsetY", typeof(ShapeShdwOffsetY_Type))]
        [XmlElement("ShapeShdwScaleFactor", typeof(ShapeShdwScaleFactor_Type))]
        [XmlElement("ShapeShdwType", typeof(ShapeShdwType_Type))]
        [XmlElement("ShdwBkgnd", typeof(ShdwBkgnd_Type))]
        [XmlElement("ShdwBkgndTrans", typeof(ShdwBkgndTrans_Type))]
        [XmlElement("ShdwForegnd", typeof(ShdwForegnd_Type))]
        [XmlElement("ShdwForegndTrans", typeof(ShdwForegndTrans_Type))]
        [XmlElement("ShdwPattern", typeof(ShdwPattern_Type))]
        public Cell_Type[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Line_Type : Row_Type
    {
        
        private Cell_Type[] itemsField;
        
        [XmlElement("BeginArrow", typeof(BeginArrow_Type))]
        [XmlElement("BeginArrowSize", typeof(BeginArrowSize_Type))]
        [XmlElement("EndArrow", typeof(EndArrow_Type))]
        [XmlElement("EndArrowSize", typeof(EndArrowSize_Type))]
        [XmlElement("LineCap", typeof(LineCap_Type))]
        [XmlElement("LineColor", typeof(LineColor_Type))]
        [XmlElement("LineColorTrans", typeof(LineColorTrans_Type))]
        [XmlElement("LinePattern", typeof(LinePattern_Type))]
        [XmlElement("LineWeight", typeof(LineWeight_Type))]
        [XmlElement("Rounding", typeof(Rounding_Type))]
        public Cell_Type[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class XForm_Type : Row_Type
    {
        
        private Cell_Type[] itemsField;
        
        [XmlElement("Angle", typeof(Angle_Type))]
        [XmlElement("FlipX", typeof(FlipX_Type))]
        [XmlElement("FlipY", typeof(FlipY_Type))]
        [XmlElement("Height", typeof(Height_Type))]
        [XmlElement("LocPinX", typeof(LocPinX_Type))]
        [XmlElement("LocPinY", typeof(LocPinY_Type))]
        [XmlElement("PinX", typeof(PinX_Type))]
        [XmlElement("PinY", typeof(PinY_Type))]
        [XmlElement("ResizeMode", typeof(ResizeMode_Type))]
        [XmlElement("Width", typeof(Width_Type))]
        public Cell_Type[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    [XmlInclude(typeof(Annotation_Type))]
    [XmlInclude(typeof(Reviewer_Type))]
    [XmlInclude(typeof(Layer_Type))]
    [XmlInclude(typeof(NURBSTo_Type))]
    [XmlInclude(typeof(PolylineTo_Type))]
    [XmlInclude(typeof(SplineKnot_Type))]
    [XmlInclude(typeof(SplineStart_Type))]
    [XmlInclude(typeof(EllipticalArcTo_Type))]
    [XmlInclude(typeof(Ellipse_Type))]
    [XmlInclude(typeof(InfiniteLine_Type))]
    [XmlInclude(typeof(ArcTo_Type))]
    [XmlInclude(typeof(LineTo_Type))]
    [XmlInclude(typeof(MoveTo_Type))]
    [XmlInclude(typeof(Field_Type))]
    [XmlInclude(typeof(Scratch_Type))]
    [XmlInclude(typeof(Tabs_Type))]
    [XmlInclude(typeof(Para_Type))]
    [XmlInclude(typeof(Char_Type))]
    public class IndexedRow_Type
    {
        
        private System.UInt64 ixField;
        
        private bool ixFieldSpecified;
        
        private ISOBoolean delField;
        
        private bool delFieldSpecified;
        
        [XmlAttribute]
        public System.UInt64 IX
        {
            get
            {
                return this.ixField;
            }
            set
            {
                this.ixField = value;
            }
        }
        
        [XmlIgnore]
        public bool IXSpecified
        {
            get
            {
                return this.ixFieldSpecified;
            }
            set
            {
                this.ixFieldSpecified = value;
            }
        }
        
        [XmlAttribute]
        public ISOBoolean Del
        {
            get
            {
                return this.delField;
            }
            set
            {
                this.delField = value;
            }
        }
        
        [XmlIgnore]
        public bool DelSpecified
        {
            get
            {
                return this.delFieldSpecified;
            }
            set
            {
                this.delFieldSpecified = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Annotation_Type : IndexedRow_Type
    {
        
        private X_Type xField;
        
        private Y_Type yField;
        
        private ReviewerID_Type reviewerIDField;
        
        private MarkerIndex_Type markerIndexField;
        
        private Date_Type dateField;
        
        private Comment_Type commentField;
        
        private LangID_Type langIDField;
        
        public X_Type X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }
        
        public Y_Type Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
        
        public ReviewerID_Type ReviewerID
        {
            get
            {
                return this.reviewerIDField;
            }
            set
            {
                this.reviewerIDField = value;
            }
        }
        
        public MarkerIndex_Type MarkerIndex
        {
            get
            {
                return this.markerIndexField;
            }
            set
            {
                this.markerIndexField = value;
            }
        }
        
        public Date_Type Date
        {
            get
            {
                return this.dateField;
            }
            set
            {
                this.dateField = value;
            }
        }
        
        public Comment_Type Comment
        {
            get
            {
                return this.commentField;
            }
            set
            {
                this.commentField = value;
            }
        }
        
        public LangID_Type LangID
        {
            get
            {
                return this.langIDField;
            }
            set
            {
                this.langIDField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Reviewer_Type : IndexedRow_Type
    {
        
        private Name_Type nameField;
        
        private Initials_Type initialsField;
        
        private Color_Type colorField;
        
        private ReviewerID_Type reviewerIDField;
        
        private CurrentIndex_Type currentIndexField;
        
        public Name_Type Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
        
        public Initials_Type Initials
        {
            get
            {
                return this.initialsField;
            }
            set
            {
                this.initialsField = value;
            }
        }
        
        public Color_Type Color
        {
            get
            {
                return this.colorField;
            }
            set
            {
                this.colorField = value;
            }
        }
        
        public ReviewerID_Type ReviewerID
        {
            get
            {
                return this.reviewerIDField;
            }
            set
            {
                this.reviewerIDField = value;
            }
        }
        
        public CurrentIndex_Type CurrentIndex
        {
            get
            {
                return this.currentIndexField;
            }
            set
            {
                this.currentIndexField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Layer_Type : IndexedRow_Type
    {
        
        private Name_Type nameField;
        
        private Color_Type colorField;
        
        private Status_Type statusField;
        
        private Visible_Type visibleField;
        
        private Print_Type printField;
        
        private Active_Type activeField;
        
        private Lock_Type lockField;
        
        private Snap_Type snapField;
        
        private Glue_Type glueField;
        
        private NameUniv_Type nameUnivField;
        
        private ColorTrans_Type colorTransField;
        
        public Name_Type Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
        
        public Color_Type Color
        {
            get
            {
                return this.colorField;
            }
            set
            {
                this.colorField = value;
            }
        }
        
        public Status_Type Status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
            }
        }
        
        public Visible_Type Visible
        {
            get
            {
                return this.visibleField;
            }
            set
            {
                this.visibleField = value;
            }
        }
        
        public Print_Type Print
        {
            get
            {
                return this.printField;
            }
            set
            {
                this.printField = value;
            }
        }
        
        public Active_Type Active
        {
            get
            {
                return this.activeField;
            }
            set
            {
                this.activeField = value;
            }
        }
        
        public Lock_Type Lock
        {
            get
            {
                return this.lockField;
            }
            set
            {
                this.lockField = value;
            }
        }
        
        public Snap_Type Snap
        {
            get
            {
                return this.snapField;
            }
            set
            {
                this.snapField = value;
            }
        }
        
        public Glue_Type Glue
        {
            get
            {
                return this.glueField;
            }
            set
            {
                this.glueField = value;
            }
        }
        
        public NameUniv_Type NameUniv
        {
            get
            {
                return this.nameUnivField;
            }
            set
            {
                this.nameUnivField = value;
            }
        }
        
        public ColorTrans_Type ColorTrans
        {
            get
            {
                return this.colorTransField;
            }
            set
            {
                this.colorTransField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class NURBSTo_Type : IndexedRow_Type
    {
        
        private X_Type xField;
        
        private Y_Type yField;
        
        private A_Type aField;
        
        private B_Type bField;
        
        private C_Type cField;
        
        private D_Type dField;
        
        private E_Type eField;
        
        public X_Type X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }
        
        public Y_Type Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
        
        public A_Type A
        {
            get
            {
                return this.aField;
            }
            set
            {
                this.aField = value;
            }
        }
        
        public B_Type B
        {
            get
            {
                return this.bField;
            }
            set
            {
                this.bField = value;
            }
        }
        
        public C_Type C
        {
            get
            {
                return this.cField;
            }
            set
            {
                this.cField = value;
            }
        }
        
        public D_Type D
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }
        
        public E_Type E
        {
            get
            {
                return this.eField;
            }
            set
            {
                this.eField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PolylineTo_Type : IndexedRow_Type
    {
        private X_Type xField;
        
        private Y_Type yField;
        
        private A_Type aField;
        
        public X_Type X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }
        
        public Y_Type Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
        
        public A_Type A
        {
            get
            {
                return this.aField;
            }
            set
            {
                this.aField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class SplineKnot_Type : IndexedRow_Type
    {
        private X_Type xField;
        
        private Y_Type yField;
        
        private A_Type aField;
        
        public X_Type X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }
        
        public Y_Type Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
        
        public A_Type A
        {
            get
            {
                return this.aField;
            }
            set
            {
                this.aField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class SplineStart_Type : IndexedRow_Type
    {
        
        private X_Type xField;
        
        private Y_Type yField;
        
        private A_Type aField;
        
        private B_Type bField;
        
        private C_Type cField;
        
        private D_Type dField;
        
        public X_Type X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }
        
        public Y_Type Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
        
        public A_Type A
        {
            get
            {
                return this.aField;
            }
            set
            {
                this.aField = value;
            }
        }
        
        public B_Type B
        {
            get
            {
                return this.bField;
            }
            set
            {
                this.bField = value;
            }
        }
        
        public C_Type C
        {
            get
            {
                return this.cField;
            }
            set
            {
                this.cField = value;
            }
        }
        
        public D_Type D
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class EllipticalArcTo_Type : IndexedRow_Type
    {
        
        private X_Type xField;
        
        private Y_Type yField;
        
        private A_Type aField;
        
        private B_Type bField;
        
        private C_Type cField;
        
        private D_Type dField;
        
        public X_Type X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }
        
        public Y_Type Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
        
        public A_Type A
        {
            get
            {
                return this.aField;
            }
            set
            {
                this.aField = value;
            }
        }
        
        public B_Type B
        {
            get
            {
                return this.bField;
            }
            set
            {
                this.bField = value;
            }
        }
        
        public C_Type C
        {
            get
            {
                return this.cField;
            }
            set
            {
                this.cField = value;
            }
        }
        
        public D_Type D
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Ellipse_Type : IndexedRow_Type
    {
        
        private X_Type xField;
        
        private Y_Type yField;
        
        private A_Type aField;
        
        private B_Type bField;
        
        private C_Type cField;
        
        private D_Type dField;
        
        public X_Type X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }
        
        public Y_Type Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
        
        public A_Type A
        {
            get
            {
                return this.aField;
            }
            set
            {
                this.aField = value;
            }
        }
        
        public B_Type B
        {
            get
            {
                return this.bField;
            }
            set
            {
                this.bField = value;
            }
        }
        
        public C_Type C
        {
            get
            {
                return this.cField;
            }
            set
            {
                this.cField = value;
            }
        }
        
        public D_Type D
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class InfiniteLine_Type : IndexedRow_Type
    {
        
        private X_Type xField;
        
        private Y_Type yField;
        
        private A_Type aField;
        
        private B_Type bField;
        
        public X_Type X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }
        
        public Y_Type Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
        
        public A_Type A
        {
            get
            {
                return this.aField;
            }
            set
            {
                this.aField = value;
            }
        }
        
        public B_Type B
        {
            get
            {
                return this.bField;
            }
            set
            {
                this.bField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ArcTo_Type : IndexedRow_Type
    {
        
        private X_Type xField;
        
        private Y_Type yField;
        
        private A_Type aField;
        
        public X_Type X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }
        
        public Y_Type Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
        
        public A_Type A
        {
            get
            {
                return this.aField;
            }
            set
            {
                this.aField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LineTo_Type : IndexedRow_Type
    {
        
        private X_Type xField;
        
        private Y_Type yField;
        
        public X_Type X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }
        
        public Y_Type Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class MoveTo_Type : IndexedRow_Type
    {
        
        private X_Type xField;
        
        private Y_Type yField;
        
        public X_Type X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }
        
        public Y_Type Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Field_Type : IndexedRow_Type
    {
        
        private Value_Type valueField;
        
        private EditMode_Type editModeField;
        
        private Format_Type formatField;
        
        private Type_Type typeField;
        
        private UICat_Type uICatField;
        
        private UICod_Type uICodField;
        
        private UIFmt_Type uIFmtField;
        
        private Calendar_Type calendarField;
        
        private ObjectKind_Type objectKindField;
        
        public Value_Type Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
        
        public EditMode_Type EditMode
        {
            get
            {
                return this.editModeField;
            }
            set
            {
                this.editModeField = value;
            }
        }
        
        public Format_Type Format
        {
            get
            {
                return this.formatField;
            }
            set
            {
                this.formatField = value;
            }
        }
        
        public Type_Type Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
        
        public UICat_Type UICat
        {
            get
            {
                return this.uICatField;
            }
            set
            {
                this.uICatField = value;
            }
        }
        
        public UICod_Type UICod
        {
            get
            {
                return this.uICodField;
            }
            set
            {
                this.uICodField = value;
            }
        }
        
        public UIFmt_Type UIFmt
        {
            get
            {
                return this.uIFmtField;
            }
            set
            {
                this.uIFmtField = value;
            }
        }
        
        public Calendar_Type Calendar
        {
            get
            {
                return this.calendarField;
            }
            set
            {
                this.calendarField = value;
            }
        }
        
        public ObjectKind_Type ObjectKind
        {
            get
            {
                return this.objectKindField;
            }
            set
            {
                this.objectKindField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Scratch_Type : IndexedRow_Type
    {
        private X_Type xField;
        
        private Y_Type yField;
        
        private A_Type aField;
        
        private B_Type bField;
        
        private C_Type cField;

        private D_Type dField;
        
        public X_Type X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }
        
        public Y_Type Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
        
        public A_Type A
        {
            get
            {
                return this.aField;
            }
            set
            {
                this.aField = value;
            }
        }
        
        public B_Type B
        {
            get
            {
                return this.bField;
            }
            set
            {
                this.bField = value;
            }
        }
        
        public C_Type C
        {
            get
            {
                return this.cField;
            }
            set
            {
                this.cField = value;
            }
        }
        
        public D_Type D
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Tabs_Type : IndexedRow_Type
    {
        private Tab_Type[] tabField;

        [XmlElement("Tab")]
        public Tab_Type[] Tab
        {
            get
            {
                return this.tabField;
            }
            set
            {
                this.tabField = value;
            }
        }
    }
    
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Tab_Type
    {
        private Position_Type positionField;
        
        private Alignment_Type alignmentField;
        
        private Leader_Type leaderField;
        
        private System.UInt64 ixField;
        
        private bool ixFieldSpecified;
        
        public Position_Type Position
        {
            get
            {
                return this.positionField;
            }
            set
            {
                this.positionField = value;
            }
        }
        
        public Alignment_Type Alignment
        {
            get
            {
                return this.alignmentField;
            }
            set
            {
                this.alignmentField = value;
            }
        }
        
        public Leader_Type Leader
        {
            get
            {
                return this.leaderField;
            }
            set
            {
                this.leaderField = value;
            }
        }
        
        [XmlAttribute]
        public System.UInt64 IX
        {
            get
            {
                return this.ixField;
            }
            set
            {
                this.ixField = value;
            }
        }
        
        [XmlIgnore]
        public bool IXSpecified
        {
            get
            {
                return this.ixFieldSpecified;
            }
            set
            {
                this.ixFieldSpecified = value;
            }
        }
    }
}
