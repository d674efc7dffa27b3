/*
 * XML-serialization shapes for a version manifest. The root element carries a Version attribute
 * and one CurrentVersion child, whose DateReleased, Version and Link attributes and inner text map
 * onto UpdateVersion. All values are read as plain strings without parsing.
 */
using System.Xml.Serialization;
namespace ValteMex.SyslogServer.Engine.Models
{
    [XmlRoot(ElementName = "CurrentVersion")]
    public class UpdateVersion
    {
        
        [XmlAttribute(AttributeName = "DateReleased")]
        public string DateReleased { get; set; }
        [XmlAttribute(AttributeName = "Version")]
        public string Version { get; set; }
        [XmlAttribute(AttributeName = "Link")]
        public string Link { get; set; }
        [XmlText]
        public string Text { get; set; }
    }



    [XmlRoot(ElementName = "PelvaRenServerVersionManifest")]
    public class PelvaRenServerVersionManifest
    {
        [XmlElement(ElementName = "CurrentVersion")]
        public UpdateVersion CurrentVersion { get; set; }
        [XmlAttribute(AttributeName = "Version")]
        public string Version { get; set; }
    }

   
}
