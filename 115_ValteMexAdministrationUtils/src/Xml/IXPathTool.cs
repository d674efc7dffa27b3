/*
 * Abstracts splitting an XPath into parent and child parts and joining them back together.
 */
namespace ValteMex.Administration.Utils.Xml
{
    public interface IXPathTool
    {
        string GetParent(string xPath);
        string GetChild(string xPath);
        string Combine(string parent, string child);
    }
}
