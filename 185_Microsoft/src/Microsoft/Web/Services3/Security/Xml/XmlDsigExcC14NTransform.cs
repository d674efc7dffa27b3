using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Text; 

namespace Microsoft.Web.Services3.Security.Xml {
	/// <summary>
	/// Exclusive canonicalization transform. A driver configured from the settings at load time
	/// does the actual work.
	/// </summary>
	public class XmlDsigExcC14NTransform : Transform 
	{
		private static readonly Type[] inputTypes = { typeof(System.IO.Stream), typeof(System.Xml.XmlDocument), typeof(System.Xml.XmlNodeList), typeof(System.Xml.XmlElement), typeof(System.Xml.XmlReader)  };
		private static readonly Type[] outputTypes = { typeof(System.IO.Stream) }; 
		private bool includeComments;
		private string inclusiveNamespacesPrefixList; //whitespace seperated 
		private CanonicalizationDriver driver;

		/// <summary>
		/// <para>Constructs a new <see cref="XmlDsigExcC14NTransform"/> object.</para>
		/// </summary>
		public XmlDsigExcC14NTransform () : this (false, null) {}

		/// <summary>
		/// <para>Constructs a new <see cref="XmlDsigExcC14NTransform"/> object.</para>
		/// </summary>
		/// <param name="includeComments">
		///  <para> <see langword="true"/> to include comments, otherwise, <see langword="false"/>.</para>
		/// </param>
		public XmlDsigExcC14NTransform (bool includeComments) : this (includeComments, null) {}

		/// <summary>
		/// <para>Constructs a new <see cref="XmlDsigExcC14NTransform"/> object.</para>
		/// </summary>
		/// <param name="inclusiveNamespacesPrefixList">
		///  <para> A whitespace separated list of namespace prefixes that are not visibly utilized in the
		///  <see cref="XmlElement"/> value, but whose namespace declarations should be considered as if they are utilized.</para>
		/// </param>
		public XmlDsigExcC14NTransform (string inclusiveNamespacesPrefixList) : this(false, inclusiveNamespacesPrefixList) {}

		/// <summary>
		/// <para>Constructs a new <see cref="XmlDsigExcC14NTransform"/> object.</para>
		/// </summary>
		/// <param name="includeComments"> <para> <see langword="true"/> to include comments, otherwise, <see langword="false"/>.</para></param>
		/// <param name="inclusiveNamespacesPrefixList"><para> A whitespace separated list of namespace prefixes that are not visibly utilized in the
		///  <see cref="XmlElement"/> value, but whose namespace declarations should be considered as if they are utilized.</para></param>
		public XmlDsigExcC14NTransform (bool includeComments, string inclusiveNamespacesPrefixList) {
			this.includeComments = includeComments;
			this.inclusiveNamespacesPrefixList = inclusiveNamespacesPrefixList;
			// The with-comments variant has no field on SignedXml, so its algorithm URI is written
			// literally.
			Algorithm = includeComments ? "http://www.w3.org/2001/10/xml-exc-c14n#WithComments" : SignedXml.XmlDsigExcC14NTransformUrl;
		}


		/// <summary>
		/// <para>Gets or sets a whitespace separated list of namespace prefixes that are not visibly utilized in the
		///  <see cref="XmlElement"/> value, but whose namespace declarations should be considered as if they are utilized.</para>
		/// </summary>
		public string InclusiveNamespacesPrefixList {get {return inclusiveNamespacesPrefixList;} set {inclusiveNamespacesPrefixList= value;}} 

		/// <summary>
		/// <para>Gets an array of types that are the valid input types for the 
		///     current implementation of the <see cref="Transform"/> interface.</para>
		/// </summary>
		/// <value>
		/// <para>An array of object <see cref="Type"/>s that represent the valid input types for the 
		/// current implementation of the <see cref="Transform"/> interface.</para>
		/// </value>
		public override Type[] InputTypes 
		{
			get { return inputTypes; }
		} 
		/// <summary>
		/// <para>Gets an array of object <see cref="Type"/>s that represent the valid output 
		///     types for the current implementation of the <see cref="Transform"/> interface.</para>
		/// </summary>
		public override Type[] OutputTypes 
		{
			get { return outputTypes; } 
		}

		/// <summary>
		/// <para>Loads the specified inner XML element into the <see cref="XmlDsigExcC14NTransform"/>.</para>
		/// </summary>
		/// <param name="nodeList"><para>The <see cref="XmlNodeList"/> to load into the <see cref="XmlDsigExcC14NTransform"/>.</para></param>
		public override void LoadInnerXml (XmlNodeList nodeList) {
			//Override this to extract out the prefix list
			if (nodeList != null) {
				// Only the first InclusiveNamespaces element in the exc-c14n namespace that has a
				// PrefixList is used. Without one, the current prefix list stays as it is.
				foreach (XmlNode n in nodeList) {
					if (n is XmlElement) {
						XmlElement elem = n as XmlElement;
						if (elem.LocalName.Equals("InclusiveNamespaces") &&
							elem.NamespaceURI.Equals("http://www.w3.org/2001/10/xml-exc-c14n#") &&
							elem.HasAttribute("PrefixList")) {
							InclusiveNamespacesPrefixList = elem.GetAttribute("PrefixList");
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// A new driver is made for each input, so changes to the comments flag or prefix list take
		/// effect only on the next LoadInput call.
		/// </summary>
		private CanonicalizationDriver GetConfiguredDriver () {
			CanonicalizationDriver d = new CanonicalizationDriver();
			d.IncludeComments = includeComments;
			d.InclusiveNamespacesPrefixList = inclusiveNamespacesPrefixList;
			return d;
		}

		/// <summary>
		/// <para>Loads the specified input object as input into the <see cref="XmlDsigExcC14NTransform"/>.</para>
		/// </summary>
		/// <param name="obj"><para>The object to be transformed.</para></param>
		public override void LoadInput (object obj) {

			// XmlElement is tested after XmlReader, but since the two types are unrelated the
			// order of these checks does not change which branch runs.
			if (obj is Stream) {
				driver = GetConfiguredDriver();
				driver.SetInput(obj as Stream);
				return;
			}
			if (obj is XmlDocument) {
				driver = GetConfiguredDriver();
				driver.SetInput(obj as XmlDocument);
				return;
			}
			if (obj is XmlNodeList) {
				driver = GetConfiguredDriver();
				driver.SetInput(obj as XmlNodeList);
				return;
			}
			if (obj is System.Xml.XmlReader) {
				driver = GetConfiguredDriver();
				driver.SetInput(obj as System.Xml.XmlReader);
				return;
			}
			else if (obj is XmlElement) {
				driver = GetConfiguredDriver();
				driver.SetInput(obj as XmlElement);
				return;
			}

			throw new ArgumentException(SR.GetString("WSE2468"));
		}	
		
		/// <summary>
		/// <para>Returns an inner XML representation of the current <see cref="XmlDsigExcC14NTransform"/>.</para>
		/// </summary>
		/// <returns><para>An <see cref="XmlNodeList"/> that represents the inner XML representation of the current <see cref="XmlDsigExcC14NTransform"/>.</para></returns>
		protected override XmlNodeList GetInnerXml() 
		{ 
			// An InclusiveNamespaces child is emitted only for a non-empty prefix list. Null or
			// empty returns null, so the transform element has no inner XML.
			if (inclusiveNamespacesPrefixList != null && InclusiveNamespacesPrefixList.Length > 0) {
				XmlDocument document = new XmlDocument();
				CanonicalXmlNodeList nodeList = new CanonicalXmlNodeList();
				XmlElement el1 = document.CreateElement("ec", "InclusiveNamespaces", "http://www.w3.org/2001/10/xml-exc-c14n#");
				el1.SetAttribute("PrefixList", inclusiveNamespacesPrefixList); 
				nodeList.Add(el1);
				return nodeList;
			}
			return null; 
		}

		/// <summary>
		/// <para>Returns the output of the current <see cref="XmlDsigExcC14NTransform"/>.</para>
		/// </summary>
		/// <returns><para>An object that represents the output of the current <see cref="XmlDsigExcC14NTransform"/>.</para></returns>
		public override object GetOutput() 
		{ 
			if (driver == null)
				throw new InvalidOperationException("Need to provide an input first");
			// Each call produces the output from the driver as it stands. Before any LoadInput
			// call there is no driver, so this throws.
			return driver.GetMemoryStream();
		}

		/// <summary>
		/// <para>When overridden in a derived class, returns the output of the current <see cref="XmlDsigExcC14NTransform"/> object.</para>
		/// </summary>
		/// <param name="type"><para>The type of the expected output.</para></param>
		/// <returns><para>An object that represents the output of the current <see cref="XmlDsigExcC14NTransform"/> object.</para></returns>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="type"/> is <see langword="null"/>.</para>
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <para><paramref name="type"/> is not a <see cref="Stream"/>.</para>
		/// </exception>
		public override object GetOutput(Type type) 
		{ 
			if (type == null) {
				throw new ArgumentNullException("type");
			}
			if (!type.IsSubclassOf(typeof(System.IO.Stream)) && (type != typeof(System.IO.Stream)))
				throw new ArgumentException(SR.GetString("WSE2467"));
			return GetOutput();
		} 

		/// <summary>
		///    <para>Computes the hash value of the current <see cref="XmlDsigExcC14NTransform"/>.</para>
		/// </summary>
		/// <param name="hash">
		///    <para> The <see cref="HashAlgorithm"/> object used to compute the hash value.</para></param>
		///<exception cref="InvalidOperationException">
		/// <para>No input has been loaded.</para>
		/// </exception> 
		public void GetHashedOutput (HashAlgorithm hash) {
			// The encoder is built before the driver check, so a hash algorithm is required even
			// when this call is going to throw.
			CanonicalHashEncoder encoder = new CanonicalHashEncoder(hash, true);
			if (driver == null)
				throw new InvalidOperationException("");
			// Streams the canonical bytes straight into the hash rather than going through a
			// MemoryStream.
			driver.WriteTo(encoder);
		}
	}

	/// <summary>
	/// <para>Represents a <see cref="XmlDsigExcC14NTransform"/> that includes all comments in the canonicalization.</para>
	/// </summary>
	public class XmlDsigExcC14NWithCommentsTransform : XmlDsigExcC14NTransform {
		/// <summary>
		/// <para>Constructs a new <see cref="XmlDsigExcC14NWithCommentsTransform"/> object.</para>
		/// </summary>
		public XmlDsigExcC14NWithCommentsTransform() : 
			base(true) {}
		/// <summary>
		/// <para>Constructs a new <see cref="XmlDsigExcC14NWithCommentsTransform"/> object.</para>
		/// </summary>
		/// <param name="inclusiveNamespacesPrefixList"><para> A whitespace separated list of namespace prefixes that are not visibly utilized in the
		///  <see cref="XmlElement"/> value, but whose namespace declarations should be considered as if they are utilized.</para></param>
		public XmlDsigExcC14NWithCommentsTransform(string inclusiveNamespacesPrefixList) : 
			base(true, inclusiveNamespacesPrefixList) {}
	}
}
