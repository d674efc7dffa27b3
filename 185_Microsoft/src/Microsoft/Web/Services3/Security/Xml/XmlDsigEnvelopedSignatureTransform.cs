using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.XPath;

namespace Microsoft.Web.Services3.Security.Xml {
	/// <summary>
	/// Transform an XmlDocument by removing the Signature element This is required for WS-Security, since the signature must be
	/// enveloped in the SOAP header, but we need to exclude it from hashing.
	/// </summary>
	public class XmlDsigEnvelopedSignatureTransform : Transform {
		/// <summary>
		/// Null until a node list is loaded; when set, output is a filtered node list rather than
		/// the document with the signature removed.
		/// </summary>
		private XmlNodeList _inputNodeList = null;

		private bool _includeComments = false;

		private XmlNamespaceManager _nsm;

		private XmlDocument _containingDocument;

		/// <summary>
		/// One-based index into the document's ds:Signature elements, in document order. Zero means
		/// no signature is treated as enveloping, so node-list input passes through unchanged.
		/// </summary>
		private int _signaturePosition = 0;
		internal int SignaturePosition {set{_signaturePosition = value;}}

		private Type[] _inputTypes =
			new Type[] {typeof (Stream), typeof (XmlNodeList), typeof (XmlDocument)};

		private Type[] _outputTypes =
			new Type[] {typeof (XmlNodeList), typeof (XmlDocument)};

		/// <summary>
		/// Constructs a new <see cref="XmlDsigEnvelopedSignatureTransform"/> object.
		/// </summary>
		public XmlDsigEnvelopedSignatureTransform() {
			Algorithm = SignedXml.XmlDsigEnvelopedSignatureTransformUrl;
		}

		/// <summary>
		/// <para>Initializes a new instance of the <see cref="XmlDsigEnvelopedSignatureTransform"/> class.</para>
		/// </summary>
		/// <param name="includeComments"><para><see langword="true"/> to include comments, otherwise, <see langword="false"/>.</para></param>
		public XmlDsigEnvelopedSignatureTransform(bool includeComments) {
			_includeComments = includeComments;
			Algorithm = SignedXml.XmlDsigEnvelopedSignatureTransformUrl;
		}

		// helper function to obtain all the descendant nodes of an XmlNode
		/// <summary>
		/// <para>Enumerates all the descendant nodes of an <see cref="XmlNode"/>.</para>
		/// </summary>
		/// <param name="includeComments"><para><see langword="true"/> to include comments, otherwise, <see langword="false"/>.</para></param>
		/// <param name="node"><para>The <see cref="XmlNode"/> to get the descendants from.</para></param>
		/// <returns><para>An <see cref="XmlNodeList"/> that contains all the descendant nodes of <paramref name="node"/>.</para></returns>
		public XmlNodeList AllDescendantNodes (XmlNode node, bool includeComments) {
			CanonicalXmlNodeList nodeList = new CanonicalXmlNodeList();
			CanonicalXmlNodeList elementList = new CanonicalXmlNodeList();
			CanonicalXmlNodeList attributeList = new CanonicalXmlNodeList();
			CanonicalXmlNodeList namespaceList = new CanonicalXmlNodeList();
			int index = 0;
			elementList.Add(node);
			do {
				XmlNode rootNode = elementList[index];
				XmlNodeList childNodes = rootNode.ChildNodes;
				if (childNodes != null) {
					foreach (XmlNode childNode in childNodes) {
						if (includeComments || !(childNode is XmlComment))
							elementList.Add(childNode);
					}
				}
				XmlAttributeCollection nodeAttributes = rootNode.Attributes;
				if (nodeAttributes != null) {
					foreach (XmlNode attrib in rootNode.Attributes) {
						// Both the default declaration (xmlns="...") and prefixed ones
						// (xmlns:p="...") count as namespace nodes and are listed last.
						if (attrib.LocalName == "xmlns" || attrib.Prefix == "xmlns")
							namespaceList.Add(attrib);
						else
							attributeList.Add(attrib);
					}
				}
				++index;
			} while (index < elementList.Count);

			//Now build the real list: the nodes of the document first,
			//then the attribute nodes, then the namespace nodes
			foreach (XmlNode rn in elementList) {nodeList.Add(rn);}
			foreach (XmlNode rn in attributeList) {nodeList.Add(rn);}
			foreach (XmlNode rn in namespaceList) {nodeList.Add(rn);}
			return nodeList;
		}

		/// <summary>
		/// <para>Gets an array of types that are the valid input types for the 
		///     current implementation of the <see langword="Transform"/> interface.</para>
		/// </summary>
		/// <value>
		/// <para>An array of object <see cref="Type"/>s that represent the valid input types for the 
		/// current implementation of the <see cref="Transform"/> interface.</para>
		/// </value>
		public override Type[] InputTypes {
			get { return _inputTypes; }
		}

		/// <summary>
		/// <para>Gets an array of object <see cref="Type"/>s that represent the valid output 
		///     types for the current implementation of the <see cref="Transform"/> interface.</para>
		/// </summary>
		public override Type[] OutputTypes {
			get { return _outputTypes; }
		}

		/// <summary>
		/// <para>Loads the specified inner XML element into the <see cref="XmlDsigEnvelopedSignatureTransform"/>.</para>
		/// </summary>
		/// <param name="nodeList"><para>The <see cref="XmlNodeList"/> to load into the <see cref="XmlDsigEnvelopedSignatureTransform"/>.</para></param>
		public override void LoadInnerXml (XmlNodeList nodeList) {
		}

		/// <summary>
		/// <para>Returns an inner XML representation of the current <see cref="XmlDsigEnvelopedSignatureTransform"/>.</para>
		/// </summary>
		/// <returns><para>An <see cref="XmlNodeList"/> that represents the inner XML representation of the current <see cref="XmlDsigEnvelopedSignatureTransform"/>.</para></returns>
		protected override XmlNodeList GetInnerXml() {
			return null;
		}

		/// <summary>
		/// <para>Loads the specified input object as input into the <see cref="XmlDsigEnvelopedSignatureTransform"/>.</para>
		/// </summary>
		/// <param name="obj"><para>The object to be transformed.</para></param>
		public override void LoadInput (Object obj) {
			if (obj is Stream)
				LoadStreamInput((Stream) obj);
			else if (obj is XmlNodeList)
				LoadXmlNodeListInput((XmlNodeList) obj);
			else if (obj is XmlDocument)
				LoadXmlDocumentInput((XmlDocument) obj);
		}

		/// <summary>
		/// Whitespace is preserved so that reloading the stream does not change what gets hashed. A
		/// null resolver stops external entities or DTDs from being fetched.
		/// </summary>
		private void LoadStreamInput (Stream stream) {
			XmlDocument doc = new XmlDocument();
			doc.PreserveWhitespace = true;
			doc.XmlResolver = null;
			doc.Load(stream);

			_containingDocument = doc;
			if (_containingDocument == null)
				throw new CryptographicException(SR.GetString("WSE572"));
			_nsm = new XmlNamespaceManager(_containingDocument.NameTable);
			_nsm.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
		}

		private void LoadXmlNodeListInput (XmlNodeList nodeList) {
			if (nodeList == null)
				throw new ArgumentNullException("nodeList");

			// The owner document is taken from the first non-null node that has one. A list with
			// only null or owner-less nodes raises the WSE572 error.
			foreach (XmlNode n in nodeList) {
				if (n != null) {
					_containingDocument = n.OwnerDocument;
					if (_containingDocument != null)
						break;
				}
			}
			if (_containingDocument == null)
				throw new CryptographicException(SR.GetString("WSE572"));
			_nsm = new XmlNamespaceManager(_containingDocument.NameTable);
			_nsm.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
			_inputNodeList = nodeList;
		}

		private void LoadXmlDocumentInput (XmlDocument doc) {
			if (doc == null)
				throw new ArgumentNullException("doc");

			_containingDocument = doc;
			_nsm = new XmlNamespaceManager(_containingDocument.NameTable);
			_nsm.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
		}

		/// <summary>
		/// <para>Returns the output of the current <see cref="XmlDsigEnvelopedSignatureTransform"/>.</para>
		/// </summary>
		/// <returns><para>An object that represents the output of the current <see cref="XmlDsigEnvelopedSignatureTransform"/>.</para></returns>
		public override Object GetOutput() {
			if (_inputNodeList != null) {
				if (_signaturePosition == 0)
					return _inputNodeList;
				// Each surviving node's enclosing signature is located by its position in this
				// list, which is in document order.
				XmlNodeList signatures = _containingDocument.SelectNodes("//ds:Signature", _nsm);
				if (signatures == null)
					return _inputNodeList;

				CanonicalXmlNodeList nodeList = new CanonicalXmlNodeList();
				foreach (XmlNode n in _inputNodeList) {
					if (n != null) {
						// Namespace declaration attributes are always kept, even inside the
						// removed signature, because namespace nodes are matched by prefix rather
						// than by ancestry.
						if (n is XmlAttribute && (n.LocalName == "xmlns" || n.Prefix == "xmlns")) {
							nodeList.Add(n);
							continue;
						}
						try {
							// The nearest ancestor-or-self Signature decides membership. For
							// example, with _signaturePosition 2, a node inside the second
							// signature is dropped, while nodes in the first signature or outside
							// any signature are kept.
							XmlNode nSig = n.SelectSingleNode("ancestor-or-self::ds:Signature[1]", _nsm);
							int signatureIndex = 0;
							foreach (XmlNode signature in signatures) {
								++signatureIndex;
								if (signature == nSig)
									break;
							}
							// The position of the enclosing signature is compared manually instead of selecting //ds:Signature[n]
							if (nSig == null || ((nSig != null) && (signatureIndex != _signaturePosition)))
								nodeList.Add(n);
						} catch {}
					}
				}
				return nodeList;
			} else {
				XmlNodeList nodes = _containingDocument.SelectNodes("//ds:Signature", _nsm);
				if (nodes == null)
					return _containingDocument;
				// A position that is out of range (zero, negative or past the last signature)
				// leaves the document untouched.
				if ((nodes.Count < _signaturePosition) || (_signaturePosition <= 0))
					return _containingDocument;
				// Removes the signature from the loaded document itself, not from a copy, so the
				// caller's XmlDocument input is changed.
				nodes[_signaturePosition - 1].ParentNode.RemoveChild(nodes[_signaturePosition - 1]);
				return _containingDocument;
			}
		}

		/// <summary>
		/// <para>When overridden in a derived class, returns the output of the current <see cref="XmlDsigEnvelopedSignatureTransform"/> object.</para>
		/// </summary>
		/// <param name="type"><para>The type of the expected output.</para></param>
		/// <returns><para>An object that represents the output of the current <see cref="XmlDsigEnvelopedSignatureTransform"/> object.</para></returns>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="type"/> is <see langword="null"/>.</para>
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <para><paramref name="type"/> is not a <see cref="XmlNodeList"/> or <see cref="XmlDocument"/>.</para>
		/// </exception>
		public override Object GetOutput (Type type) {
			if (type == null)
				throw new ArgumentNullException("type");
			if (type == typeof(XmlNodeList) || (type).IsSubclassOf(typeof(XmlNodeList))) {
				// Document input is expanded, comments included, into a node list so it can be
				// filtered. After this, a request for XmlDocument output on the same instance
				// throws.
				if (_inputNodeList == null)
					_inputNodeList = AllDescendantNodes(_containingDocument, true);
				return (XmlNodeList)GetOutput();
			}
			if (type == typeof(XmlDocument) || (type).IsSubclassOf(typeof(XmlDocument))) {
				if (_inputNodeList != null)
					throw new ArgumentException(SR.GetString("WSE2465"));
				return (XmlDocument)GetOutput();
			}
			throw new ArgumentException(SR.GetString("WSE2466"), "type");
		}
	}
}
