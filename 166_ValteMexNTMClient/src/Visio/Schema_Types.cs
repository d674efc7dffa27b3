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
    public class A_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Action_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Active_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Align_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Alignment_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class AlternateNames_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Angle_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class B_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class BeginArrowSize_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class BeginArrow_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class BeginGroup_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class BeginX_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class BeginY_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class BuildNumberCreated_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class BuildNumberEdited_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ButtonFace_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class C_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Calendar_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Category_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Checked_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ColorEntry_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ColorTrans_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Color_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Comment_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Company_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ConFixedCode_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ConLineJumpCode_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ConLineJumpStyle_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ConLineRouteExt_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ConnectionABCD_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Connection_Type : IndexedRow_Type
    {
        [XmlElement("Action", typeof(Action_Type))]
        [XmlElement("Angle", typeof(Angle_Type))]
        [XmlElement("BeginArrowSize", typeof(BeginArrowSize_Type))]
        [XmlElement("BeginArrow", typeof(BeginArrow_Type))]
        [XmlElement("BeginGroup", typeof(BeginGroup_Type))]
        [XmlElement("BeginX", typeof(BeginX_Type))]
        [XmlElement("BeginY", typeof(BeginY_Type))]
        [XmlElement("ButtonFace", typeof(ButtonFace_Type))]
        [XmlElement("Checked", typeof(Checked_Type))]
        [XmlElement("Color", typeof(Color_Type))]
        [XmlElement("Comment", typeof(Comment_Type))]
        [XmlElement("ConFixedCode", typeof(ConFixedCode_Type))]
        [XmlElement("ConLineJumpCode", typeof(ConLineJumpCode_Type))]
        [XmlElement("ConLineJumpStyle", typeof(ConLineJumpStyle_Type))]
        [XmlElement("ConLineRouteExt", typeof(ConLineRouteExt_Type))]
        [XmlElement("Creator", typeof(Creator_Type))]
        [XmlElement("Disabled", typeof(Disabled_Type))]
        [XmlElement("DropOnPageScale", typeof(DropOnPageScale_Type))]
        [XmlElement("DynFeedback", typeof(DynFeedback_Type))]
        [XmlElement("EndArrowSize", typeof(EndArrowSize_Type))]
        [XmlElement("EndArrow", typeof(EndArrow_Type))]
        [XmlElement("EndX", typeof(EndX_Type))]
        [XmlElement("EndY", typeof(EndY_Type))]
        [XmlElement("FillBkgndTrans", typeof(FillBkgndTrans_Type))]
        [XmlElement("FillBkgnd", typeof(FillBkgnd_Type))]
        [XmlElement("FillForegndTrans", typeof(FillForegndTrans_Type))]
        [XmlElement("FillForegnd", typeof(FillForegnd_Type))]
        [XmlElement("FillPattern", typeof(FillPattern_Type))]
        [XmlElement("FlipX", typeof(FlipX_Type))]
        [XmlElement("FlipY", typeof(FlipY_Type))]
        [XmlElement("GlueType", typeof(GlueType_Type))]
        [XmlElement("Height", typeof(Height_Type))]
        [XmlElement("HorzAlign", typeof(HorzAlign_Type))]
        [XmlElement("ImgHeight", typeof(ImgHeight_Type))]
        [XmlElement("ImgOffsetX", typeof(ImgOffsetX_Type))]
        [XmlElement("ImgOffsetY", typeof(ImgOffsetY_Type))]
        [XmlElement("ImgWidth", typeof(ImgWidth_Type))]
        [XmlElement("Invisible", typeof(Invisible_Type))]
        [XmlElement("LineCap", typeof(LineCap_Type))]
        [XmlElement("LineColorTrans", typeof(LineColorTrans_Type))]
        [XmlElement("LineColor", typeof(LineColor_Type))]
        [XmlElement("LinePattern", typeof(LinePattern_Type))]
        [XmlElement("LineWeight", typeof(LineWeight_Type))]
        [XmlElement("LocPinX", typeof(LocPinX_Type))]
        [XmlElement("LocPinY", typeof(LocPinY_Type))]
        [XmlElement("LockAspect", typeof(LockAspect_Type))]
        [XmlElement("LockBegin", typeof(LockBegin_Type))]
        [XmlElement("LockCalcWH", typeof(LockCalcWH_Type))]
        [XmlElement("LockCrop", typeof(LockCrop_Type))]
        [XmlElement("LockCustProp", typeof(LockCustProp_Type))]
        [XmlElement("LockDelete", typeof(LockDelete_Type))]
        [XmlElement("LockEnd", typeof(LockEnd_Type))]
        [XmlElement("LockFormat", typeof(LockFormat_Type))]
        [XmlElement("LockGroup", typeof(LockGroup_Type))]
        [XmlElement("LockHeight", typeof(LockHeight_Type))]
        [XmlElement("LockMoveX", typeof(LockMoveX_Type))]
        [XmlElement("LockMoveY", typeof(LockMoveY_Type))]
        [XmlElement("LockRotate", typeof(LockRotate_Type))]
        [XmlElement("LockSelect", typeof(LockSelect_Type))]
        [XmlElement("LockTextEdit", typeof(LockTextEdit_Type))]
        [XmlElement("LockVtxEdit", typeof(LockVtxEdit_Type))]
        [XmlElement("LockWidth", typeof(LockWidth_Type))]
        [XmlElement("Menu", typeof(Menu_Type))]
        [XmlElement("NoAlignBox", typeof(NoAlignBox_Type))]
        [XmlElement("NoFill", typeof(NoFill_Type))]
        [XmlElement("NoLiveDynamics", typeof(NoLiveDynamics_Type))]
        [XmlElement("ObjType", typeof(ObjType_Type))]
        [XmlElement("PageHeight", typeof(PageHeight_Type))]
        [XmlElement("PageWidth", typeof(PageWidth_Type))]
        [XmlElement("PinX", typeof(PinX_Type))]
        [XmlElement("PinY", typeof(PinY_Type))]
        [XmlElement("ReadOnly", typeof(ReadOnly_Type))]
        [XmlElement("ResizeMode", typeof(ResizeMode_Type))]
        [XmlElement("Rounding", typeof(Rounding_Type))]
        [XmlElement("ShapeRouteStyle", typeof(ShapeRouteStyle_Type))]
        [XmlElement("ShapeShdwObliqueAngle", typeof(ShapeShdwObliqueAngle_Type))]
        [XmlElement("ShapeShdwOffsetX", typeof(ShapeShdwOffsetX_Type))]
        [XmlElement("ShapeShdwOffsetY", typeof(ShapeShdwOffsetY_Type))]
        [XmlElement("ShapeShdwScaleFactor", typeof(ShapeShdwScaleFactor_Type))]
        [XmlElement("ShapeShdwType", typeof(ShapeShdwType_Type))]
        [XmlElement("ShapeSplittable", typeof(ShapeSplittable_Type))]
        [XmlElement("ShdwBkgndTrans", typeof(ShdwBkgndTrans_Type))]
        [XmlElement("ShdwBkgnd", typeof(ShdwBkgnd_Type))]
        [XmlElement("ShdwForegndTrans", typeof(ShdwForegndTrans_Type))]
        [XmlElement("ShdwForegnd", typeof(ShdwForegnd_Type))]
        [XmlElement("ShdwPattern", typeof(ShdwPattern_Type))]
        [XmlElement("Size", typeof(Size_Type))]
        [XmlElement("SortKey", typeof(SortKey_Type))]
        [XmlElement("Style", typeof(Style_Type))]
        [XmlElement("TagName", typeof(TagName_Type))]
        [XmlElement("TxtAngle", typeof(TxtAngle_Type))]
        [XmlElement("TxtHeight", typeof(TxtHeight_Type))]
        [XmlElement("TxtLocPinX", typeof(TxtLocPinX_Type))]
        [XmlElement("TxtLocPinY", typeof(TxtLocPinY_Type))]
        [XmlElement("TxtPinX", typeof(TxtPinX_Type))]
        [XmlElement("TxtPinY", typeof(TxtPinY_Type))]
        [XmlElement("TxtWidth", typeof(TxtWidth_Type))]
        [XmlElement("Width", typeof(Width_Type))]
        [XmlElement("X", typeof(X_Type))]
        [XmlElement("Y", typeof(Y_Type))]
        public Cell_Type[] Items { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Control_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Creator_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class CurrentIndex_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class CustomProps_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class D_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Data1_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Data2_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Data3_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Date_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Desc_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Disabled_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class DocProps_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class DocumentSettings_Type
    {
        [XmlElement("ProtectBkgnds", typeof(ProtectBkgnds_Type))]
        public object[] Items { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class DocumentSheet_Type : ShapeSheet_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class DropOnPageScale_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class DynFeedback_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class DynamicGridEnabled_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class E_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class EditMode_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class EmailRoutingData_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class EndArrowSize_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class EndArrow_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class EndX_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class EndY_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Event_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class FaceName_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class FillBkgndTrans_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class FillBkgnd_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class FillForegndTrans_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class FillForegnd_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class FillPattern_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class FlipX_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class FlipY_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class FontEntry_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class FooterCenter_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class FooterLeft_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class FooterRight_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Foreign_Type : Row_Type
    {
        [XmlElement("Action", typeof(Action_Type))]
        [XmlElement("Angle", typeof(Angle_Type))]
        [XmlElement("BeginArrowSize", typeof(BeginArrowSize_Type))]
        [XmlElement("BeginArrow", typeof(BeginArrow_Type))]
        [XmlElement("BeginGroup", typeof(BeginGroup_Type))]
        [XmlElement("BeginX", typeof(BeginX_Type))]
        [XmlElement("BeginY", typeof(BeginY_Type))]
        [XmlElement("ButtonFace", typeof(ButtonFace_Type))]
        [XmlElement("Checked", typeof(Checked_Type))]
        [XmlElement("Color", typeof(Color_Type))]
        [XmlElement("Comment", typeof(Comment_Type))]
        [XmlElement("ConFixedCode", typeof(ConFixedCode_Type))]
        [XmlElement("ConLineJumpCode", typeof(ConLineJumpCode_Type))]
        [XmlElement("ConLineJumpStyle", typeof(ConLineJumpStyle_Type))]
        [XmlElement("ConLineRouteExt", typeof(ConLineRouteExt_Type))]
        [XmlElement("Creator", typeof(Creator_Type))]
        [XmlElement("Disabled", typeof(Disabled_Type))]
        [XmlElement("DropOnPageScale", typeof(DropOnPageScale_Type))]
        [XmlElement("DynFeedback", typeof(DynFeedback_Type))]
        [XmlElement("EndArrowSize", typeof(EndArrowSize_Type))]
        [XmlElement("EndArrow", typeof(EndArrow_Type))]
        [XmlElement("EndX", typeof(EndX_Type))]
        [XmlElement("EndY", typeof(EndY_Type))]
        [XmlElement("FillBkgndTrans", typeof(FillBkgndTrans_Type))]
        [XmlElement("FillBkgnd", typeof(FillBkgnd_Type))]
        [XmlElement("FillForegndTrans", typeof(FillForegndTrans_Type))]
        [XmlElement("FillForegnd", typeof(FillForegnd_Type))]
        [XmlElement("FillPattern", typeof(FillPattern_Type))]
        [XmlElement("FlipX", typeof(FlipX_Type))]
        [XmlElement("FlipY", typeof(FlipY_Type))]
        [XmlElement("GlueType", typeof(GlueType_Type))]
        [XmlElement("Height", typeof(Height_Type))]
        [XmlElement("HorzAlign", typeof(HorzAlign_Type))]
        [XmlElement("ImgHeight", typeof(ImgHeight_Type))]
        [XmlElement("ImgOffsetX", typeof(ImgOffsetX_Type))]
        [XmlElement("ImgOffsetY", typeof(ImgOffsetY_Type))]
        [XmlElement("ImgWidth", typeof(ImgWidth_Type))]
        [XmlElement("Invisible", typeof(Invisible_Type))]
        [XmlElement("LineCap", typeof(LineCap_Type))]
        [XmlElement("LineColorTrans", typeof(LineColorTrans_Type))]
        [XmlElement("LineColor", typeof(LineColor_Type))]
        [XmlElement("LinePattern", typeof(LinePattern_Type))]
        [XmlElement("LineWeight", typeof(LineWeight_Type))]
        [XmlElement("LocPinX", typeof(LocPinX_Type))]
        [XmlElement("LocPinY", typeof(LocPinY_Type))]
        [XmlElement("LockAspect", typeof(LockAspect_Type))]
        [XmlElement("LockBegin", typeof(LockBegin_Type))]
        [XmlElement("LockCalcWH", typeof(LockCalcWH_Type))]
        [XmlElement("LockCrop", typeof(LockCrop_Type))]
        [XmlElement("LockCustProp", typeof(LockCustProp_Type))]
        [XmlElement("LockDelete", typeof(LockDelete_Type))]
        [XmlElement("LockEnd", typeof(LockEnd_Type))]
        [XmlElement("LockFormat", typeof(LockFormat_Type))]
        [XmlElement("LockGroup", typeof(LockGroup_Type))]
        [XmlElement("LockHeight", typeof(LockHeight_Type))]
        [XmlElement("LockMoveX", typeof(LockMoveX_Type))]
        [XmlElement("LockMoveY", typeof(LockMoveY_Type))]
        [XmlElement("LockRotate", typeof(LockRotate_Type))]
        [XmlElement("LockSelect", typeof(LockSelect_Type))]
        [XmlElement("LockTextEdit", typeof(LockTextEdit_Type))]
        [XmlElement("LockVtxEdit", typeof(LockVtxEdit_Type))]
        [XmlElement("LockWidth", typeof(LockWidth_Type))]
        [XmlElement("Menu", typeof(Menu_Type))]
        [XmlElement("NoAlignBox", typeof(NoAlignBox_Type))]
        [XmlElement("NoFill", typeof(NoFill_Type))]
        [XmlElement("NoLiveDynamics", typeof(NoLiveDynamics_Type))]
        [XmlElement("ObjType", typeof(ObjType_Type))]
        [XmlElement("PageHeight", typeof(PageHeight_Type))]
        [XmlElement("PageWidth", typeof(PageWidth_Type))]
        [XmlElement("PinX", typeof(PinX_Type))]
        [XmlElement("PinY", typeof(PinY_Type))]
        [XmlElement("ReadOnly", typeof(ReadOnly_Type))]
        [XmlElement("ResizeMode", typeof(ResizeMode_Type))]
        [XmlElement("Rounding", typeof(Rounding_Type))]
        [XmlElement("ShapeRouteStyle", typeof(ShapeRouteStyle_Type))]
        [XmlElement("ShapeShdwObliqueAngle", typeof(ShapeShdwObliqueAngle_Type))]
        [XmlElement("ShapeShdwOffsetX", typeof(ShapeShdwOffsetX_Type))]
        [XmlElement("ShapeShdwOffsetY", typeof(ShapeShdwOffsetY_Type))]
        [XmlElement("ShapeShdwScaleFactor", typeof(ShapeShdwScaleFactor_Type))]
        [XmlElement("ShapeShdwType", typeof(ShapeShdwType_Type))]
        [XmlElement("ShapeSplittable", typeof(ShapeSplittable_Type))]
        [XmlElement("ShdwBkgndTrans", typeof(ShdwBkgndTrans_Type))]
        [XmlElement("ShdwBkgnd", typeof(ShdwBkgnd_Type))]
        [XmlElement("ShdwForegndTrans", typeof(ShdwForegndTrans_Type))]
        [XmlElement("ShdwForegnd", typeof(ShdwForegnd_Type))]
        [XmlElement("ShdwPattern", typeof(ShdwPattern_Type))]
        [XmlElement("Size", typeof(Size_Type))]
        [XmlElement("SortKey", typeof(SortKey_Type))]
        [XmlElement("Style", typeof(Style_Type))]
        [XmlElement("TagName", typeof(TagName_Type))]
        [XmlElement("TxtAngle", typeof(TxtAngle_Type))]
        [XmlElement("TxtHeight", typeof(TxtHeight_Type))]
        [XmlElement("TxtLocPinX", typeof(TxtLocPinX_Type))]
        [XmlElement("TxtLocPinY", typeof(TxtLocPinY_Type))]
        [XmlElement("TxtPinX", typeof(TxtPinX_Type))]
        [XmlElement("TxtPinY", typeof(TxtPinY_Type))]
        [XmlElement("TxtWidth", typeof(TxtWidth_Type))]
        [XmlElement("Width", typeof(Width_Type))]
        [XmlElement("X", typeof(X_Type))]
        [XmlElement("Y", typeof(Y_Type))]
        public Cell_Type[] Items { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Format_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class GlueSettings_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class GlueType_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Glue_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Group_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class HeaderCenter_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class HeaderLeft_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class HeaderRight_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Height_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Help_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class HorzAlign_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class HyperlinkBase_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Hyperlink_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Image_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ImgHeight_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ImgOffsetX_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ImgOffsetY_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ImgWidth_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Initials_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Invisible_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Keywords_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LangID_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LayerMem_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Layout_Type : Row_Type
    {
        [XmlElement("Action", typeof(Action_Type))]
        [XmlElement("Angle", typeof(Angle_Type))]
        [XmlElement("BeginArrowSize", typeof(BeginArrowSize_Type))]
        [XmlElement("BeginArrow", typeof(BeginArrow_Type))]
        [XmlElement("BeginGroup", typeof(BeginGroup_Type))]
        [XmlElement("BeginX", typeof(BeginX_Type))]
        [XmlElement("BeginY", typeof(BeginY_Type))]
        [XmlElement("ButtonFace", typeof(ButtonFace_Type))]
        [XmlElement("Checked", typeof(Checked_Type))]
        [XmlElement("Color", typeof(Color_Type))]
        [XmlElement("Comment", typeof(Comment_Type))]
        [XmlElement("ConFixedCode", typeof(ConFixedCode_Type))]
        [XmlElement("ConLineJumpCode", typeof(ConLineJumpCode_Type))]
        [XmlElement("ConLineJumpStyle", typeof(ConLineJumpStyle_Type))]
        [XmlElement("ConLineRouteExt", typeof(ConLineRouteExt_Type))]
        [XmlElement("Creator", typeof(Creator_Type))]
        [XmlElement("Disabled", typeof(Disabled_Type))]
        [XmlElement("DropOnPageScale", typeof(DropOnPageScale_Type))]
        [XmlElement("DynFeedback", typeof(DynFeedback_Type))]
        [XmlElement("EndArrowSize", typeof(EndArrowSize_Type))]
        [XmlElement("EndArrow", typeof(EndArrow_Type))]
        [XmlElement("EndX", typeof(EndX_Type))]
        [XmlElement("EndY", typeof(EndY_Type))]
        [XmlElement("FillBkgndTrans", typeof(FillBkgndTrans_Type))]
        [XmlElement("FillBkgnd", typeof(FillBkgnd_Type))]
        [XmlElement("FillForegndTrans", typeof(FillForegndTrans_Type))]
        [XmlElement("FillForegnd", typeof(FillForegnd_Type))]
        [XmlElement("FillPattern", typeof(FillPattern_Type))]
        [XmlElement("FlipX", typeof(FlipX_Type))]
        [XmlElement("FlipY", typeof(FlipY_Type))]
        [XmlElement("GlueType", typeof(GlueType_Type))]
        [XmlElement("Height", typeof(Height_Type))]
        [XmlElement("HorzAlign", typeof(HorzAlign_Type))]
        [XmlElement("ImgHeight", typeof(ImgHeight_Type))]
        [XmlElement("ImgOffsetX", typeof(ImgOffsetX_Type))]
        [XmlElement("ImgOffsetY", typeof(ImgOffsetY_Type))]
        [XmlElement("ImgWidth", typeof(ImgWidth_Type))]
        [XmlElement("Invisible", typeof(Invisible_Type))]
        [XmlElement("LineCap", typeof(LineCap_Type))]
        [XmlElement("LineColorTrans", typeof(LineColorTrans_Type))]
        [XmlElement("LineColor", typeof(LineColor_Type))]
        [XmlElement("LinePattern", typeof(LinePattern_Type))]
        [XmlElement("LineWeight", typeof(LineWeight_Type))]
        [XmlElement("LocPinX", typeof(LocPinX_Type))]
        [XmlElement("LocPinY", typeof(LocPinY_Type))]
        [XmlElement("LockAspect", typeof(LockAspect_Type))]
        [XmlElement("LockBegin", typeof(LockBegin_Type))]
        [XmlElement("LockCalcWH", typeof(LockCalcWH_Type))]
        [XmlElement("LockCrop", typeof(LockCrop_Type))]
        [XmlElement("LockCustProp", typeof(LockCustProp_Type))]
        [XmlElement("LockDelete", typeof(LockDelete_Type))]
        [XmlElement("LockEnd", typeof(LockEnd_Type))]
        [XmlElement("LockFormat", typeof(LockFormat_Type))]
        [XmlElement("LockGroup", typeof(LockGroup_Type))]
        [XmlElement("LockHeight", typeof(LockHeight_Type))]
        [XmlElement("LockMoveX", typeof(LockMoveX_Type))]
        [XmlElement("LockMoveY", typeof(LockMoveY_Type))]
        [XmlElement("LockRotate", typeof(LockRotate_Type))]
        [XmlElement("LockSelect", typeof(LockSelect_Type))]
        [XmlElement("LockTextEdit", typeof(LockTextEdit_Type))]
        [XmlElement("LockVtxEdit", typeof(LockVtxEdit_Type))]
        [XmlElement("LockWidth", typeof(LockWidth_Type))]
        [XmlElement("Menu", typeof(Menu_Type))]
        [XmlElement("NoAlignBox", typeof(NoAlignBox_Type))]
        [XmlElement("NoFill", typeof(NoFill_Type))]
        [XmlElement("NoLiveDynamics", typeof(NoLiveDynamics_Type))]
        [XmlElement("ObjType", typeof(ObjType_Type))]
        [XmlElement("PageHeight", typeof(PageHeight_Type))]
        [XmlElement("PageWidth", typeof(PageWidth_Type))]
        [XmlElement("PinX", typeof(PinX_Type))]
        [XmlElement("PinY", typeof(PinY_Type))]
        [XmlElement("ReadOnly", typeof(ReadOnly_Type))]
        [XmlElement("ResizeMode", typeof(ResizeMode_Type))]
        [XmlElement("Rounding", typeof(Rounding_Type))]
        [XmlElement("ShapeRouteStyle", typeof(ShapeRouteStyle_Type))]
        [XmlElement("ShapeShdwObliqueAngle", typeof(ShapeShdwObliqueAngle_Type))]
        [XmlElement("ShapeShdwOffsetX", typeof(ShapeShdwOffsetX_Type))]
        [XmlElement("ShapeShdwOffsetY", typeof(ShapeShdwOffsetY_Type))]
        [XmlElement("ShapeShdwScaleFactor", typeof(ShapeShdwScaleFactor_Type))]
        [XmlElement("ShapeShdwType", typeof(ShapeShdwType_Type))]
        [XmlElement("ShapeSplittable", typeof(ShapeSplittable_Type))]
        [XmlElement("ShdwBkgndTrans", typeof(ShdwBkgndTrans_Type))]
        [XmlElement("ShdwBkgnd", typeof(ShdwBkgnd_Type))]
        [XmlElement("ShdwForegndTrans", typeof(ShdwForegndTrans_Type))]
        [XmlElement("ShdwForegnd", typeof(ShdwForegnd_Type))]
        [XmlElement("ShdwPattern", typeof(ShdwPattern_Type))]
        [XmlElement("Size", typeof(Size_Type))]
        [XmlElement("SortKey", typeof(SortKey_Type))]
        [XmlElement("Style", typeof(Style_Type))]
        [XmlElement("TagName", typeof(TagName_Type))]
        [XmlElement("TxtAngle", typeof(TxtAngle_Type))]
        [XmlElement("TxtHeight", typeof(TxtHeight_Type))]
        [XmlElement("TxtLocPinX", typeof(TxtLocPinX_Type))]
        [XmlElement("TxtLocPinY", typeof(TxtLocPinY_Type))]
        [XmlElement("TxtPinX", typeof(TxtPinX_Type))]
        [XmlElement("TxtPinY", typeof(TxtPinY_Type))]
        [XmlElement("TxtWidth", typeof(TxtWidth_Type))]
        [XmlElement("Width", typeof(Width_Type))]
        [XmlElement("X", typeof(X_Type))]
        [XmlElement("Y", typeof(Y_Type))]
        public Cell_Type[] Items { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Leader_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LineCap_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LineColorTrans_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LineColor_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LinePattern_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LineWeight_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LocPinX_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LocPinY_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockAspect_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockBegin_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockCalcWH_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockCrop_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockCustProp_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockDelete_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockEnd_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockFormat_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockGroup_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockHeight_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockMoveX_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockMoveY_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockRotate_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockSelect_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockTextEdit_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockVtxEdit_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class LockWidth_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Lock_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Manager_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class MarkerIndex_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Masters_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Menu_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Misc_Type : Row_Type
    {
        [XmlElement("Action", typeof(Action_Type))]
        [XmlElement("Angle", typeof(Angle_Type))]
        [XmlElement("BeginArrowSize", typeof(BeginArrowSize_Type))]
        [XmlElement("BeginArrow", typeof(BeginArrow_Type))]
        [XmlElement("BeginGroup", typeof(BeginGroup_Type))]
        [XmlElement("BeginX", typeof(BeginX_Type))]
        [XmlElement("BeginY", typeof(BeginY_Type))]
        [XmlElement("ButtonFace", typeof(ButtonFace_Type))]
        [XmlElement("Checked", typeof(Checked_Type))]
        [XmlElement("Color", typeof(Color_Type))]
        [XmlElement("Comment", typeof(Comment_Type))]
        [XmlElement("ConFixedCode", typeof(ConFixedCode_Type))]
        [XmlElement("ConLineJumpCode", typeof(ConLineJumpCode_Type))]
        [XmlElement("ConLineJumpStyle", typeof(ConLineJumpStyle_Type))]
        [XmlElement("ConLineRouteExt", typeof(ConLineRouteExt_Type))]
        [XmlElement("Creator", typeof(Creator_Type))]
        [XmlElement("Disabled", typeof(Disabled_Type))]
        [XmlElement("DropOnPageScale", typeof(DropOnPageScale_Type))]
        [XmlElement("DynFeedback", typeof(DynFeedback_Type))]
        [XmlElement("EndArrowSize", typeof(EndArrowSize_Type))]
        [XmlElement("EndArrow", typeof(EndArrow_Type))]
        [XmlElement("EndX", typeof(EndX_Type))]
        [XmlElement("EndY", typeof(EndY_Type))]
        [XmlElement("FillBkgndTrans", typeof(FillBkgndTrans_Type))]
        [XmlElement("FillBkgnd", typeof(FillBkgnd_Type))]
        [XmlElement("FillForegndTrans", typeof(FillForegndTrans_Type))]
        [XmlElement("FillForegnd", typeof(FillForegnd_Type))]
        [XmlElement("FillPattern", typeof(FillPattern_Type))]
        [XmlElement("FlipX", typeof(FlipX_Type))]
        [XmlElement("FlipY", typeof(FlipY_Type))]
        [XmlElement("GlueType", typeof(GlueType_Type))]
        [XmlElement("Height", typeof(Height_Type))]
        [XmlElement("HorzAlign", typeof(HorzAlign_Type))]
        [XmlElement("ImgHeight", typeof(ImgHeight_Type))]
        [XmlElement("ImgOffsetX", typeof(ImgOffsetX_Type))]
        [XmlElement("ImgOffsetY", typeof(ImgOffsetY_Type))]
        [XmlElement("ImgWidth", typeof(ImgWidth_Type))]
        [XmlElement("Invisible", typeof(Invisible_Type))]
        [XmlElement("LineCap", typeof(LineCap_Type))]
        [XmlElement("LineColorTrans", typeof(LineColorTrans_Type))]
        [XmlElement("LineColor", typeof(LineColor_Type))]
        [XmlElement("LinePattern", typeof(LinePattern_Type))]
        [XmlElement("LineWeight", typeof(LineWeight_Type))]
        [XmlElement("LocPinX", typeof(LocPinX_Type))]
        [XmlElement("LocPinY", typeof(LocPinY_Type))]
        [XmlElement("LockAspect", typeof(LockAspect_Type))]
        [XmlElement("LockBegin", typeof(LockBegin_Type))]
        [XmlElement("LockCalcWH", typeof(LockCalcWH_Type))]
        [XmlElement("LockCrop", typeof(LockCrop_Type))]
        [XmlElement("LockCustProp", typeof(LockCustProp_Type))]
        [XmlElement("LockDelete", typeof(LockDelete_Type))]
        [XmlElement("LockEnd", typeof(LockEnd_Type))]
        [XmlElement("LockFormat", typeof(LockFormat_Type))]
        [XmlElement("LockGroup", typeof(LockGroup_Type))]
        [XmlElement("LockHeight", typeof(LockHeight_Type))]
        [XmlElement("LockMoveX", typeof(LockMoveX_Type))]
        [XmlElement("LockMoveY", typeof(LockMoveY_Type))]
        [XmlElement("LockRotate", typeof(LockRotate_Type))]
        [XmlElement("LockSelect", typeof(LockSelect_Type))]
        [XmlElement("LockTextEdit", typeof(LockTextEdit_Type))]
        [XmlElement("LockVtxEdit", typeof(LockVtxEdit_Type))]
        [XmlElement("LockWidth", typeof(LockWidth_Type))]
        [XmlElement("Menu", typeof(Menu_Type))]
        [XmlElement("NoAlignBox", typeof(NoAlignBox_Type))]
        [XmlElement("NoFill", typeof(NoFill_Type))]
        [XmlElement("NoLiveDynamics", typeof(NoLiveDynamics_Type))]
        [XmlElement("ObjType", typeof(ObjType_Type))]
        [XmlElement("PageHeight", typeof(PageHeight_Type))]
        [XmlElement("PageWidth", typeof(PageWidth_Type))]
        [XmlElement("PinX", typeof(PinX_Type))]
        [XmlElement("PinY", typeof(PinY_Type))]
        [XmlElement("ReadOnly", typeof(ReadOnly_Type))]
        [XmlElement("ResizeMode", typeof(ResizeMode_Type))]
        [XmlElement("Rounding", typeof(Rounding_Type))]
        [XmlElement("ShapeRouteStyle", typeof(ShapeRouteStyle_Type))]
        [XmlElement("ShapeShdwObliqueAngle", typeof(ShapeShdwObliqueAngle_Type))]
        [XmlElement("ShapeShdwOffsetX", typeof(ShapeShdwOffsetX_Type))]
        [XmlElement("ShapeShdwOffsetY", typeof(ShapeShdwOffsetY_Type))]
        [XmlElement("ShapeShdwScaleFactor", typeof(ShapeShdwScaleFactor_Type))]
        [XmlElement("ShapeShdwType", typeof(ShapeShdwType_Type))]
        [XmlElement("ShapeSplittable", typeof(ShapeSplittable_Type))]
        [XmlElement("ShdwBkgndTrans", typeof(ShdwBkgndTrans_Type))]
        [XmlElement("ShdwBkgnd", typeof(ShdwBkgnd_Type))]
        [XmlElement("ShdwForegndTrans", typeof(ShdwForegndTrans_Type))]
        [XmlElement("ShdwForegnd", typeof(ShdwForegnd_Type))]
        [XmlElement("ShdwPattern", typeof(ShdwPattern_Type))]
        [XmlElement("Size", typeof(Size_Type))]
        [XmlElement("SortKey", typeof(SortKey_Type))]
        [XmlElement("Style", typeof(Style_Type))]
        [XmlElement("TagName", typeof(TagName_Type))]
        [XmlElement("TxtAngle", typeof(TxtAngle_Type))]
        [XmlElement("TxtHeight", typeof(TxtHeight_Type))]
        [XmlElement("TxtLocPinX", typeof(TxtLocPinX_Type))]
        [XmlElement("TxtLocPinY", typeof(TxtLocPinY_Type))]
        [XmlElement("TxtPinX", typeof(TxtPinX_Type))]
        [XmlElement("TxtPinY", typeof(TxtPinY_Type))]
        [XmlElement("TxtWidth", typeof(TxtWidth_Type))]
        [XmlElement("Width", typeof(Width_Type))]
        [XmlElement("X", typeof(X_Type))]
        [XmlElement("Y", typeof(Y_Type))]
        public Cell_Type[] Items { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class NameUniv_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Name_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class NoAlignBox_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class NoFill_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class NoLiveDynamics_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ObjType_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ObjectKind_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PageBottomMargin_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PageHeight_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PageLayout_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PageLeftMargin_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PageProps_Type : Row_Type
    {
        [XmlElement("Action", typeof(Action_Type))]
        [XmlElement("Angle", typeof(Angle_Type))]
        [XmlElement("BeginArrowSize", typeof(BeginArrowSize_Type))]
        [XmlElement("BeginArrow", typeof(BeginArrow_Type))]
        [XmlElement("BeginGroup", typeof(BeginGroup_Type))]
        [XmlElement("BeginX", typeof(BeginX_Type))]
        [XmlElement("BeginY", typeof(BeginY_Type))]
        [XmlElement("ButtonFace", typeof(ButtonFace_Type))]
        [XmlElement("Checked", typeof(Checked_Type))]
        [XmlElement("Color", typeof(Color_Type))]
        [XmlElement("Comment", typeof(Comment_Type))]
        [XmlElement("ConFixedCode", typeof(ConFixedCode_Type))]
        [XmlElement("ConLineJumpCode", typeof(ConLineJumpCode_Type))]
        [XmlElement("ConLineJumpStyle", typeof(ConLineJumpStyle_Type))]
        [XmlElement("ConLineRouteExt", typeof(ConLineRouteExt_Type))]
        [XmlElement("Creator", typeof(Creator_Type))]
        [XmlElement("Disabled", typeof(Disabled_Type))]
        [XmlElement("DropOnPageScale", typeof(DropOnPageScale_Type))]
        [XmlElement("DynFeedback", typeof(DynFeedback_Type))]
        [XmlElement("EndArrowSize", typeof(EndArrowSize_Type))]
        [XmlElement("EndArrow", typeof(EndArrow_Type))]
        [XmlElement("EndX", typeof(EndX_Type))]
        [XmlElement("EndY", typeof(EndY_Type))]
        [XmlElement("FillBkgndTrans", typeof(FillBkgndTrans_Type))]
        [XmlElement("FillBkgnd", typeof(FillBkgnd_Type))]
        [XmlElement("FillForegndTrans", typeof(FillForegndTrans_Type))]
        [XmlElement("FillForegnd", typeof(FillForegnd_Type))]
        [XmlElement("FillPattern", typeof(FillPattern_Type))]
        [XmlElement("FlipX", typeof(FlipX_Type))]
        [XmlElement("FlipY", typeof(FlipY_Type))]
        [XmlElement("GlueType", typeof(GlueType_Type))]
        [XmlElement("Height", typeof(Height_Type))]
        [XmlElement("HorzAlign", typeof(HorzAlign_Type))]
        [XmlElement("ImgHeight", typeof(ImgHeight_Type))]
        [XmlElement("ImgOffsetX", typeof(ImgOffsetX_Type))]
        [XmlElement("ImgOffsetY", typeof(ImgOffsetY_Type))]
        [XmlElement("ImgWidth", typeof(ImgWidth_Type))]
        [XmlElement("Invisible", typeof(Invisible_Type))]
        [XmlElement("LineCap", typeof(LineCap_Type))]
        [XmlElement("LineColorTrans", typeof(LineColorTrans_Type))]
        [XmlElement("LineColor", typeof(LineColor_Type))]
        [XmlElement("LinePattern", typeof(LinePattern_Type))]
        [XmlElement("LineWeight", typeof(LineWeight_Type))]
        [XmlElement("LocPinX", typeof(LocPinX_Type))]
        [XmlElement("LocPinY", typeof(LocPinY_Type))]
        [XmlElement("LockAspect", typeof(LockAspect_Type))]
        [XmlElement("LockBegin", typeof(LockBegin_Type))]
        [XmlElement("LockCalcWH", typeof(LockCalcWH_Type))]
        [XmlElement("LockCrop", typeof(LockCrop_Type))]
        [XmlElement("LockCustProp", typeof(LockCustProp_Type))]
        [XmlElement("LockDelete", typeof(LockDelete_Type))]
        [XmlElement("LockEnd", typeof(LockEnd_Type))]
        [XmlElement("LockFormat", typeof(LockFormat_Type))]
        [XmlElement("LockGroup", typeof(LockGroup_Type))]
        [XmlElement("LockHeight", typeof(LockHeight_Type))]
        [XmlElement("LockMoveX", typeof(LockMoveX_Type))]
        [XmlElement("LockMoveY", typeof(LockMoveY_Type))]
        [XmlElement("LockRotate", typeof(LockRotate_Type))]
        [XmlElement("LockSelect", typeof(LockSelect_Type))]
        [XmlElement("LockTextEdit", typeof(LockTextEdit_Type))]
        [XmlElement("LockVtxEdit", typeof(LockVtxEdit_Type))]
        [XmlElement("LockWidth", typeof(LockWidth_Type))]
        [XmlElement("Menu", typeof(Menu_Type))]
        [XmlElement("NoAlignBox", typeof(NoAlignBox_Type))]
        [XmlElement("NoFill", typeof(NoFill_Type))]
        [XmlElement("NoLiveDynamics", typeof(NoLiveDynamics_Type))]
        [XmlElement("ObjType", typeof(ObjType_Type))]
        [XmlElement("PageHeight", typeof(PageHeight_Type))]
        [XmlElement("PageWidth", typeof(PageWidth_Type))]
        [XmlElement("PinX", typeof(PinX_Type))]
        [XmlElement("PinY", typeof(PinY_Type))]
        [XmlElement("ReadOnly", typeof(ReadOnly_Type))]
        [XmlElement("ResizeMode", typeof(ResizeMode_Type))]
        [XmlElement("Rounding", typeof(Rounding_Type))]
        [XmlElement("ShapeRouteStyle", typeof(ShapeRouteStyle_Type))]
        [XmlElement("ShapeShdwObliqueAngle", typeof(ShapeShdwObliqueAngle_Type))]
        [XmlElement("ShapeShdwOffsetX", typeof(ShapeShdwOffsetX_Type))]
        [XmlElement("ShapeShdwOffsetY", typeof(ShapeShdwOffsetY_Type))]
        [XmlElement("ShapeShdwScaleFactor", typeof(ShapeShdwScaleFactor_Type))]
        [XmlElement("ShapeShdwType", typeof(ShapeShdwType_Type))]
        [XmlElement("ShapeSplittable", typeof(ShapeSplittable_Type))]
        [XmlElement("ShdwBkgndTrans", typeof(ShdwBkgndTrans_Type))]
        [XmlElement("ShdwBkgnd", typeof(ShdwBkgnd_Type))]
        [XmlElement("ShdwForegndTrans", typeof(ShdwForegndTrans_Type))]
        [XmlElement("ShdwForegnd", typeof(ShdwForegnd_Type))]
        [XmlElement("ShdwPattern", typeof(ShdwPattern_Type))]
        [XmlElement("Size", typeof(Size_Type))]
        [XmlElement("SortKey", typeof(SortKey_Type))]
        [XmlElement("Style", typeof(Style_Type))]
        [XmlElement("TagName", typeof(TagName_Type))]
        [XmlElement("TxtAngle", typeof(TxtAngle_Type))]
        [XmlElement("TxtHeight", typeof(TxtHeight_Type))]
        [XmlElement("TxtLocPinX", typeof(TxtLocPinX_Type))]
        [XmlElement("TxtLocPinY", typeof(TxtLocPinY_Type))]
        [XmlElement("TxtPinX", typeof(TxtPinX_Type))]
        [XmlElement("TxtPinY", typeof(TxtPinY_Type))]
        [XmlElement("TxtWidth", typeof(TxtWidth_Type))]
        [XmlElement("Width", typeof(Width_Type))]
        [XmlElement("X", typeof(X_Type))]
        [XmlElement("Y", typeof(Y_Type))]
        public Cell_Type[] Items { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PageRightMargin_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PageTopMargin_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PageWidth_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PaperHeight_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PaperSize_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PaperWidth_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PinX_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PinY_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Position_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PreviewPicture_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PrintCenteredH_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PrintCenteredV_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PrintFitOnPages_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PrintLandscape_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PrintPagesAcross_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PrintPagesDown_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PrintProps_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class PrintScale_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Print_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Prop_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ProtectBkgnds_Type
    {
        [XmlText]
        public ISOBoolean Value { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Protection_Type : Row_Type
    {
        [XmlElement("Action", typeof(Action_Type))]
        [XmlElement("Angle", typeof(Angle_Type))]
        [XmlElement("BeginArrowSize", typeof(BeginArrowSize_Type))]
        [XmlElement("BeginArrow", typeof(BeginArrow_Type))]
        [XmlElement("BeginGroup", typeof(BeginGroup_Type))]
        [XmlElement("BeginX", typeof(BeginX_Type))]
        [XmlElement("BeginY", typeof(BeginY_Type))]
        [XmlElement("ButtonFace", typeof(ButtonFace_Type))]
        [XmlElement("Checked", typeof(Checked_Type))]
        [XmlElement("Color", typeof(Color_Type))]
        [XmlElement("Comment", typeof(Comment_Type))]
        [XmlElement("ConFixedCode", typeof(ConFixedCode_Type))]
        [XmlElement("ConLineJumpCode", typeof(ConLineJumpCode_Type))]
        [XmlElement("ConLineJumpStyle", typeof(ConLineJumpStyle_Type))]
        [XmlElement("ConLineRouteExt", typeof(ConLineRouteExt_Type))]
        [XmlElement("Creator", typeof(Creator_Type))]
        [XmlElement("Disabled", typeof(Disabled_Type))]
        [XmlElement("DropOnPageScale", typeof(DropOnPageScale_Type))]
        [XmlElement("DynFeedback", typeof(DynFeedback_Type))]
        [XmlElement("EndArrowSize", typeof(EndArrowSize_Type))]
        [XmlElement("EndArrow", typeof(EndArrow_Type))]
        [XmlElement("EndX", typeof(EndX_Type))]
        [XmlElement("EndY", typeof(EndY_Type))]
        [XmlElement("FillBkgndTrans", typeof(FillBkgndTrans_Type))]
        [XmlElement("FillBkgnd", typeof(FillBkgnd_Type))]
        [XmlElement("FillForegndTrans", typeof(FillForegndTrans_Type))]
        [XmlElement("FillForegnd", typeof(FillForegnd_Type))]
        [XmlElement("FillPattern", typeof(FillPattern_Type))]
        [XmlElement("FlipX", typeof(FlipX_Type))]
        [XmlElement("FlipY", typeof(FlipY_Type))]
        [XmlElement("GlueType", typeof(GlueType_Type))]
        [XmlElement("Height", typeof(Height_Type))]
        [XmlElement("HorzAlign", typeof(HorzAlign_Type))]
        [XmlElement("ImgHeight", typeof(ImgHeight_Type))]
        [XmlElement("ImgOffsetX", typeof(ImgOffsetX_Type))]
        [XmlElement("ImgOffsetY", typeof(ImgOffsetY_Type))]
        [XmlElement("ImgWidth", typeof(ImgWidth_Type))]
        [XmlElement("Invisible", typeof(Invisible_Type))]
        [XmlElement("LineCap", typeof(LineCap_Type))]
        [XmlElement("LineColorTrans", typeof(LineColorTrans_Type))]
        [XmlElement("LineColor", typeof(LineColor_Type))]
        [XmlElement("LinePattern", typeof(LinePattern_Type))]
        [XmlElement("LineWeight", typeof(LineWeight_Type))]
        [XmlElement("LocPinX", typeof(LocPinX_Type))]
        [XmlElement("LocPinY", typeof(LocPinY_Type))]
        [XmlElement("LockAspect", typeof(LockAspect_Type))]
        [XmlElement("LockBegin", typeof(LockBegin_Type))]
        [XmlElement("LockCalcWH", typeof(LockCalcWH_Type))]
        [XmlElement("LockCrop", typeof(LockCrop_Type))]
        [XmlElement("LockCustProp", typeof(LockCustProp_Type))]
        [XmlElement("LockDelete", typeof(LockDelete_Type))]
        [XmlElement("LockEnd", typeof(LockEnd_Type))]
        [XmlElement("LockFormat", typeof(LockFormat_Type))]
        [XmlElement("LockGroup", typeof(LockGroup_Type))]
        [XmlElement("LockHeight", typeof(LockHeight_Type))]
        [XmlElement("LockMoveX", typeof(LockMoveX_Type))]
        [XmlElement("LockMoveY", typeof(LockMoveY_Type))]
        [XmlElement("LockRotate", typeof(LockRotate_Type))]
        [XmlElement("LockSelect", typeof(LockSelect_Type))]
        [XmlElement("LockTextEdit", typeof(LockTextEdit_Type))]
        [XmlElement("LockVtxEdit", typeof(LockVtxEdit_Type))]
        [XmlElement("LockWidth", typeof(LockWidth_Type))]
        [XmlElement("Menu", typeof(Menu_Type))]
        [XmlElement("NoAlignBox", typeof(NoAlignBox_Type))]
        [XmlElement("NoFill", typeof(NoFill_Type))]
        [XmlElement("NoLiveDynamics", typeof(NoLiveDynamics_Type))]
        [XmlElement("ObjType", typeof(ObjType_Type))]
        [XmlElement("PageHeight", typeof(PageHeight_Type))]
        [XmlElement("PageWidth", typeof(PageWidth_Type))]
        [XmlElement("PinX", typeof(PinX_Type))]
        [XmlElement("PinY", typeof(PinY_Type))]
        [XmlElement("ReadOnly", typeof(ReadOnly_Type))]
        [XmlElement("ResizeMode", typeof(ResizeMode_Type))]
        [XmlElement("Rounding", typeof(Rounding_Type))]
        [XmlElement("ShapeRouteStyle", typeof(ShapeRouteStyle_Type))]
        [XmlElement("ShapeShdwObliqueAngle", typeof(ShapeShdwObliqueAngle_Type))]
        [XmlElement("ShapeShdwOffsetX", typeof(ShapeShdwOffsetX_Type))]
        [XmlElement("ShapeShdwOffsetY", typeof(ShapeShdwOffsetY_Type))]
        [XmlElement("ShapeShdwScaleFactor", typeof(ShapeShdwScaleFactor_Type))]
        [XmlElement("ShapeShdwType", typeof(ShapeShdwType_Type))]
        [XmlElement("ShapeSplittable", typeof(ShapeSplittable_Type))]
        [XmlElement("ShdwBkgndTrans", typeof(ShdwBkgndTrans_Type))]
        [XmlElement("ShdwBkgnd", typeof(ShdwBkgnd_Type))]
        [XmlElement("ShdwForegndTrans", typeof(ShdwForegndTrans_Type))]
        [XmlElement("ShdwForegnd", typeof(ShdwForegnd_Type))]
        [XmlElement("ShdwPattern", typeof(ShdwPattern_Type))]
        [XmlElement("Size", typeof(Size_Type))]
        [XmlElement("SortKey", typeof(SortKey_Type))]
        [XmlElement("Style", typeof(Style_Type))]
        [XmlElement("TagName", typeof(TagName_Type))]
        [XmlElement("TxtAngle", typeof(TxtAngle_Type))]
        [XmlElement("TxtHeight", typeof(TxtHeight_Type))]
        [XmlElement("TxtLocPinX", typeof(TxtLocPinX_Type))]
        [XmlElement("TxtLocPinY", typeof(TxtLocPinY_Type))]
        [XmlElement("TxtPinX", typeof(TxtPinX_Type))]
        [XmlElement("TxtPinY", typeof(TxtPinY_Type))]
        [XmlElement("TxtWidth", typeof(TxtWidth_Type))]
        [XmlElement("Width", typeof(Width_Type))]
        [XmlElement("X", typeof(X_Type))]
        [XmlElement("Y", typeof(Y_Type))]
        public Cell_Type[] Items { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ReadOnly_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ResizeMode_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ReviewerID_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Rounding_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class RulerGrid_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShapeRouteStyle_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShapeShdwObliqueAngle_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShapeShdwOffsetX_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShapeShdwOffsetY_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShapeShdwScaleFactor_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShapeShdwType_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShapeSplittable_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShdwBkgndTrans_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShdwBkgnd_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShdwForegndTrans_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShdwForegnd_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShdwPattern_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShowConnectionPoints_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShowGrid_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShowGuides_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShowPageBreaks_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ShowRulers_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Size_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class SmartTagDef_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class SnapAngle_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class SnapExtensions_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class SnapSettings_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Snap_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class SolutionXML_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class SortKey_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Status_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class StencilGroupPos_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class StencilGroup_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class StyleProp_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class StyleSheet_Type : ShapeSheet_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Style_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Subject_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TabSplitterPos_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TagName_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Template_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TextBlock_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TextXForm_Type : Row_Type
    {
        [XmlElement("Action", typeof(Action_Type))]
        [XmlElement("Angle", typeof(Angle_Type))]
        [XmlElement("BeginArrowSize", typeof(BeginArrowSize_Type))]
        [XmlElement("BeginArrow", typeof(BeginArrow_Type))]
        [XmlElement("BeginGroup", typeof(BeginGroup_Type))]
        [XmlElement("BeginX", typeof(BeginX_Type))]
        [XmlElement("BeginY", typeof(BeginY_Type))]
        [XmlElement("ButtonFace", typeof(ButtonFace_Type))]
        [XmlElement("Checked", typeof(Checked_Type))]
        [XmlElement("Color", typeof(Color_Type))]
        [XmlElement("Comment", typeof(Comment_Type))]
        [XmlElement("ConFixedCode", typeof(ConFixedCode_Type))]
        [XmlElement("ConLineJumpCode", typeof(ConLineJumpCode_Type))]
        [XmlElement("ConLineJumpStyle", typeof(ConLineJumpStyle_Type))]
        [XmlElement("ConLineRouteExt", typeof(ConLineRouteExt_Type))]
        [XmlElement("Creator", typeof(Creator_Type))]
        [XmlElement("Disabled", typeof(Disabled_Type))]
        [XmlElement("DropOnPageScale", typeof(DropOnPageScale_Type))]
        [XmlElement("DynFeedback", typeof(DynFeedback_Type))]
        [XmlElement("EndArrowSize", typeof(EndArrowSize_Type))]
        [XmlElement("EndArrow", typeof(EndArrow_Type))]
        [XmlElement("EndX", typeof(EndX_Type))]
        [XmlElement("EndY", typeof(EndY_Type))]
        [XmlElement("FillBkgndTrans", typeof(FillBkgndTrans_Type))]
        [XmlElement("FillBkgnd", typeof(FillBkgnd_Type))]
        [XmlElement("FillForegndTrans", typeof(FillForegndTrans_Type))]
        [XmlElement("FillForegnd", typeof(FillForegnd_Type))]
        [XmlElement("FillPattern", typeof(FillPattern_Type))]
        [XmlElement("FlipX", typeof(FlipX_Type))]
        [XmlElement("FlipY", typeof(FlipY_Type))]
        [XmlElement("GlueType", typeof(GlueType_Type))]
        [XmlElement("Height", typeof(Height_Type))]
        [XmlElement("HorzAlign", typeof(HorzAlign_Type))]
        [XmlElement("ImgHeight", typeof(ImgHeight_Type))]
        [XmlElement("ImgOffsetX", typeof(ImgOffsetX_Type))]
        [XmlElement("ImgOffsetY", typeof(ImgOffsetY_Type))]
        [XmlElement("ImgWidth", typeof(ImgWidth_Type))]
        [XmlElement("Invisible", typeof(Invisible_Type))]
        [XmlElement("LineCap", typeof(LineCap_Type))]
        [XmlElement("LineColorTrans", typeof(LineColorTrans_Type))]
        [XmlElement("LineColor", typeof(LineColor_Type))]
        [XmlElement("LinePattern", typeof(LinePattern_Type))]
        [XmlElement("LineWeight", typeof(LineWeight_Type))]
        [XmlElement("LocPinX", typeof(LocPinX_Type))]
        [XmlElement("LocPinY", typeof(LocPinY_Type))]
        [XmlElement("LockAspect", typeof(LockAspect_Type))]
        [XmlElement("LockBegin", typeof(LockBegin_Type))]
        [XmlElement("LockCalcWH", typeof(LockCalcWH_Type))]
        [XmlElement("LockCrop", typeof(LockCrop_Type))]
        [XmlElement("LockCustProp", typeof(LockCustProp_Type))]
        [XmlElement("LockDelete", typeof(LockDelete_Type))]
        [XmlElement("LockEnd", typeof(LockEnd_Type))]
        [XmlElement("LockFormat", typeof(LockFormat_Type))]
        [XmlElement("LockGroup", typeof(LockGroup_Type))]
        [XmlElement("LockHeight", typeof(LockHeight_Type))]
        [XmlElement("LockMoveX", typeof(LockMoveX_Type))]
        [XmlElement("LockMoveY", typeof(LockMoveY_Type))]
        [XmlElement("LockRotate", typeof(LockRotate_Type))]
        [XmlElement("LockSelect", typeof(LockSelect_Type))]
        [XmlElement("LockTextEdit", typeof(LockTextEdit_Type))]
        [XmlElement("LockVtxEdit", typeof(LockVtxEdit_Type))]
        [XmlElement("LockWidth", typeof(LockWidth_Type))]
        [XmlElement("Menu", typeof(Menu_Type))]
        [XmlElement("NoAlignBox", typeof(NoAlignBox_Type))]
        [XmlElement("NoFill", typeof(NoFill_Type))]
        [XmlElement("NoLiveDynamics", typeof(NoLiveDynamics_Type))]
        [XmlElement("ObjType", typeof(ObjType_Type))]
        [XmlElement("PageHeight", typeof(PageHeight_Type))]
        [XmlElement("PageWidth", typeof(PageWidth_Type))]
        [XmlElement("PinX", typeof(PinX_Type))]
        [XmlElement("PinY", typeof(PinY_Type))]
        [XmlElement("ReadOnly", typeof(ReadOnly_Type))]
        [XmlElement("ResizeMode", typeof(ResizeMode_Type))]
        [XmlElement("Rounding", typeof(Rounding_Type))]
        [XmlElement("ShapeRouteStyle", typeof(ShapeRouteStyle_Type))]
        [XmlElement("ShapeShdwObliqueAngle", typeof(ShapeShdwObliqueAngle_Type))]
        [XmlElement("ShapeShdwOffsetX", typeof(ShapeShdwOffsetX_Type))]
        [XmlElement("ShapeShdwOffsetY", typeof(ShapeShdwOffsetY_Type))]
        [XmlElement("ShapeShdwScaleFactor", typeof(ShapeShdwScaleFactor_Type))]
        [XmlElement("ShapeShdwType", typeof(ShapeShdwType_Type))]
        [XmlElement("ShapeSplittable", typeof(ShapeSplittable_Type))]
        [XmlElement("ShdwBkgndTrans", typeof(ShdwBkgndTrans_Type))]
        [XmlElement("ShdwBkgnd", typeof(ShdwBkgnd_Type))]
        [XmlElement("ShdwForegndTrans", typeof(ShdwForegndTrans_Type))]
        [XmlElement("ShdwForegnd", typeof(ShdwForegnd_Type))]
        [XmlElement("ShdwPattern", typeof(ShdwPattern_Type))]
        [XmlElement("Size", typeof(Size_Type))]
        [XmlElement("SortKey", typeof(SortKey_Type))]
        [XmlElement("Style", typeof(Style_Type))]
        [XmlElement("TagName", typeof(TagName_Type))]
        [XmlElement("TxtAngle", typeof(TxtAngle_Type))]
        [XmlElement("TxtHeight", typeof(TxtHeight_Type))]
        [XmlElement("TxtLocPinX", typeof(TxtLocPinX_Type))]
        [XmlElement("TxtLocPinY", typeof(TxtLocPinY_Type))]
        [XmlElement("TxtPinX", typeof(TxtPinX_Type))]
        [XmlElement("TxtPinY", typeof(TxtPinY_Type))]
        [XmlElement("TxtWidth", typeof(TxtWidth_Type))]
        [XmlElement("Width", typeof(Width_Type))]
        [XmlElement("X", typeof(X_Type))]
        [XmlElement("Y", typeof(Y_Type))]
        public Cell_Type[] Items { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TimeCreated_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TimeEdited_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TimePrinted_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TimeSaved_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Title_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TxtAngle_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TxtHeight_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TxtLocPinX_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TxtLocPinY_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TxtPinX_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TxtPinY_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class TxtWidth_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Type_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class UICat_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class UICod_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class UIFmt_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class User_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class VBProjectData_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Value_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Visible_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Width_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class XForm1D_Type : Row_Type
    {
        [XmlElement("Action", typeof(Action_Type))]
        [XmlElement("Angle", typeof(Angle_Type))]
        [XmlElement("BeginArrowSize", typeof(BeginArrowSize_Type))]
        [XmlElement("BeginArrow", typeof(BeginArrow_Type))]
        [XmlElement("BeginGroup", typeof(BeginGroup_Type))]
        [XmlElement("BeginX", typeof(BeginX_Type))]
        [XmlElement("BeginY", typeof(BeginY_Type))]
        [XmlElement("ButtonFace", typeof(ButtonFace_Type))]
        [XmlElement("Checked", typeof(Checked_Type))]
        [XmlElement("Color", typeof(Color_Type))]
        [XmlElement("Comment", typeof(Comment_Type))]
        [XmlElement("ConFixedCode", typeof(ConFixedCode_Type))]
        [XmlElement("ConLineJumpCode", typeof(ConLineJumpCode_Type))]
        [XmlElement("ConLineJumpStyle", typeof(ConLineJumpStyle_Type))]
        [XmlElement("ConLineRouteExt", typeof(ConLineRouteExt_Type))]
        [XmlElement("Creator", typeof(Creator_Type))]
        [XmlElement("Disabled", typeof(Disabled_Type))]
        [XmlElement("DropOnPageScale", typeof(DropOnPageScale_Type))]
        [XmlElement("DynFeedback", typeof(DynFeedback_Type))]
        [XmlElement("EndArrowSize", typeof(EndArrowSize_Type))]
        [XmlElement("EndArrow", typeof(EndArrow_Type))]
        [XmlElement("EndX", typeof(EndX_Type))]
        [XmlElement("EndY", typeof(EndY_Type))]
        [XmlElement("FillBkgndTrans", typeof(FillBkgndTrans_Type))]
        [XmlElement("FillBkgnd", typeof(FillBkgnd_Type))]
        [XmlElement("FillForegndTrans", typeof(FillForegndTrans_Type))]
        [XmlElement("FillForegnd", typeof(FillForegnd_Type))]
        [XmlElement("FillPattern", typeof(FillPattern_Type))]
        [XmlElement("FlipX", typeof(FlipX_Type))]
        [XmlElement("FlipY", typeof(FlipY_Type))]
        [XmlElement("GlueType", typeof(GlueType_Type))]
        [XmlElement("Height", typeof(Height_Type))]
        [XmlElement("HorzAlign", typeof(HorzAlign_Type))]
        [XmlElement("ImgHeight", typeof(ImgHeight_Type))]
        [XmlElement("ImgOffsetX", typeof(ImgOffsetX_Type))]
        [XmlElement("ImgOffsetY", typeof(ImgOffsetY_Type))]
        [XmlElement("ImgWidth", typeof(ImgWidth_Type))]
        [XmlElement("Invisible", typeof(Invisible_Type))]
        [XmlElement("LineCap", typeof(LineCap_Type))]
        [XmlElement("LineColorTrans", typeof(LineColorTrans_Type))]
        [XmlElement("LineColor", typeof(LineColor_Type))]
        [XmlElement("LinePattern", typeof(LinePattern_Type))]
        [XmlElement("LineWeight", typeof(LineWeight_Type))]
        [XmlElement("LocPinX", typeof(LocPinX_Type))]
        [XmlElement("LocPinY", typeof(LocPinY_Type))]
        [XmlElement("LockAspect", typeof(LockAspect_Type))]
        [XmlElement("LockBegin", typeof(LockBegin_Type))]
        [XmlElement("LockCalcWH", typeof(LockCalcWH_Type))]
        [XmlElement("LockCrop", typeof(LockCrop_Type))]
        [XmlElement("LockCustProp", typeof(LockCustProp_Type))]
        [XmlElement("LockDelete", typeof(LockDelete_Type))]
        [XmlElement("LockEnd", typeof(LockEnd_Type))]
        [XmlElement("LockFormat", typeof(LockFormat_Type))]
        [XmlElement("LockGroup", typeof(LockGroup_Type))]
        [XmlElement("LockHeight", typeof(LockHeight_Type))]
        [XmlElement("LockMoveX", typeof(LockMoveX_Type))]
        [XmlElement("LockMoveY", typeof(LockMoveY_Type))]
        [XmlElement("LockRotate", typeof(LockRotate_Type))]
        [XmlElement("LockSelect", typeof(LockSelect_Type))]
        [XmlElement("LockTextEdit", typeof(LockTextEdit_Type))]
        [XmlElement("LockVtxEdit", typeof(LockVtxEdit_Type))]
        [XmlElement("LockWidth", typeof(LockWidth_Type))]
        [XmlElement("Menu", typeof(Menu_Type))]
        [XmlElement("NoAlignBox", typeof(NoAlignBox_Type))]
        [XmlElement("NoFill", typeof(NoFill_Type))]
        [XmlElement("NoLiveDynamics", typeof(NoLiveDynamics_Type))]
        [XmlElement("ObjType", typeof(ObjType_Type))]
        [XmlElement("PageHeight", typeof(PageHeight_Type))]
        [XmlElement("PageWidth", typeof(PageWidth_Type))]
        [XmlElement("PinX", typeof(PinX_Type))]
        [XmlElement("PinY", typeof(PinY_Type))]
        [XmlElement("ReadOnly", typeof(ReadOnly_Type))]
        [XmlElement("ResizeMode", typeof(ResizeMode_Type))]
        [XmlElement("Rounding", typeof(Rounding_Type))]
        [XmlElement("ShapeRouteStyle", typeof(ShapeRouteStyle_Type))]
        [XmlElement("ShapeShdwObliqueAngle", typeof(ShapeShdwObliqueAngle_Type))]
        [XmlElement("ShapeShdwOffsetX", typeof(ShapeShdwOffsetX_Type))]
        [XmlElement("ShapeShdwOffsetY", typeof(ShapeShdwOffsetY_Type))]
        [XmlElement("ShapeShdwScaleFactor", typeof(ShapeShdwScaleFactor_Type))]
        [XmlElement("ShapeShdwType", typeof(ShapeShdwType_Type))]
        [XmlElement("ShapeSplittable", typeof(ShapeSplittable_Type))]
        [XmlElement("ShdwBkgndTrans", typeof(ShdwBkgndTrans_Type))]
        [XmlElement("ShdwBkgnd", typeof(ShdwBkgnd_Type))]
        [XmlElement("ShdwForegndTrans", typeof(ShdwForegndTrans_Type))]
        [XmlElement("ShdwForegnd", typeof(ShdwForegnd_Type))]
        [XmlElement("ShdwPattern", typeof(ShdwPattern_Type))]
        [XmlElement("Size", typeof(Size_Type))]
        [XmlElement("SortKey", typeof(SortKey_Type))]
        [XmlElement("Style", typeof(Style_Type))]
        [XmlElement("TagName", typeof(TagName_Type))]
        [XmlElement("TxtAngle", typeof(TxtAngle_Type))]
        [XmlElement("TxtHeight", typeof(TxtHeight_Type))]
        [XmlElement("TxtLocPinX", typeof(TxtLocPinX_Type))]
        [XmlElement("TxtLocPinY", typeof(TxtLocPinY_Type))]
        [XmlElement("TxtPinX", typeof(TxtPinX_Type))]
        [XmlElement("TxtPinY", typeof(TxtPinY_Type))]
        [XmlElement("TxtWidth", typeof(TxtWidth_Type))]
        [XmlElement("Width", typeof(Width_Type))]
        [XmlElement("X", typeof(X_Type))]
        [XmlElement("Y", typeof(Y_Type))]
        public Cell_Type[] Items { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class X_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Y_Type : Cell_Type
    {
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Shape_Type : ShapeSheet_Type
    {
        [XmlAttribute]
        public ulong ID { get; set; }

        [XmlIgnore]
        public bool IDSpecified { get; set; }

        [XmlAttribute]
        public string NameU { get; set; }

        [XmlAttribute]
        public string Type { get; set; }

        [XmlElement("Shapes", typeof(Shapes_Type))]
        public object[] Items1 { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Shapes_Type
    {
        [XmlElement("Shape")]
        public Shape_Type[] Shape { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Text_Type
    {
        [XmlText]
        public string[] Text { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Para_Type : IndexedRow_Type
    {
        [XmlElement("HorzAlign")]
        public HorzAlign_Type HorzAlign { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Char_Type : IndexedRow_Type
    {
        [XmlElement("Color")]
        public Color_Type Color { get; set; }

        [XmlElement("Style")]
        public Style_Type Style { get; set; }

        [XmlElement("Size")]
        public Size_Type Size { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class Geom_Type : IndexedRow_Type
    {
        [XmlElement("NoFill", typeof(NoFill_Type))]
        [XmlElement("MoveTo", typeof(MoveTo_Type))]
        [XmlElement("LineTo", typeof(LineTo_Type))]
        [XmlElement("ArcTo", typeof(ArcTo_Type))]
        [XmlElement("EllipticalArcTo", typeof(EllipticalArcTo_Type))]
        [XmlElement("PolylineTo", typeof(PolylineTo_Type))]
        [XmlElement("NURBSTo", typeof(NURBSTo_Type))]
        [XmlElement("SplineStart", typeof(SplineStart_Type))]
        [XmlElement("SplineKnot", typeof(SplineKnot_Type))]
        [XmlElement("InfiniteLine", typeof(InfiniteLine_Type))]
        [XmlElement("Ellipse", typeof(Ellipse_Type))]
        public object[] Items { get; set; }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.microsoft.com/visio/2003/core")]
    public class ForeignData_Type
    {
        [XmlAttribute]
        public string ForeignType { get; set; }

        [XmlAttribute]
        public string CompressionType { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
