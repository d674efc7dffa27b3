/*
 * Abstracts creating an XML document tool bound to a file path.
 */
namespace ValteMex.Administration.Utils.Xml
{
    public interface IXmlDocumentToolFactory
    {
        IXmlDocumentTool Create(string filePath);
    }
}
