/*
 * Applies an update script to an XML document in place. The script's UpdatePhases/Phase elements
 * are processed in order, and each child of a phase is an Add, Remove or ComplexAction step run
 * against the target. Add and Remove locate nodes through an xpath attribute. ComplexAction hands
 * the whole document to a named action made by XmlUpdateComplexActionFactory. Errors throw and
 * leave any earlier steps already applied.
 */
using System;
using System.Linq;
using System.Xml;

namespace ValteMex.NTM.Common.UpdateScheme
{
	internal class DefaultXmlMerger : IXmlMerger
	{
		public XmlDocument Merge(XmlDocument sourceDoc, XmlDocument targetDoc)
		{
			if (sourceDoc == null)
				throw new ArgumentNullException("sourceDoc");
			if (targetDoc == null)
				throw new ArgumentNullException("targetDoc");
			XmlNodeList phases = sourceDoc.SelectNodes("UpdatePhases/Phase");
			if (phases == null) throw new InvalidOperationException("Can't get phases");
			foreach (XmlNode phase in phases)
			{
				ProcessPhase(phase, targetDoc);
			}
			return targetDoc;
		}

		private void ProcessPhase(XmlNode phase, XmlDocument targetDoc)
		{
			foreach (XmlNode action in phase)
			{
				// Comments are allowed in a script. Any other unexpected node, including text,
				// aborts the merge through the throw below.
				if (action.NodeType == XmlNodeType.Comment)
					continue;
				
				if (action.Name.Equals("Add", StringComparison.InvariantCultureIgnoreCase))
				{
					Add(targetDoc, action);
				}
				else if (action.Name.Equals("Remove", StringComparison.InvariantCultureIgnoreCase))
				{
					Remove(targetDoc, action);
				}
				else if (action.Name.Equals("ComplexAction", StringComparison.InvariantCultureIgnoreCase))
				{
					PerformComplexAction(targetDoc, action);
				}
				else
					throw new InvalidOperationException("Unknown action");
			}
		}

		internal void PerformComplexAction(XmlDocument targetDoc, XmlNode action)
		{
			if (action.Attributes == null || action.Attributes["name"] == null || String.IsNullOrEmpty(action.Attributes["name"].Value))
			{
				throw new ArgumentException("wrong format of action node");
			}
			// The name attribute picks the action whose Name property matches it, such as
			// RolesUpgrade.
			var complexAction = XmlUpdateComplexActionFactory.GetInstance().CreateAction(action.Attributes["name"].Value);
			complexAction.Update(targetDoc);
		}

		internal void Remove(XmlDocument targetDoc, XmlNode toRemove)
		{
			if (toRemove == null)
				throw new ArgumentNullException("toRemove");

			if (toRemove.Attributes == null || toRemove.Attributes["xpath"] == null)
				throw new ArgumentException("node has worng format");

			var removing = targetDoc.SelectNodes(toRemove.Attributes["xpath"].Value);
			if (removing == null)
				throw new InvalidOperationException("no matches by xPath");
			// The matches are copied to a list first, so removing nodes does not disturb the list
			// being walked. An xpath with no matches removes nothing.
			foreach (XmlNode node  in removing.Cast<XmlNode>().ToList())
			{
				if (node.ParentNode != null)
					node.ParentNode.RemoveChild(node);
				else
					targetDoc.RemoveChild(node);
			}
		}

		internal void Add(XmlDocument targetDoc, XmlNode toAdd)
		{
			if(toAdd == null)
				throw new ArgumentNullException("toAdd");

			if (toAdd.Attributes == null || toAdd.Attributes["xpath"] == null)
				throw new ArgumentException("Node has invalid format");

			// Without childName, the step only sets the listed attributes on the first element the
			// xpath matches.
			if (toAdd.Attributes["childName"] == null)
			{
				AppendAttributes(targetDoc.SelectSingleNode(toAdd.Attributes["xpath"].Value) as XmlElement, toAdd, targetDoc);
				return;
			}

			var adding = FormValidNode(toAdd, targetDoc);
			int childIndex = -1;
			if (toAdd.Attributes["index"] != null)
			{
				// TryParse yields 0 when the text is not a number, so such an index inserts the
				// new child first.
				Int32.TryParse(toAdd.Attributes["index"].Value, out childIndex);
			}

			var parentNode = targetDoc.SelectSingleNode(toAdd.Attributes["xpath"].Value);
			if (parentNode == null)
				throw new InvalidOperationException("no matches by xpath");
			// Example: with three existing children, index 1 inserts before the second child,
			// while index 3 or higher appends.
			if (childIndex == -1 || parentNode.ChildNodes.Count < childIndex+1)
			{
				parentNode.AppendChild(adding);
			}
			else
			{
				parentNode.InsertBefore(adding, parentNode.ChildNodes[childIndex]);
			}
		}

		private XmlNode FormValidNode(XmlNode xmlNode, XmlDocument doc)
		{
			var result = doc.CreateNode(XmlNodeType.Element, xmlNode.Attributes["childName"].Value, string.Empty);
			if (xmlNode.Attributes["childVal"] != null)
			{
				result.InnerText = xmlNode.Attributes["childVal"].Value;
			}
			if (xmlNode.SelectNodes("Attribute") == null || xmlNode.SelectNodes("Attribute").Count == 0)
				return result;
			AppendAttributes((XmlElement)result, xmlNode, doc);
			
			return result;
		}

		private void AppendAttributes(XmlElement target, XmlNode source, XmlDocument doc)
		{
			foreach (XmlNode attribute in source.SelectNodes("Attribute"))
			{
				// An entry needs a non-empty name and a value attribute, and an empty value is
				// allowed. Other entries are skipped. SetAttribute overwrites any existing
				// attribute with the same name.
				if (attribute.Attributes == null || attribute.Attributes["name"] == null ||
				    attribute.Attributes["value"] == null ||
				    String.IsNullOrEmpty(attribute.Attributes["name"].Value) ||
				    attribute.Attributes["value"].Value == null)
					continue;
				target.SetAttribute(attribute.Attributes["name"].Value, attribute.Attributes["value"].Value);
			}
		}
	}
}
