namespace ValteMex.Administration.Utils.Xml
{
    using global::System;
    using global::System.Xml;
    using ValteMex.Administration.Contract.Utils;
    using SystemInterface.Xml;

    /// <summary>
    /// Xml document manipulation tool. Uses <see cref="IXPathTool"/> to construct and split xPaths to parent, child.
    /// </summary>
    public class XmlDocumentTool : IXmlDocumentTool
    {
        private readonly IXPathTool xPathTool;
        private readonly IXmlDocumentFactory xmlDocumentFactory;

        /// <summary>
        /// Set by Load; every other member assumes Load has been called first.
        /// </summary>
        private string documentPath;
        private IXmlDocument document;

        public XmlDocumentTool(IXPathTool xPathTool, IXmlDocumentFactory xmlDocumentFactory)
        {
            Require.NotNull(xPathTool, nameof(xPathTool));
            Require.NotNull(xmlDocumentFactory, nameof(xmlDocumentFactory));

            this.xPathTool = xPathTool;
            this.xmlDocumentFactory = xmlDocumentFactory;
        }

        /// <summary>
        /// Load the document from <paramref name="path"/>
        /// </summary>
        /// <param name="path">String with document path</param>
        public void Load(string path)
        {
            // Path is stored before loading so Save writes back to the same file.
            this.documentPath = path;
            this.document = xmlDocumentFactory.Create();
            this.document.Load(path);
        }

        /// <summary>
        /// Checks if parent of xPath exists.
        /// </summary>
        /// <param name="xPath">String xPath</param>
        /// <returns><c>true</c> if parentPath exists in document</returns>
        public bool ParentExists(string xPath)
        {
            // A single-segment path has parent "/", which matches the document node.
            return XPathExists(this.xPathTool.GetParent(xPath));
        }

        /// <summary>
        /// Gets Element inner text.
        /// This method works only for xPath which directly points to the element. Not all elements in the path have to exist.
        /// </summary>
        /// <example>
        /// SelectSingleNode("/TestElement/ElementInNamespace/SimpleElement") - direct case
        /// 
        /// xPath = "/TestElement/ElementInNamespace/SimpleElement" : document.ChildNodes[0].ChildNodes[0].ChildNodes[0] family
        /// 
        /// SelectSingleNode("/TestElement/SimpleElement") - not direct case
        /// 
        /// xPath = "/TestElement/SimpleElement" : document.ChildNodes[0].ChildNodes[1] family 
        /// </example>
        /// <param name="xPath">xPath starting from root.</param>
        /// <returns>
        /// String Inner text if exists.
        /// null if element does not exists.
        /// </returns>
        public string GetElementInnerText(string xPath)
        {
            var xmlNode = this.document.SelectSingleNode(xPath);
            return xmlNode?.InnerText;
        }

        /// <summary>
        /// Removes XmlNode with <paramref name="xPath"/>
        /// </summary>
        /// <param name="xPath">String XPath</param>
        public void RemoveElement(string xPath)
        {
            // Both nodes are looked up before removal; a missing element or parent makes this a
            // silent no-op.
            var elementToRemove = this.document.SelectSingleNode(xPath);
            var parent = this.document.SelectSingleNode(this.xPathTool.GetParent(xPath));

            if (elementToRemove != null && parent != null)
            {
                parent.RemoveChild(elementToRemove);
            }
        }

        /// <summary>
        /// Adds Element<paramref name="element"/> to <paramref name="parentXPath"/> or updates it's inner text.
        /// </summary>
        /// <param name="parentXPath">String parent xPath</param>
        /// <param name="element">XmlNode</param>
        public void AddElementOrUpdateInnerText(string parentXPath, XmlNode element)
        {
            /* Search for XPath of the element 
             * If exists, replace InnerText with the new value
             * if does not exists, select node XPath of parent and append new node with new value.
             */
            var elementNode = this.document.SelectSingleNode(this.xPathTool.Combine(parentXPath, element.Name));
            // Only the inner text is copied on update; attributes and children of the new element
            // are ignored.
            if (elementNode != null)
            {
                elementNode.InnerText = element.InnerText;
            }
            else
            {
                var parentNode = this.document.SelectSingleNode(parentXPath);

                if (parentNode == null)
                {
                    // Throws rather than creating missing ancestors; callers must make the parent
                    // exist first.
                    throw new InvalidOperationException(
                        "Parent element " + parentXPath + " does not exists - could not add child.");
                }

                // The element must belong to this document, for example one created by
                // CreateElement, or AppendChild fails.
                parentNode.AppendChild(element);
            }
        }

        public XmlElement CreateElement(string elementName)
        {
            return this.document.CreateElement(elementName);
        }

        /// <summary>
        /// Saves the required xml document.
        /// </summary>
        public void Save()
        {
            // Overwrites the file passed to Load.
            this.document.Save(documentPath);
        }

        private bool XPathExists(string xPath)
        {
            return this.document.SelectSingleNode(xPath) != null;
        }
    }
}
