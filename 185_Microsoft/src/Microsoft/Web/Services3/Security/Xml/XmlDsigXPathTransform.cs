using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.XPath;

namespace Microsoft.Web.Services3.Security.Xml {
	/// <summary>
	/// Selects the nodes of a document for which an XPath expression evaluates to true.
	/// </summary>
	public class XmlDsigXPathTransform : Transform {
		private static readonly Type[] inputTypes = { typeof(System.IO.Stream), typeof(System.Xml.XmlDocument) };

		private static readonly Type[] outputTypes = { typeof(System.Xml.XmlNodeList) };
		
		private CanonicalXmlNodeList _output;
		
		private string _xpath;
		
		private XmlNamespaceManager _nsm;
		
		private XmlDocument _inputDocument;
		
		private XPathExpression _xpathExpr;
		
		/// <summary>
		/// <para>Initializes a new instance of the <see cref="XmlDsigXPathTransform"/> class.</para>
		/// </summary>
		public XmlDsigXPathTransform () {
			Algorithm = SignedXml.XmlDsigXPathTransformUrl;
		}
		
		/// <summary>
		/// <para>Initializes a new instance of the <see cref="XmlDsigXPathTransform"/> class.</para>
		/// </summary>
		/// <param name="xpath"><para>The XPath expression to evaluate.</para></param>
		/// <param name="namespaces"><para>
		/// An <see cref="XmlNamespaceManager"/> to use to resolved namespaces in the 
		///  <see cref="XmlDsigXPathTransform"/>
		/// </para></param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="xpath"/> is <see langword="null"/>.</para>
		/// </exception>
		public XmlDsigXPathTransform (string xpath, XmlNamespaceManager namespaces) {
			if (xpath == null)
				throw new ArgumentNullException("xpath");
			_xpath = xpath;
			_nsm = namespaces;
			Algorithm = SignedXml.XmlDsigXPathTransformUrl;
		}

		/// <summary>
		/// <para>Returns an inner XML representation of the current <see cref="XmlDsigXPathTransform"/>.</para>
		/// </summary>
		/// <returns><para>An <see cref="XmlNodeList"/> that represents the inner XML representation of the current <see cref="XmlDsigXPathTransform"/>.</para></returns>
		protected override XmlNodeList GetInnerXml () {
			XmlDocument doc = new XmlDocument();
			XmlElement xpathElement = doc.CreateElement("XPath", SignedXml.XmlDsigNamespaceUrl);
			// Add any additional namespaces that may be declared in the XmlDocument
			if (_nsm != null) {
				// The reserved prefixes xml and xmlns, and the empty default prefix, are skipped.
				// Only user prefixes become xmlns: attributes that the XPath text can resolve.
				foreach (string prefix in _nsm) {
					if (prefix != null && prefix.Equals("xml"))
						continue;
					if (prefix != null && prefix.Equals("xmlns"))
						continue;
					if (prefix != null && prefix.Length > 0)
						xpathElement.SetAttribute("xmlns:" + prefix, _nsm.LookupNamespace(prefix));
				}
			}
			// The XPath is set as InnerXml, so it is parsed as markup. Characters such as < must
			// already be escaped in _xpath.
			xpathElement.InnerXml = _xpath;
			doc.AppendChild(xpathElement);
			return doc.ChildNodes;
		}
		
		/// <summary>
		/// <para>Returns the output of the current <see cref="XmlDsigXPathTransform"/>.</para>
		/// </summary>
		/// <returns><para>An object that represents the output of the current <see cref="XmlDsigXPathTransform"/>.</para></returns>
		public override object GetOutput () {
			// The result is cached until the next LoadInput call. Calling this before any input is
			// loaded fails on the null document.
			if (_output == null) { 
				XPathNavigator navigator = _inputDocument.CreateNavigator();
				// Every element, text node, attribute and namespace node is tested, which matches
				// the node-set an XPath transform filters.
				XPathNodeIterator iterator = navigator.Select("//. | //@* | //namespace::*");
				_output = new CanonicalXmlNodeList();
				_xpathExpr = navigator.Compile(_xpath);
				_xpathExpr.SetContext(_nsm);
				while (iterator.MoveNext()) {
					XmlNode currentNode = ((System.Xml.IHasXmlNode)iterator.Current).GetNode();
					// Traverse through the nodes:
					object retObj = iterator.Current.Evaluate(_xpathExpr);
					// Only a true Boolean result keeps a node. A number, string or node-set result
					// counts as not selected.
					if (retObj is Boolean) {
						if ((bool) retObj) {
							_output.Add(currentNode);
						} else {
							continue;
						}
					}
				}
			}
			return _output; 
		}

		/// <summary>
		/// <para>When overridden in a derived class, returns the output of the current <see cref="XmlDsigXPathTransform"/> object.</para>
		/// </summary>
		/// <param name="type"><para>The type of the expected output.</para></param>
		/// <returns><para>An object that represents the output of the current <see cref="XmlDsigXPathTransform"/>.</para></returns>
		public override object GetOutput (Type type) { 
			return GetOutput();
		} 

		/// <summary>
		/// <para>Gets an array of types that are the valid input types for the current implementation of the <see cref="Transform"/> interface.</para>
		/// </summary>
		public override Type[] InputTypes {
			// Copies are returned so that callers cannot change the shared static arrays.
			get { return (Type[])inputTypes.Clone(); }
		}
		
		/// <summary>
		/// <para>Gets or sets an <see cref="XmlNamespaceManager"/> to use to resolved namespaces in the  
		///  <see cref="XmlDsigXPathTransform"/>.</para>
		/// </summary>
		/// <value>
		/// <para>An <see cref="XmlNamespaceManager"/> to use to resolved namespaces in the  
		///  <see cref="XmlDsigXPathTransform"/>.</para>
		/// </value>
		protected XmlNamespaceManager Namespaces {
			get {return _nsm;}
			set {_nsm = value;}
		}
		/// <summary>
		/// <para>Gets an array of object <see cref="Type"/>s that represent the valid output 
		///     types for the current implementation of the <see cref="Transform"/> interface.</para>
		/// </summary>
		public override Type[] OutputTypes {
			get { return (Type[])outputTypes.Clone(); }
		}
		
		/// <summary>
		/// <para>Loads the specified inner XML element into the <see cref="XmlDsigXPathTransform"/>.</para>
		/// </summary>
		/// <param name="nodeList"><para>The <see cref="XmlNodeList"/> to load into the <see cref="XmlDsigXPathTransform"/>.</para></param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="nodeList"/> is <see langword="null"/>.</para>
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// <para>XPath is <see langword="null"/>.</para>
		/// </exception>
		public override void LoadInnerXml (XmlNodeList nodeList) {
			if (nodeList == null)
				throw new ArgumentNullException("nodeList");
			foreach (XmlNode node in nodeList) {
				string prefix = null;
				string nsURI = null;
				XmlElement element = node as XmlElement;
				if ((element != null) && (element.LocalName == "XPath")) { 
					// Only the first XPath element is read. Its namespace declarations replace any
					// manager passed to the constructor.
					_xpath = element.InnerXml.Trim();
					// Add any additional namespaces that may have been declared in the XmlDocument
					XmlNodeReader reader = new XmlNodeReader(element);
					XmlNameTable nt = reader.NameTable;
					_nsm = new XmlNamespaceManager(nt);
					foreach (XmlAttribute attrib in element.Attributes) {
						if (attrib.Prefix == "xmlns") {
							prefix = attrib.LocalName;
							nsURI = attrib.Value;
							if (prefix == null) {
								prefix = element.Prefix;
								nsURI = element.NamespaceURI;
							}
							_nsm.AddNamespace(prefix, nsURI);
						}
					}
					break;
				}
			}
			// If no XPath element was found and no expression was set earlier, the transform
			// cannot run.
			if (_xpath == null)
				throw new InvalidOperationException();
		}
		
		/// <summary>
		/// <para>Loads the specified input object as input into the <see cref="XmlDsigXPathTransform"/>.</para>
		/// </summary>
		/// <param name="obj"><para>The object to be transformed.</para></param>
		public override void LoadInput (Object obj) {
			// Anything that is not an XmlDocument is loaded as a Stream, with no resolver so that
			// external entities are not fetched. The cached output is reset.
			XmlDocument doc = obj as XmlDocument;
			if (doc == null) {
				doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(obj as System.IO.Stream);
			}
			_inputDocument = doc;
			_output = null;
		}	
		
		/// <summary>
		/// <para>Gets the XPath expression to evaluate.</para>
		/// </summary>
		/// <value>
		/// <para>The XPath expression to evaluate.</para>
		/// </value>
		/// <exception cref="ArgumentNullException">
		/// <para>An attempt was made to set XPath to <see langword="null"/></para>
		/// </exception>
		protected string XPath {
			get {return _xpath;}
			set {
				if (value == null)
					throw new ArgumentNullException("XPath");
				_xpath = value;
			}
		}
	}
}
