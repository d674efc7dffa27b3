using System.Xml;

namespace ValteMex.Administration.Utils.Xml
{
    public interface IXmlDocumentTool
    {
        /// <summary>
        /// Loads the XML document from the specified file.
        /// </summary>
        /// <param name="path">The file path.</param>
        void Load(string path);

        /// <summary>
        /// Determines whether the parent element specified by the xPath exists.
        /// </summary>
        /// <param name="xPath">The x path.</param>
        /// <returns>
        /// <b>true</b> if parent node exists; otherwise, <b>false</b>.
        /// </returns>
        bool ParentExists(string xPath);

        /// <summary>
        /// Gets the inner text of element with the provided xPath.
        /// </summary>
        /// <param name="xPath">The x path.</param>
        /// <returns></returns>
        string GetElementInnerText(string xPath);

        /// <summary>
        /// Removes the element with the provided xPath.
        /// </summary>
        /// <param name="xPath">The x path.</param>
        void RemoveElement(string xPath);

        /// <summary>
        /// Adds new element to the end of child element list of parent, or updates the inner text of existing one.
        /// </summary>
        /// <param name="parentXPath">The parent x path.</param>
        /// <param name="element">The element.</param>
        void AddElementOrUpdateInnerText(string parentXPath, XmlNode element);

        /// <summary>
        /// Creates the new element.
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        /// <returns></returns>
        XmlElement CreateElement(string elementName);

        /// <summary>
        /// Saves Xml document to file.
        /// </summary>
        void Save();
    }
}
