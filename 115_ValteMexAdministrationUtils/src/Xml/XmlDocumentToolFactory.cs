/*
 * Creates XmlDocumentTool instances that already hold a loaded document, sharing one XPath tool
 * and one document factory across all of them.
 */
namespace ValteMex.Administration.Utils.Xml
{
    using ValteMex.Administration.Contract.Utils;
    using SystemInterface.Xml;

    public class XmlDocumentToolFactory : IXmlDocumentToolFactory
    {
        private readonly IXPathTool xPathTool;
        private readonly IXmlDocumentFactory xmlDocumentFactory;

        public XmlDocumentToolFactory(IXPathTool xPathTool, IXmlDocumentFactory xmlDocumentFactory)
        {
            Require.NotNull(xPathTool, nameof(xPathTool));
            Require.NotNull(xmlDocumentFactory, nameof(xmlDocumentFactory));

            this.xPathTool = xPathTool;
            this.xmlDocumentFactory = xmlDocumentFactory;
        }

        /// <summary>
        /// Each call returns a new tool loaded from filePath, so callers need not call Load; a load
        /// failure propagates out of Create and no tool is returned.
        /// </summary>
        public IXmlDocumentTool Create(string filePath)
        {
            var xmlDocumentTool = new XmlDocumentTool(this.xPathTool, this.xmlDocumentFactory);
            xmlDocumentTool.Load(filePath);

            return xmlDocumentTool;
        }
    }
}
