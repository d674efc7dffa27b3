using System.Xml.Serialization;

namespace ValteMex.NTM.Client.Visio
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/visio/2003/core")]
    [System.Xml.Serialization.XmlRootAttribute("VisioDocument", Namespace="http://schemas.microsoft.com/visio/2003/core", IsNullable=false)]
    public class VisioDocument_Type {
        
        private object[] documentPropertiesField;
        
        private DocumentSettings_Type documentSettingsField;
        
        private ColorEntry_Type[] colorsField;
        
        private object[] printSetupField;
        
        private FontEntry_Type[] fontsField;
        
        private FaceName_Type[] faceNamesField;
        
        private StyleSheet_Type[] styleSheetsField;
        
        private DocumentSheet_Type documentSheetField;
        
        private Masters_Type mastersField;
        
        private Page_Type[] pagesField;
        
        private Windows_Type windowsField;
        
        private EventItem_Type[] eventListField;
        
        private HeaderFooter_Type headerFooterField;
        
        private VBProjectData_Type vBProjectDataField;
        
        private EmailRoutingData_Type emailRoutingDataField;
        
        private SolutionXML_Type[] solutionXMLField;
        
        private System.Xml.XmlElement[] itemsField;
        
        private ulong startField;
        
        private bool startFieldSpecified;
        
        private string keyField;
        
        private ISOBoolean metricField;
        
        private bool metricFieldSpecified;
        
        private ulong buildnumField;
        
        private bool buildnumFieldSpecified;
        
        private string versionField;
        
        private ulong docLangIDField;
        
        private bool docLangIDFieldSpecified;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("AlternateNames", typeof(AlternateNames_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("BuildNumberCreated", typeof(BuildNumberCreated_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("BuildNumberEdited", typeof(BuildNumberEdited_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Category", typeof(Category_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Company", typeof(Company_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Creator", typeof(Creator_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("CustomProps", typeof(CustomProps_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Desc", typeof(Desc_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("HyperlinkBase", typeof(HyperlinkBase_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Keywords", typeof(Keywords_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Manager", typeof(Manager_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PreviewPicture", typeof(PreviewPicture_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Subject", typeof(Subject_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Template", typeof(Template_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("TimeCreated", typeof(TimeCreated_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("TimeEdited", typeof(TimeEdited_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("TimePrinted", typeof(TimePrinted_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("TimeSaved", typeof(TimeSaved_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Title", typeof(Title_Type), IsNullable=false)]
        public object[] DocumentProperties {
            get {
                return this.documentPropertiesField;
            }
            set {
                this.documentPropertiesField = value;
            }
        }
        
        public DocumentSettings_Type DocumentSettings {
            get {
                return this.documentSettingsField;
            }
            set {
                this.documentSettingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ColorEntry", IsNullable=false)]
        public ColorEntry_Type[] Colors {
            get {
                return this.colorsField;
            }
            set {
                this.colorsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("PageBottomMargin", typeof(PageBottomMargin_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PageLeftMargin", typeof(PageLeftMargin_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PageRightMargin", typeof(PageRightMargin_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PageTopMargin", typeof(PageTopMargin_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PaperHeight", typeof(PaperHeight_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PaperSize", typeof(PaperSize_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PaperWidth", typeof(PaperWidth_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PrintCenteredH", typeof(PrintCenteredH_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PrintCenteredV", typeof(PrintCenteredV_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PrintFitOnPages", typeof(PrintFitOnPages_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PrintLandscape", typeof(PrintLandscape_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PrintPagesAcross", typeof(PrintPagesAcross_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PrintPagesDown", typeof(PrintPagesDown_Type), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("PrintScale", typeof(PrintScale_Type), IsNullable=false)]
        public object[] PrintSetup {
            get {
                return this.printSetupField;
            }
            set {
                this.printSetupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("FontEntry", IsNullable=false)]
        public FontEntry_Type[] Fonts {
            get {
                return this.fontsField;
            }
            set {
                this.fontsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("FaceName", IsNullable=false)]
        public FaceName_Type[] FaceNames {
            get {
                return this.faceNamesField;
            }
            set {
                this.faceNamesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("StyleSheet", IsNullable=false)]
        public StyleSheet_Type[] StyleSheets {
            get {
                return this.styleSheetsField;
            }
            set {
                this.styleSheetsField = value;
            }
        }
        
        public DocumentSheet_Type DocumentSheet {
            get {
                return this.documentSheetField;
            }
            set {
                this.documentSheetField = value;
            }
        }
        
        public Masters_Type Masters {
            get {
                return this.mastersField;
            }
            set {
                this.mastersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Page", IsNullable=false)]
        public Page_Type[] Pages {
            get {
                return this.pagesField;
            }
            set {
                this.pagesField = value;
            }
        }
        
        public Windows_Type Windows {
            get {
                return this.windowsField;
            }
            set {
                this.windowsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("EventItem", IsNullable=false)]
        public EventItem_Type[] EventList {
            get {
                return this.eventListField;
            }
            set {
                this.eventListField = value;
            }
        }
        
        public HeaderFooter_Type HeaderFooter {
            get {
                return this.headerFooterField;
            }
            set {
                this.headerFooterField = value;
            }
        }
        
        public VBProjectData_Type VBProjectData {
            get {
                return this.vBProjectDataField;
            }
            set {
                this.vBProjectDataField = value;
            }
        }
        
        public EmailRoutingData_Type EmailRoutingData {
            get {
                return this.emailRoutingDataField;
            }
            set {
                this.emailRoutingDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SolutionXML")]
        public SolutionXML_Type[] SolutionXML {
            get {
                return this.solutionXMLField;
            }
            set {
                this.solutionXMLField = value;
            }
        }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ulong start {
            get {
                return this.startField;
            }
            set {
                this.startField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool startSpecified {
            get {
                return this.startFieldSpecified;
            }
            set {
                this.startFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ISOBoolean metric {
            get {
                return this.metricField;
            }
            set {
                this.metricField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool metricSpecified {
            get {
                return this.metricFieldSpecified;
            }
            set {
                this.metricFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ulong buildnum {
            get {
                return this.buildnumField;
            }
            set {
                this.buildnumField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool buildnumSpecified {
            get {
                return this.buildnumFieldSpecified;
            }
            set {
                this.buildnumFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ulong DocLangID {
            get {
                return this.docLangIDField;
            }
            set {
                this.docLangIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DocLangIDSpecified {
            get {
                return this.docLangIDFieldSpecified;
            }
            set {
                this.docLangIDFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
}
