using System.Xml.Serialization;

namespace ValteMex.NTM.Client.Visio
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/visio/2003/core")]
    public class HeaderFooterFont_Type {
        
        private long heightField;
        
        private bool heightFieldSpecified;
        
        private long widthField;
        
        private bool widthFieldSpecified;
        
        private long escapementField;
        
        private bool escapementFieldSpecified;
        
        private long orientationField;
        
        private bool orientationFieldSpecified;
        
        private long weightField;
        
        private bool weightFieldSpecified;
        
        private byte italicField;
        
        private bool italicFieldSpecified;
        
        private byte underlineField;
        
        private bool underlineFieldSpecified;
        
        private byte strikeOutField;
        
        private bool strikeOutFieldSpecified;
        
        private byte charSetField;
        
        private bool charSetFieldSpecified;
        
        private byte outPrecisionField;
        
        private bool outPrecisionFieldSpecified;
        
        private byte clipPrecisionField;
        
        private bool clipPrecisionFieldSpecified;
        
        private byte qualityField;
        
        private bool qualityFieldSpecified;
        
        private byte pitchAndFamilyField;
        
        private bool pitchAndFamilyFieldSpecified;
        
        private string faceNameField;


        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long Height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HeightSpecified {
            get {
                return this.heightFieldSpecified;
            }
            set {
                this.heightFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WidthSpecified {
            get {
                return this.widthFieldSpecified;
            }
            set {
                this.widthFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long Escapement {
            get {
                return this.escapementField;
            }
            set {
                this.escapementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EscapementSpecified {
            get {
                return this.escapementFieldSpecified;
            }
            set {
                this.escapementFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long Orientation {
            get {
                return this.orientationField;
            }
            set {
                this.orientationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrientationSpecified {
            get {
                return this.orientationFieldSpecified;
            }
            set {
                this.orientationFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long Weight {
            get {
                return this.weightField;
            }
            set {
                this.weightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WeightSpecified {
            get {
                return this.weightFieldSpecified;
            }
            set {
                this.weightFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte Italic {
            get {
                return this.italicField;
            }
            set {
                this.italicField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ItalicSpecified {
            get {
                return this.italicFieldSpecified;
            }
            set {
                this.italicFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte Underline {
            get {
                return this.underlineField;
            }
            set {
                this.underlineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnderlineSpecified {
            get {
                return this.underlineFieldSpecified;
            }
            set {
                this.underlineFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte StrikeOut {
            get {
                return this.strikeOutField;
            }
            set {
                this.strikeOutField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StrikeOutSpecified {
            get {
                return this.strikeOutFieldSpecified;
            }
            set {
                this.strikeOutFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte CharSet {
            get {
                return this.charSetField;
            }
            set {
                this.charSetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CharSetSpecified {
            get {
                return this.charSetFieldSpecified;
            }
            set {
                this.charSetFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte OutPrecision {
            get {
                return this.outPrecisionField;
            }
            set {
                this.outPrecisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OutPrecisionSpecified {
            get {
                return this.outPrecisionFieldSpecified;
            }
            set {
                this.outPrecisionFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte ClipPrecision {
            get {
                return this.clipPrecisionField;
            }
            set {
                this.clipPrecisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ClipPrecisionSpecified {
            get {
                return this.clipPrecisionFieldSpecified;
            }
            set {
                this.clipPrecisionFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte Quality {
            get {
                return this.qualityField;
            }
            set {
                this.qualityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QualitySpecified {
            get {
                return this.qualityFieldSpecified;
            }
            set {
                this.qualityFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte PitchAndFamily {
            get {
                return this.pitchAndFamilyField;
            }
            set {
                this.pitchAndFamilyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PitchAndFamilySpecified {
            get {
                return this.pitchAndFamilyFieldSpecified;
            }
            set {
                this.pitchAndFamilyFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FaceName {
            get {
                return this.faceNameField;
            }
            set {
                this.faceNameField = value;
            }
        }
    }
}
