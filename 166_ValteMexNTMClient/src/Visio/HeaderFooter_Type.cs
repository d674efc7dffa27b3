using System.Xml.Serialization;

namespace ValteMex.NTM.Client.Visio
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/visio/2003/core")]
    public class HeaderFooter_Type {
        
        private object[] itemsField;
        
        private string headerFooterColorField;


        [System.Xml.Serialization.XmlElementAttribute("FooterCenter", typeof(FooterCenter_Type))]
        [System.Xml.Serialization.XmlElementAttribute("FooterLeft", typeof(FooterLeft_Type))]
        [System.Xml.Serialization.XmlElementAttribute("FooterMargin", typeof(FooterMargin_Type))]
        [System.Xml.Serialization.XmlElementAttribute("FooterRight", typeof(FooterRight_Type))]
        [System.Xml.Serialization.XmlElementAttribute("HeaderCenter", typeof(HeaderCenter_Type))]
        [System.Xml.Serialization.XmlElementAttribute("HeaderFooterFont", typeof(HeaderFooterFont_Type))]
        [System.Xml.Serialization.XmlElementAttribute("HeaderLeft", typeof(HeaderLeft_Type))]
        [System.Xml.Serialization.XmlElementAttribute("HeaderMargin", typeof(HeaderMargin_Type))]
        [System.Xml.Serialization.XmlElementAttribute("HeaderRight", typeof(HeaderRight_Type))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string HeaderFooterColor {
            get {
                return this.headerFooterColorField;
            }
            set {
                this.headerFooterColorField = value;
            }
        }
    }
}
