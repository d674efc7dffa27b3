using System;
using System.Xml.Serialization;

namespace ValteMex.NTM.Client.Visio
{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/visio/2003/core")]
	public class Window_Type {
		
		private StencilGroup_Type stencilGroupField;
		
		private StencilGroupPos_Type stencilGroupPosField;
		
		private ShowRulers_Type showRulersField;
		
		private ShowGrid_Type showGridField;
		
		private ShowPageBreaks_Type showPageBreaksField;

		private ShowGuides_Type showGuidesField;

		private ShowConnectionPoints_Type showConnectionPointsField;
		
		private GlueSettings_Type glueSettingsField;
		
		private SnapSettings_Type snapSettingsField;
		
		private SnapExtensions_Type snapExtensionsField;
		
		private SnapAngle_Type[] snapAnglesField;
		
		private DynamicGridEnabled_Type dynamicGridEnabledField;
		
		private TabSplitterPos_Type tabSplitterPosField;
		
		private ulong idField;
		
		private bool idFieldSpecified;
		
		private string windowTypeField;
		
		private ulong windowStateField;
		
		private bool windowStateFieldSpecified;
		
		private string documentField;
		
		private short windowLeftField;
		
		private bool windowLeftFieldSpecified;
		
		private short windowTopField;
		
		private bool windowTopFieldSpecified;
		
		private ulong windowWidthField;
		
		private bool windowWidthFieldSpecified;
		
		private ulong windowHeightField;
		
		private bool windowHeightFieldSpecified;
		
		private ulong masterField;
		
		private bool masterFieldSpecified;
		
		private string containerTypeField;
		
		private ulong containerField;
		
		private bool containerFieldSpecified;
		
		private ulong sheetField;
		
		private bool sheetFieldSpecified;
		
		private ISOBoolean readOnlyField;
		
		private bool readOnlyFieldSpecified;
		
		private ulong parentWindowField;
		
		private bool parentWindowFieldSpecified;
		
		private ulong pageField;
		
		private bool pageFieldSpecified;
		
		private float viewScaleField;
		
		private bool viewScaleFieldSpecified;
		
		private float viewCenterXField;
		
		private bool viewCenterXFieldSpecified;
		
		private float viewCenterYField;
		
		private bool viewCenterYFieldSpecified;
		
		/// <remarks/>
		public StencilGroup_Type StencilGroup {
			get {
				return this.stencilGroupField;
			}
			set {
				this.stencilGroupField = value;
			}
		}
		
		/// <remarks/>
		public StencilGroupPos_Type StencilGroupPos {
			get {
				return this.stencilGroupPosField;
			}
			set {
				this.stencilGroupPosField = value;
			}
		}
		
		/// <remarks/>
		public ShowRulers_Type ShowRulers {
			get {
				return this.showRulersField;
			}
			set {
				this.showRulersField = value;
			}
		}
		
		/// <remarks/>
		public ShowGrid_Type ShowGrid {
			get {
				return this.showGridField;
			}
			set {
				this.showGridField = value;
			}
		}
		
		/// <remarks/>
		public ShowPageBreaks_Type ShowPageBreaks {
			get {
				return this.showPageBreaksField;
			}
			set {
				this.showPageBreaksField = value;
			}
		}
		
		/// <remarks/>
		public ShowGuides_Type ShowGuides {
			get {
				return this.showGuidesField;
			}
			set {
				this.showGuidesField = value;
			}
		}
		
		/// <remarks/>
		public ShowConnectionPoints_Type ShowConnectionPoints {
			get {
				return this.showConnectionPointsField;
			}
			set {
				this.showConnectionPointsField = value;
			}
		}
		
		/// <remarks/>
		public GlueSettings_Type GlueSettings {
			get {
				return this.glueSettingsField;
			}
			set {
				this.glueSettingsField = value;
			}
		}
		
		/// <remarks/>
		public SnapSettings_Type SnapSettings {
			get {
				return this.snapSettingsField;
			}
			set {
				this.snapSettingsField = value;
			}
		}
		
		/// <remarks/>
		public SnapExtensions_Type SnapExtensions {
			get {
				return this.snapExtensionsField;
			}
			set {
				this.snapExtensionsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("SnapAngle", IsNullable=false)]
		public SnapAngle_Type[] SnapAngles {
			get {
				return this.snapAnglesField;
			}
			set {
				this.snapAnglesField = value;
			}
		}
		
		/// <remarks/>
		public DynamicGridEnabled_Type DynamicGridEnabled {
			get {
				return this.dynamicGridEnabledField;
			}
			set {
				this.dynamicGridEnabledField = value;
			}
		}
		
		/// <remarks/>
		public TabSplitterPos_Type TabSplitterPos {
			get {
				return this.tabSplitterPosField;
			}
			set {
				this.tabSplitterPosField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong ID {
			get {
				return this.idField;
			}
			set {
				this.idField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool IDSpecified {
			get {
				return this.idFieldSpecified;
			}
			set {
				this.idFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string WindowType {
			get {
				return this.windowTypeField;
			}
			set {
				this.windowTypeField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong WindowState {
			get {
				return this.windowStateField;
			}
			set {
				this.windowStateField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool WindowStateSpecified {
			get {
				return this.windowStateFieldSpecified;
			}
			set {
				this.windowStateFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Document {
			get {
				return this.documentField;
			}
			set {
				this.documentField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public short WindowLeft {
			get {
				return this.windowLeftField;
			}
			set {
				this.windowLeftField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool WindowLeftSpecified {
			get {
				return this.windowLeftFieldSpecified;
			}
			set {
				this.windowLeftFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public short WindowTop {
			get {
				return this.windowTopField;
			}
			set {
				this.windowTopField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool WindowTopSpecified {
			get {
				return this.windowTopFieldSpecified;
			}
			set {
				this.windowTopFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong WindowWidth {
			get {
				return this.windowWidthField;
			}
			set {
				this.windowWidthField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool WindowWidthSpecified {
			get {
				return this.windowWidthFieldSpecified;
			}
			set {
				this.windowWidthFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong WindowHeight {
			get {
				return this.windowHeightField;
			}
			set {
				this.windowHeightField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool WindowHeightSpecified {
			get {
				return this.windowHeightFieldSpecified;
			}
			set {
				this.windowHeightFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong Master {
			get {
				return this.masterField;
			}
			set {
				this.masterField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MasterSpecified {
			get {
				return this.masterFieldSpecified;
			}
			set {
				this.masterFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ContainerType {
			get {
				return this.containerTypeField;
			}
			set {
				this.containerTypeField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong Container {
			get {
				return this.containerField;
			}
			set {
				this.containerField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ContainerSpecified {
			get {
				return this.containerFieldSpecified;
			}
			set {
				this.containerFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong Sheet {
			get {
				return this.sheetField;
			}
			set {
				this.sheetField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool SheetSpecified {
			get {
				return this.sheetFieldSpecified;
			}
			set {
				this.sheetFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ISOBoolean ReadOnly {
			get {
				return this.readOnlyField;
			}
			set {
				this.readOnlyField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ReadOnlySpecified {
			get {
				return this.readOnlyFieldSpecified;
			}
			set {
				this.readOnlyFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong ParentWindow {
			get {
				return this.parentWindowField;
			}
			set {
				this.parentWindowField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ParentWindowSpecified {
			get {
				return this.parentWindowFieldSpecified;
			}
			set {
				this.parentWindowFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong Page {
			get {
				return this.pageField;
			}
			set {
				this.pageField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool PageSpecified {
			get {
				return this.pageFieldSpecified;
			}
			set {
				this.pageFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public float ViewScale {
			get {
				return this.viewScaleField;
			}
			set {
				this.viewScaleField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ViewScaleSpecified {
			get {
				return this.viewScaleFieldSpecified;
			}
			set {
				this.viewScaleFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public float ViewCenterX {
			get {
				return this.viewCenterXField;
			}
			set {
				this.viewCenterXField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ViewCenterXSpecified {
			get {
				return this.viewCenterXFieldSpecified;
			}
			set {
				this.viewCenterXFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public float ViewCenterY {
			get {
				return this.viewCenterYField;
			}
			set {
				this.viewCenterYField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ViewCenterYSpecified {
			get {
				return this.viewCenterYFieldSpecified;
			}
			set {
				this.viewCenterYFieldSpecified = value;
			}
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/visio/2003/core")]
	public class Windows_Type {
		
		private Window_Type[] windowField;
		
		private ushort clientWidthField;
		
		private bool clientWidthFieldSpecified;
		
		private ushort clientHeightField;
		
		private bool clientHeightFieldSpecified;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Window")]
		public Window_Type[] Window {
			get {
				return this.windowField;
			}
			set {
				this.windowField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ushort ClientWidth {
			get {
				return this.clientWidthField;
			}
			set {
				this.clientWidthField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ClientWidthSpecified {
			get {
				return this.clientWidthFieldSpecified;
			}
			set {
				this.clientWidthFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ushort ClientHeight {
			get {
				return this.clientHeightField;
			}
			set {
				this.clientHeightField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ClientHeightSpecified {
			get {
				return this.clientHeightFieldSpecified;
			}
			set {
				this.clientHeightFieldSpecified = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/visio/2003/core")]
	public class Page_Type {
		
		private object[] itemsField;
		
		private ulong idField;
		
		private bool idFieldSpecified;
		
		private string nameField;
		
		private string nameUField;
		
		private ISOBoolean backgroundField;
		
		private bool backgroundFieldSpecified;
		
		private ulong backPageField;
		
		private bool backPageFieldSpecified;
		
		private float viewScaleField;
		
		private bool viewScaleFieldSpecified;
		
		private float viewCenterXField;
		
		private bool viewCenterXFieldSpecified;
		
		private float viewCenterYField;
		
		private bool viewCenterYFieldSpecified;
		
		private ulong reviewerIDField;
		
		private bool reviewerIDFieldSpecified;
		
		private ulong associatedPageField;
		
		private bool associatedPageFieldSpecified;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Connects", typeof(Connects_Type))]
		[System.Xml.Serialization.XmlElementAttribute("PageSheet", typeof(PageSheet_Type))]
		[System.Xml.Serialization.XmlElementAttribute("Shapes", typeof(Shapes_Type))]
		public object[] Items {
			get {
				return this.itemsField;
			}
			set {
				this.itemsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong ID {
			get {
				return this.idField;
			}
			set {
				this.idField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool IDSpecified {
			get {
				return this.idFieldSpecified;
			}
			set {
				this.idFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string NameU {
			get {
				return this.nameUField;
			}
			set {
				this.nameUField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ISOBoolean Background {
			get {
				return this.backgroundField;
			}
			set {
				this.backgroundField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool BackgroundSpecified {
			get {
				return this.backgroundFieldSpecified;
			}
			set {
				this.backgroundFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong BackPage {
			get {
				return this.backPageField;
			}
			set {
				this.backPageField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool BackPageSpecified {
			get {
				return this.backPageFieldSpecified;
			}
			set {
				this.backPageFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public float ViewScale {
			get {
				return this.viewScaleField;
			}
			set {
				this.viewScaleField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ViewScaleSpecified {
			get {
				return this.viewScaleFieldSpecified;
			}
			set {
				this.viewScaleFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public float ViewCenterX {
			get {
				return this.viewCenterXField;
			}
			set {
				this.viewCenterXField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ViewCenterXSpecified {
			get {
				return this.viewCenterXFieldSpecified;
			}
			set {
				this.viewCenterXFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public float ViewCenterY {
			get {
				return this.viewCenterYField;
			}
			set {
				this.viewCenterYField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ViewCenterYSpecified {
			get {
				return this.viewCenterYFieldSpecified;
			}
			set {
				this.viewCenterYFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong ReviewerID {
			get {
				return this.reviewerIDField;
			}
			set {
				this.reviewerIDField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ReviewerIDSpecified {
			get {
				return this.reviewerIDFieldSpecified;
			}
			set {
				this.reviewerIDFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong AssociatedPage {
			get {
				return this.associatedPageField;
			}
			set {
				this.associatedPageField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool AssociatedPageSpecified {
			get {
				return this.associatedPageFieldSpecified;
			}
			set {
				this.associatedPageFieldSpecified = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/visio/2003/core")]
	public class Connects_Type {
		
		private Connect_Type[] connectField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Connect")]
		public Connect_Type[] Connect {
			get {
				return this.connectField;
			}
			set {
				this.connectField = value;
			}
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/visio/2003/core")]
	public class Connect_Type {

		private ulong fromSheetField;
		
		private bool fromSheetFieldSpecified;
		
		private string fromCellField;
		
		private int fromPartField;
		
		private bool fromPartFieldSpecified;
		
		private ulong toSheetField;
		
		private bool toSheetFieldSpecified;
		
		private string toCellField;
		
		private int toPartField;
		
		private bool toPartFieldSpecified;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong FromSheet {
			get {
				return this.fromSheetField;
			}
			set {
				this.fromSheetField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool FromSheetSpecified {
			get {
				return this.fromSheetFieldSpecified;
			}
			set {
				this.fromSheetFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string FromCell {
			get {
				return this.fromCellField;
			}
			set {
				this.fromCellField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int FromPart {
			get {
				return this.fromPartField;
			}
			set {
				this.fromPartField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool FromPartSpecified {
			get {
				return this.fromPartFieldSpecified;
			}
			set {
				this.fromPartFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong ToSheet {
			get {
				return this.toSheetField;
			}
			set {
				this.toSheetField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ToSheetSpecified {
			get {
				return this.toSheetFieldSpecified;
			}
			set {
				this.toSheetFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ToCell {
			get {
				return this.toCellField;
			}
			set {
				this.toCellField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int ToPart {
			get {
				return this.toPartField;
			}
			set {
				this.toPartField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ToPartSpecified {
			get {
				return this.toPartFieldSpecified;
			}
			set {
				this.toPartFieldSpecified = value;
			}
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/visio/2003/core")]
	public class PageSheet_Type : ShapeSheet_Type {
		
		private string uniqueIDField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string UniqueID {
			get {
				return this.uniqueIDField;
			}
			set {
				this.uniqueIDField = value;
			}
		}
	}
}
