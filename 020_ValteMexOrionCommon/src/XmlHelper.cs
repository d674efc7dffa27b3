/*
 * Extension helpers for reading and building XmlNode trees, plus a routine that rewrites one
 * attribute in an XML file on disk. Reads look up the first direct child element with a given name
 * and compare or return its inner text. Builders create nodes from the owning XmlDocument and
 * append them to the given parent. The file routine logs load, selection or save failures through
 * a shared Log instead of throwing.
 */
using System;
using System.Xml;
using ValteMex.Logging;

namespace ValteMex.Orion.Common
{
    public static class XmlHelper
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Throws on a null node or an empty name or value, so an empty expected value can never be
        /// tested; only the first child with that name is compared, exactly and case-sensitively.
        /// </summary>
        public static bool HasElement(this XmlNode node, string name, string value)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (String.IsNullOrEmpty(value))
                throw new ArgumentNullException("value");

            XmlElement elementNode = node[name];
            return (elementNode != null && elementNode.InnerText == value);
        }

        /// <summary>
        /// Returns the inner text of the given element
        /// </summary>
        public static string ElementValue(this XmlNode node, string name)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            XmlElement elementNode = node[name];
            // Returns null when the child is missing, which lets callers tell an absent element
            // from one with empty text.
            return elementNode == null ? null : elementNode.InnerText;
        }

        /// <summary>
        /// The parent must belong to this document, because nodes created by one XmlDocument cannot
        /// be appended into another.
        /// </summary>
        public static XmlNode AddElement(this XmlDocument document, XmlNode parent, string name)
        {
            XmlElement newNode = document.CreateElement(name);
            parent.AppendChild(newNode);
            return newNode;
        }

        public static XmlNode AddElement(this XmlDocument document, XmlNode parent, string name, string value)
        {
            XmlElement newNode = document.CreateElement(name);
            newNode.InnerText = value;
            parent.AppendChild(newNode);
            return newNode;
        }

        public static XmlNode AddElement(this XmlDocument document, XmlNode parent, string name, int value)
        {
            // The int is turned into text with the current culture by ToString.
            return document.AddElement(parent, name, value.ToString());
        }

        public static XmlAttribute AddAttribute(this XmlDocument document, XmlNode node, String name, string value)
        {
            XmlAttribute attrNode = document.CreateAttribute(name);
            attrNode.Value = value;
            node.Attributes.Append(attrNode);
            return attrNode;
        }

        public static string XPath(this XmlNode node)
        {
            // Builds the path recursively from the root down with backslash separators; an element
            // b under a under the document yields "#document\a\b".
            if (node.ParentNode != null)
                return String.Format("{0}\\{1}", XPath(node.ParentNode), node.Name);
            else
                return node.Name;
        }

        public static bool IsEmptyText(this XmlNode node)
        {
            // True only for XmlText nodes whose value is null, empty or whitespace; XmlWhitespace
            // nodes are not XmlText, so they return false.
            return (node is XmlText && (node.Value == null || (node.Value.Trim() == String.Empty)));
        }


        public static void ChangeNodeAttributeValue(string filePath, string attributeXpathSelector, string newValue)
        {
            // A missing file is skipped without logging.
            if (!System.IO.File.Exists(filePath))
                return;

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // Clearing the resolver stops the load from fetching external DTDs or entities.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(filePath);

                // The cast throws if the selector matches a non-attribute node, and a malformed
                // selector throws too; both end up in the catch below.
                XmlAttribute xmlAttribute = (XmlAttribute)xmlDoc.SelectSingleNode(attributeXpathSelector);
                if (xmlAttribute != null)
                {
                    xmlAttribute.Value = newValue;
                    xmlDoc.Save(filePath);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a bad selector or a failed save, is logged with this
                // same load message and then swallowed.
                log.ErrorFormat("Can not load xml file. File Name : {0}", filePath);
                log.Error(ex);
                return;
            }
        }
        
    }
}
