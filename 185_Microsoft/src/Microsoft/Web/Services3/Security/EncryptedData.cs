namespace Microsoft.Web.Services3.Security
{
    using System;
    using System.Xml;
    using System.Text;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Cryptography.Xml;
    using System.Collections;
    using System.Collections.Generic;
    using Microsoft.Web.Services3.Configuration;
    using Microsoft.Web.Services3.Security.Tokens;
    using Microsoft.Web.Services3.Security.Cryptography;
    using Microsoft.Web.Services3.Xml;

    /// <summary>
    /// Defines an encrypted XML element that contains encryption information.
    /// <b>EncryptedData</b> implements <see cref="IXmlElement"/>, which allows
    /// easy serialization to and from XML.
    /// </summary>
    /// <remarks>
    /// <b>EncryptedData</b> can be used when more control over the encryption process
    /// is require. It allows the caller to configure various aspects of the encrypted
    /// message such as which Header blocks or the Body element shall be part of 
    /// encryption.
    /// <para/>
    /// <b>EncryptedData</b> will however not update the message in any way, it merely caters
    /// for generating the output required by configuration. It is left to the caller to
    /// use it as appropriate in their message. If the caller wants to follow standard web
    /// services practices then the EncryptedData.GetXml method should be used to obtain an
    /// <b>Xml Element</b> that should be presented to the soap processor in the Security header.
    /// <para/>
    /// <b>Example Usage:</b><br/>
    /// The following example describes the encryption of a message body using the encryption key 
    /// negotiated through an X509 token.
    /// <code>
    ///    X509SecurityToken token = // Load an X509 token
    ///    soapEnvelope = new SoapEnvelope();
    ///    EncryptedData data = new EncryptedData(token);
    ///    data.Encrypt(soapEnvelope);
    ///    soapEnvelope.Security.Elements.Add(data);
    /// </code>
    /// </remarks>
    /// <seealso cref="IXmlElement"/>
    /// <seealso cref="EncryptedKey"/>
    /// <seealso cref="CipherData"/>
    /// <seealso cref="KeyInfo"/>
    /// <seealso cref="Reference"/>
    /// <seealso cref="ReferenceList"/>
    public sealed class EncryptedData : ISecurityElement, IXmlElement
    {
        private const string XmlEncryptionNamespace = "http://www.w3.org/2001/04/xmlenc#";
        private const string ContentType = "http://www.w3.org/2001/04/xmlenc#Content";
        private const string ElementType = "http://www.w3.org/2001/04/xmlenc#Element";

        private SecurityToken _token;
        private EncryptionMethod _encryptionMethod;
        private CipherData _cipherData;
        private byte[] _ciphertext;     // needed because no encryption reference might be provided at first
        private EncryptedKey _encryptedKey;
        private SymmetricKeyAlgorithm _encryptionKey;
        private string _id;
        private KeyInfo _keyInfo;
        private ReferenceList _referenceList;
        private string _type;
        private Security _container;
        private EncryptionReferenceCollection _encryptionReferences;
        private ArrayList _encryptedDataItems = new ArrayList();
        private bool _includeBodyElement;
        private XmlElementCollection _targetElementList;
        private Dictionary<XmlElement, string> targetElementToEncryptedDataIdMap = null;
        private bool _referenceListInsideEKT = true;
        internal string Id
        {
            get { return _id; }
        }

        internal Dictionary<XmlElement, string> TargetElementToEncryptedDataIdMap
        {
            get
            {
                if (null == this.targetElementToEncryptedDataIdMap)
                {
                    this.targetElementToEncryptedDataIdMap = new Dictionary<XmlElement, string>();
                }
                return this.targetElementToEncryptedDataIdMap;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedData"/> class using
        /// the specified security token to generate the encryption information.
        /// </summary>
        /// <param name="token">The <see cref="SecurityToken"/> to use during decryption.</param>
        public EncryptedData(SecurityToken token)
            : this(token, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedData"/> class using
        /// the specified security token to generate the encryption information.
        /// </summary>
        /// <param name="token">The <see cref="SecurityToken"/> to use during decryption.</param>
        /// <param name="reference">The reference name of the Xml element to encrypt</param>
        public EncryptedData(SecurityToken token, string reference)
        {
            Initialize(token, reference, _referenceListInsideEKT);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedData"/> class using
        /// the specified security token to generate the encryption information.
        /// </summary>
        /// <param name="token">The <see cref="SecurityToken"/> to use during decryption.</param>
        /// <param name="referenceListInsideToken">Flag inidicating whether the reference list
        /// should be placed within EncryptedKeyToken</param>
        public EncryptedData(EncryptedKeyToken token, bool referenceListInsideToken)
            : this(token, null, referenceListInsideToken)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedData"/> class using
        /// the specified SecurityToken to generate the encryption information.
        /// </summary>
        /// <param name="token">The SecurityToken to use during encryption or decryption.</param>
        /// <param name="reference">The refrence name of the Xml element to encrypt</param>
        /// <param name="referenceListInsideToken">Flag inidicating whether the reference list
        /// should be placed within EncryptedKeyToken</param>
        public EncryptedData(EncryptedKeyToken token, string reference, bool referenceListInsideToken)
        {
            Initialize(token, reference, referenceListInsideToken);
        }

        /// <summary>
        /// Shared setup for all encrypting constructors. The token must be current, support data
        /// encryption and expose a key, and any reference must start with '#'. A null reference
        /// means the SOAP body is the target.
        /// </summary>
        private void Initialize(SecurityToken token, string reference, bool referenceListInside)
        {
            if (token == null)
                throw new ArgumentNullException("token");

            if (!token.IsCurrent)
                throw new ArgumentException(SR.GetString("WSE511", token.Id));

            if (!token.SupportsDataEncryption)
            {
                throw new ArgumentException(SR.GetString("WSE527"));
            }

            if (reference == null)
            {
                _includeBodyElement = true;
            }

            // Determine if the token or the key is required.
            KeyAlgorithm key = null;

            // An X509 token encrypts with the recipient's public key, not with token.Key.
            if (token is X509SecurityToken)
                key = (token as X509SecurityToken).PublicKey;
            else
                key = token.Key;

            if (key == null)
                throw new ArgumentException(SR.GetString("WSE505"));

            if (reference != null && !reference.StartsWith("#", StringComparison.Ordinal))
                throw new ArgumentException(SR.GetString("Cryptography_Xml_InvalidReference"));

            _token = token;
            _referenceListInsideEKT = referenceListInside;

            // If the key is an asymmetric key, generate the session key and encrypt it. 
            if (key is AsymmetricKeyAlgorithm)
            {
                // An asymmetric key cannot encrypt the data itself, so a fresh symmetric session
                // key is made. Its bytes are wrapped in an EncryptedKey for the recipient.
                _encryptionKey = (key as AsymmetricKeyAlgorithm).GenerateSessionKey();
                _encryptedKey = new EncryptedKey(token, _encryptionKey.KeyBytes);
                if ( _encryptionKey.EncryptionFormatter == null )
                    throw new InvalidOperationException(SR.GetString("WSE527"));
            }
            else
            {
                if ( (key as SymmetricKeyAlgorithm).EncryptionFormatter == null )
                    throw new InvalidOperationException(SR.GetString("WSE527"));
                // For an EncryptedKeyToken whose reference list goes inside the token, its own key
                // and EncryptedKey are reused. Otherwise _encryptionKey stays null, and
                // EncryptionKey falls back to the token's symmetric key.
                if (token is EncryptedKeyToken)
                {
                    if (referenceListInside)
                    {
                        _encryptionKey = (key as SymmetricKeyAlgorithm);
                        _encryptedKey = (token as EncryptedKeyToken).EncryptedKey;
                    }
                }
            }

            // add reference after destination token is determined
            if (reference != null)
                AddReference(new EncryptionReference(reference));
        }

        /// <summary>
        /// Constructs an instance of an <b>EncryptedData</b> by specifying
        /// Xml data that represents encryption information. This constructor is used
        /// when decrypting messages.
        /// </summary>
        /// <code>
        /// SoapEnvelope soapMessage = new SoapEnvelope();
        /// soapMessage.Load("test.xml");
        /// XmlNode securityNode = soapMsg.Security;
        /// XmlElement encryptedData = securityNode.SelectSingleNode("xenc:EncryptedData", System.Xml.XmlNamespaceManager);
        /// EncryptedData encryptData = new EncryptedData(encryptedData);
        /// </code>
        /// <param name="element">An <b>System.Xml.XmlElement</b> that contains
        /// the Xml to represent the <b>EncryptedData</b> object.</param>
        /// <remarks>The <b>EncryptedData</b> class will throw a
        /// <b>SecurityFault</b> if any required Xml elements or attributes are missing
        /// from <paramref name="element"/>.</remarks>
        public EncryptedData(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // The element is only queued here. It is parsed by LoadXml when Decrypt() runs.
            _encryptedDataItems.Add(element);
        }

        /// <summary>
        /// Constructs an instance of an <b>EncryptedData</b> by specifying
        /// Xml data that represents encryption information. This constructor is used
        /// when decrypting messages.
        /// </summary>
        /// <param name="element">An <b>System.Xml.XmlElement</b> that contains
        /// the Xml to represent the <b>EncryptedData</b> object.</param>
        /// <param name="encryptedKey">Encrypted Key</param>
        /// <remarks>The <b>EncryptedData</b> class will throw a
        /// <b>SecurityFault</b> if any required Xml elements or attributes are missing
        /// from <paramref name="element"/>.</remarks>
        public EncryptedData(XmlElement element, EncryptedKey encryptedKey)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            if (encryptedKey == null)
                throw new ArgumentNullException("encryptedKey");

            // The key comes with the element, so LoadXml will not demand a KeyInfo and Decrypt
            // unwraps this key instead of resolving a token.
            _encryptedKey = encryptedKey;
            _encryptedDataItems.Add(element);
        }

        /// <summary>
        /// Add a new <b>EncryptionReference</b> to the encrypted data.
        /// </summary>
        /// <param name="reference">A EncryptionReference object to add to this EncryptedData object.</param>
        public void AddReference(EncryptionReference reference)
        {
            this.EncryptionReferences.Add(reference);
        }

        /// <summary>
        /// Add a new <b>EncryptionReference</b> to the encrypted data.
        /// </summary>
        /// <param name="reference">The refrence name of the Xml element to encrypt</param>
        /// <param name="type">Type of the reference. Can be Element or Content.</param>
        public void AddReference(string reference, string type)
        {
            this.EncryptionReferences.Add(new EncryptionReference(reference, type));
        }

        /// <summary>
        /// Gets or sets a <see cref="Security"/> container where
        /// this <b>EncryptedData</b> object is defined.
        /// </summary>
        public Security Container
        {
            get
            {
                // When an EncryptedKey exists, the container lives on it, and the local field is
                // neither read nor written.
                if (_encryptedKey != null)
                {
                    return _encryptedKey.Container;
                }

                return _container;
            }
            set
            {
                if (_encryptedKey != null)
                {
                    _encryptedKey.Container = value;
                    return;
                }

                _container = value;
            }
        }

        /// <summary>
        /// Decrypts the Xml data attached to this object.
        /// </summary>
        public void Decrypt()
        {
            if (_encryptedKey != null)
            {
                // The key is unwrapped before any data element is processed, because every element
                // shares this one key.
                _encryptedKey.Decrypt();
            }

            foreach (XmlElement encryptedElement in _encryptedDataItems)
            {
                // LoadXml overwrites the shared id, type, cipher data, method and KeyInfo fields.
                // Each queued element must therefore be loaded right before its own decryption.
                LoadXml(encryptedElement);
                Decrypt(encryptedElement);
            }
        }

        /// <summary>
        /// Decrypts an Xml element.
        /// </summary>
        /// <param name="encryptedElement">An <b>System.Xml.XmlElement</b> of type <b>EncryptedData</b> to decrypt.</param>
        /// <returns>An <b>System.Xml.XmlElement</b> that represents the decrypted Xml element.</returns>
        public XmlElement Decrypt(XmlElement encryptedElement)
        {
            if (_cipherData == null || _cipherData.CipherValue == null)
                throw new InvalidOperationException();

            // decrypt the data
            if (encryptedElement == null || encryptedElement.ParentNode == null)
                throw new InvalidOperationException();

            // Check whether the encrypted target element is the body element.
            if (SoapHelper.IsBodyElement(encryptedElement.ParentNode))
            {
                // This sets IncludeBodyElement so it reflects what was read, as the property
                // remarks promise.
                _includeBodyElement = true;
            }

            XmlElement parentElement = encryptedElement.ParentNode as XmlElement;

            // we should find the decryption key before doing encryptiona algorithm check
            KeyAlgorithm EncryptionKey = null;
            EncryptionFormatter formatter = null;
            if (_encryptedKey == null)
            {
                // With no EncryptedKey, the key comes from the KeyInfo, and the algorithm URI is
                // checked against it.
                EncryptionKey = ResolveDecryptionKey(this.EncryptionMethod.Algorithm, _keyInfo);
                formatter = EncryptionKey.EncryptionFormatter;
            }
            else
            {
                _encryptedKey.Decrypt();
                // With an EncryptedKey, a symmetric formatter is built from the declared algorithm
                // URI and fed the unwrapped key bytes. An algorithm that yields no symmetric
                // formatter is rejected.
                formatter = KeyAlgorithm.CreateEncryptionFormatter(EncryptionMethod.Algorithm) as SymmetricEncryptionFormatter;
                if (formatter == null)
                    throw new CryptographicException(SR.GetString("WSE2223", EncryptionMethod.Algorithm));
                (formatter as SymmetricEncryptionFormatter).KeyBytes = _encryptedKey.KeyBytes;
            }

            byte[] value;
            try
            {
                value = formatter.Decrypt(_cipherData.CipherValue);
            }
            catch (Exception e)
            {
                // Every failure during decryption is reported as the same generic failed-check
                // fault, with the cause kept as the inner exception.
                throw new SecurityFault("The signature or decryption was invalid", SecurityFault.FailedCheckCode, e);
            }

            // is it replacing the node in the inner xml we found?
            XmlElement decryptedElement = null;
            // A missing Type attribute is treated as Content. The plaintext then replaces the
            // whole content of the parent element.
            if ((null == this._type) || (ContentType == this._type))
            {
                // Normal decryption
                parentElement.InnerXml = Encoding.UTF8.GetString(value);
                decryptedElement = parentElement;
            }
            else
            {
                // Now decrypt the element
                // Keep the nodes before and after the encrypted element
                // in case the decryption causes the loss of the context
                // such as namespace alias mapping
                ArrayList beforeEncryptedElement = new ArrayList();
                ArrayList afterEncryptedElement = new ArrayList();
                // Siblings are split into those before and those after the EncryptedData element.
                // The list switches the moment that element is met, and the element itself goes in
                // neither list.
                ArrayList xmlNodeList = beforeEncryptedElement;
                foreach (XmlNode node in parentElement.ChildNodes)
                {
                    if (node == encryptedElement)
                    {
                        xmlNodeList = afterEncryptedElement;
                        continue;
                    }

                    xmlNodeList.Add(node);
                }

                // Decryption
                parentElement.InnerXml = Encoding.UTF8.GetString(value);

                // Get the decrypted element
                if ((1 != parentElement.ChildNodes.Count) || !(parentElement.ChildNodes[0] is XmlElement))
                {
                    // Since Element type encryption encrypts the whole element, the decrypted inner xml
                    // should be exactly one xml element
                    throw new SecurityFault(
                        "The signature or decryption was invalid",
                        SecurityFault.FailedCheckCode,
                        new InvalidOperationException("When an EncryptedData uses the Element type, its cipher data, when decrypted, must contain one and only one xml Element."));
                }

                // Past the check above, exactly one child exists and it is an element.
                decryptedElement = parentElement.ChildNodes[0] as XmlElement;

                // Reattach the unencrypted nodes before and after the encrypted element
                foreach (XmlNode node in beforeEncryptedElement)
                {
                    // Inserting each saved node before the decrypted element keeps the original
                    // order of the earlier siblings.
                    parentElement.InsertBefore(node, decryptedElement);
                }
                foreach (XmlNode node in afterEncryptedElement)
                {
                    // Later siblings are appended in their original order after the decrypted
                    // element.
                    parentElement.AppendChild(node);
                }
            }

            // Remember the decrypted element
            this.TargetElementList.Add(decryptedElement);
            // Dictionary.Add throws if the same decrypted element is recorded twice.
            this.TargetElementToEncryptedDataIdMap.Add(decryptedElement, _id);

            return decryptedElement;
        }

        /// <summary>
        /// Encrypts the passed message using the security token and encryption method supplied in the constructor.
        /// </summary>
        /// <param name="message">Soap message to be encrypted.</param>
        public void Encrypt(XmlDocument message)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            // Encryption needs a symmetric key, either a session or EKT key held by this object or
            // the token's own symmetric key. Without one, a security fault is raised.
            if (EncryptionKey == null)
                throw new SecurityFault("An error was discovered processing the <Security> header", SecurityFault.InvalidSecurityCode);

            // An EKT that is not yet among the message tokens cannot carry the reference list.
            // Clearing _encryptedKey makes GetXml write KeyInfo into the EncryptedData, and makes
            // ReferenceList fall back to the local list.
            if ( (_token is EncryptedKeyToken) && (this.Tokens == null || !this.Tokens.Contains(_token)) && _referenceListInsideEKT)
            {
                // The reference list cannot be placed inside the EKT when
                // the EKT is not added to the envelope yet
                _encryptedKey = null;
                _referenceListInsideEKT = false;
            }

            // Element to encrypt should either be the body or list of elements specified by references
            if ( EncryptionReferences.Count == 0 )
            {
                // With no references, the body is the only possible target, so a false body flag
                // leaves nothing to encrypt.
                if ( ! _includeBodyElement )
                {
                    // Mal form encrypted data. Must include either body element or reference list
                    throw new CryptographicException(SR.GetString("WSE501"));
                }

                XmlElement soapBody = Microsoft.Web.Services3.Utility.GetSoapBody(message);
                if (soapBody == null)
                {
                    throw new CryptographicException(SR.GetString("WSE501"));
                }

                Encrypt(message, soapBody, ContentType, null);
                return;
            }

            // Perform encryption for the soap message body if "Include Body Element" is true
            if (_includeBodyElement)
            {
                // With references present, the body is still encrypted first if the flag is set.
                // The references follow.
                XmlElement soapBody = Microsoft.Web.Services3.Utility.GetSoapBody(message);
                if (soapBody == null)
                {
                    throw new CryptographicException(SR.GetString("WSE501"));
                }

                Encrypt(message, soapBody, ContentType, null);
            }

            // Loop thru references
            string targetId = null;
            foreach (EncryptionReference reference in EncryptionReferences)
            {
                if (reference.Reference.StartsWith("#", StringComparison.Ordinal))
                {
                    // A leading '#' is stripped, so "#abc" and "abc" both look up Id "abc".
                    targetId = reference.Reference.Substring(1);
                }
                else
                {
                    targetId = reference.Reference;
                }

                XmlElement targetElement = GetIdElement(message, targetId);
                if (targetElement == null)
                {
                    throw new CryptographicException(SR.GetString("WSE501"));
                }

                // reference.Id may be null, in which case the private Encrypt generates one.
                Encrypt(message, targetElement, reference.Type, reference.Id);
            }
        }

        /// <summary>
        /// Encrypt the target element of this encrypted data.
        /// It will throw exception if the target element cannot be encrypted with the "Element Type" type.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="targetElement"></param>
        /// <param name="type"></param>
        private void Encrypt(XmlDocument message, XmlElement targetElement, string type, string id)
        {
            if (null == id)
            {
                // Example: "Enc-" followed by a new GUID such as "Enc-3f2a...-...". This gives
                // each EncryptedData a unique Id within the message.
                id = "Enc-" + Guid.NewGuid().ToString();
            }

            // encrypt the target element
            XmlElement encryptedElement = null;
            if ((null == type) || (type == ContentType))
            {
                // Content type encryption
                // Target element will still contain all the attributes and namespace defs
                // The decryptor can get all the namespace info from this element directly
                encryptedElement = EncryptContent(message, targetElement, id);
                // Clearing happens only after the content was read into the ciphertext. The
                // target's attributes and namespace declarations stay in place.
                targetElement.InnerXml = string.Empty;
                targetElement.AppendChild(encryptedElement);
            }
            else
            {
                // Header blocks are rejected before anything is encrypted, so the document is
                // unchanged when this throws.
                if (SoapHelper.IsHeaderElement(targetElement.ParentNode))
                {
                    // Element type encryption don't work with Soap Header blocks
                    // Soap Header blocks are encapsulated in other elements like
                    // <SOAP-ENV:Header>, <wsse:Security>, <ReferenceList>, etc.
                    // If encrypted and decrypted with Element Type, this namespace info will be lost.
                    // That might cause problems for attribute with q-name attribute values
                    // since without the namespace declaration the prefix will be dangling
                    throw new CryptographicException(SR.GetString("WSE573", ElementType));
                }

                // Element type encryption
                // Encrypted element will not contain namespace, attributes and child nodes
                // The decryptor cannot use targetElement namespace info directly
                encryptedElement = EncryptElement(message, targetElement, id);
                // The whole target, attributes included, is swapped for the EncryptedData element.
                targetElement.ParentNode.ReplaceChild(encryptedElement, targetElement);
            }

            // Prepend puts the newest id first, so the list ends up in reverse order of
            // encryption.
            ReferenceList.Prepend(id);
        }

        /// <summary>
        /// Shared state is overwritten on each call. _id, _ciphertext and _type describe only the
        /// most recent target, and GetXml reads exactly these.
        /// </summary>
        internal XmlElement EncryptContent(XmlDocument document, XmlElement element, string id)
        {
            if (id == null)
                throw new ArgumentNullException("id");

            _id = id;
            EncryptionFormatter formatter = EncryptionKey.EncryptionFormatter;
            // Only the inner XML is encrypted, as UTF-8 bytes. Decryption decodes with UTF-8 as
            // well.
            _ciphertext = formatter.Encrypt(Encoding.UTF8.GetBytes(element.InnerXml));
            _type = ContentType;
            return GetXml(document);
        }

        private XmlElement EncryptElement(XmlDocument document, XmlElement element, string id)
        {
            if (id == null)
                throw new ArgumentNullException("id");

            _id = id;
            EncryptionFormatter formatter = EncryptionKey.EncryptionFormatter;
            // OuterXml includes the element's own tag and attributes. Namespace declarations
            // inherited from ancestors are not part of it.
            _ciphertext = formatter.Encrypt(Encoding.UTF8.GetBytes(element.OuterXml));
            _type = ElementType;
            return GetXml(document);
        }

        /// <summary>
        /// Returns the stored session or EKT key first. Otherwise it returns the token's key if
        /// that is symmetric. It returns null for an asymmetric token key with no session key.
        /// </summary>
        private SymmetricKeyAlgorithm EncryptionKey
        {
            get
            {
                SymmetricKeyAlgorithm key = null;
                if ( _encryptionKey != null )
                    key = _encryptionKey;
                // Even though _token exists we can't determine the key if its not symmetric.
                else if ( _token != null && _token.Key is SymmetricKeyAlgorithm )
                {
                    // Token expiry is re-checked at the point of use, not only in the constructor.
                    if (!_token.IsCurrent)
                        throw new InvalidOperationException(SR.GetString("WSE511", _token.Id));
                    key = _token.Key as SymmetricKeyAlgorithm;
                }
                return key;
            }
        }

        /// <summary>
        /// Gets an <see cref="e:EncryptionMethod"/> that describes
        /// how the <b>CipherValue</b> or data is encrypted.
        /// </summary>
        public EncryptionMethod EncryptionMethod
        {
            get
            {
                if (_encryptionMethod != null)
                {
                    return _encryptionMethod;
                }

                // Built once on first access from the current key's formatter, then cached.
                // LoadXml can replace it with the parsed method.
                _encryptionMethod = new EncryptionMethod(EncryptionKey.EncryptionFormatter.AlgorithmURI);
                // Parameters are copied only when there is at least one, so empty parameter arrays
                // are not written out.
                if ( EncryptionKey.EncryptionFormatter.Parameters != null && EncryptionKey.EncryptionFormatter.Parameters.Length != 0 )
                {
                    _encryptionMethod.Parameters = EncryptionKey.EncryptionFormatter.Parameters;
                }

                return _encryptionMethod;
            }
        }

        private XmlElement GetIdElement(XmlDocument document, string idValue)
        {
            if (document == null || idValue == null || idValue.Length == 0)
                return null;

            // A single leading '#' is removed before the tree search.
            if (idValue.StartsWith("#", StringComparison.Ordinal))
                return GetIdElement(document.DocumentElement, idValue.Substring(1));

            return GetIdElement(document.DocumentElement, idValue);
        }

        // <element id="myId"></element>
        private XmlElement GetIdElement(XmlElement element, string idValue)
        {
            // check if this element has the matching ID as formated above
            string id = SoapHelper.TryGetIdFromElement(element);
            // Elements with no Id or an empty Id never match.
            if (id != null && id.Length != 0 && id == idValue)
            {
                return element;
            }

            // search children for a match of idValue
            XmlElement idElement = null;
            for (int i = 0; i < element.ChildNodes.Count && idElement == null; i++)
            {
                XmlElement childElement = element.ChildNodes[i] as XmlElement;
                if (childElement != null)
                {
                    idElement = GetIdElement(childElement, idValue);
                }
            }
            return idElement;
        }

        /// <summary>
        /// Gets the <see cref="EncryptionReferenceCollection"/> containing the
        /// <see cref="EncryptionReference"/> objects that describe the encrypted data.
        /// </summary>
        public EncryptionReferenceCollection EncryptionReferences
        {
            get
            {
                if (_encryptionReferences == null)
                {
                    _encryptionReferences = new EncryptionReferenceCollection();
                }

                return _encryptionReferences;
            }
        }

        /// <summary>
        /// Gets or sets whether the Body element is included when encrypting through <b>EncryptedData</b>.
        /// </summary>
        /// <remarks>
        /// When reading Xml data with an <b>EncryptedData</b> instance,
        /// this value will be set appropriately for the caller.
        /// </remarks>
        public bool IncludeBodyElement
        {
            set { _includeBodyElement = value; }
            get { return _includeBodyElement; }
        }

        public string Reference
        {
            // The first reference is reported when there is at least one. With no references,
            // the result is null.
            get { return (_encryptionReferences == null || _encryptionReferences.Count == 0) ? null : _encryptionReferences[0].Reference; }
        }

        /// <summary>
        /// Resolves the token named by the KeyInfo into _token and checks that the declared
        /// algorithm matches the key. For an asymmetric key, the key-exchange formatter's URI is
        /// compared. For a symmetric key, the encryption formatter's URI is compared.
        /// </summary>
        private KeyAlgorithm ResolveDecryptionKey(string algorithmUri, KeyInfo keyInfo)
        {
            if (algorithmUri == null || algorithmUri.Length == 0)
                throw new ArgumentNullException("algorithmUri");
            if (keyInfo == null)
                throw new ArgumentNullException("keyinfo");

            // extract the appropriate key
            _token = SecurityTokenManager.GetTokenFromKeyInfo(keyInfo);
            // An unresolvable token raises a token-unavailable fault. The KeyInfo XML is included
            // in the inner message.
            if (_token == null || _token.Key == null)
            {
                throw new SecurityFault(
                    "Referenced security token could not be retrieved",
                    SecurityFault.SecurityTokenUnavailableCode,
                    new InvalidOperationException(SR.GetString("WSE590", KeyInfoHelper.GetXmlKeyInfo(new XmlDocument(), keyInfo).OuterXml)));
            }

            KeyAlgorithm key = _token.Key;
            if (key is AsymmetricKeyAlgorithm)
            {
                if (algorithmUri != (key as AsymmetricKeyAlgorithm).KeyExchangeFormatter.AlgorithmURI)
                    throw new SecurityFault("An unsupported signature or encryption algorithm was used", SecurityFault.UnsupportedAlgorithmCode);
            }
            else
            {
                if (algorithmUri != (key as SymmetricKeyAlgorithm).EncryptionFormatter.AlgorithmURI)
                    throw new SecurityFault("An unsupported signature or encryption algorithm was used", SecurityFault.UnsupportedAlgorithmCode);
            }
            return _token.Key;
        }

        /// <summary>
        /// Gets the <see cref="SecurityToken"/> associated with the encrypted data.
        /// </summary>
        public SecurityToken SecurityToken
        {
            get
            {
                // During decryption with an EncryptedKey and no resolved token, the token comes
                // from the EncryptedKey.
                if (_token == null && _encryptedKey != null)
                {
                    return _encryptedKey.SecurityToken;
                }

                return _token;
            }
        }

        /// <summary>
        /// Retrieve embedded encrypted key element.
        /// </summary>
        public EncryptedKey EncryptedKey
        {
            get { return _encryptedKey; }
        }

        /// <summary>
        /// Gets or sets the type of KeyInfo object used to generating
        /// this <b>EncryptedData</b> object.
        /// </summary>
        public KeyInfo KeyInfo
        {
            get { return _keyInfo; }
            set { _keyInfo = value; }
        }

        internal ReferenceList ReferenceList
        {
            get
            {
                ReferenceList list = null;
                // With an EncryptedKey, ids are added to its list. Otherwise a local list is
                // created lazily.
                if (_encryptedKey != null)
                {
                    list = _encryptedKey.ReferenceList;
                }
                else
                {
                    if (_referenceList == null)
                        _referenceList = new ReferenceList();
                    list = _referenceList;
                }
                return list;
            }
        }

        internal bool ReferenceListInsideEKT
        {
            get { return _referenceListInsideEKT; }
        }

        /// <summary>
        /// Returns the Xml representation of an encrypted span of data.
        /// </summary>
        /// <param name="document">The document that the Xml represents
        /// appended as a child node.</param>
        /// <returns>The container document for the Xml representation.</returns>
        public XmlElement GetXml(XmlDocument document)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            // A reference listed for signature confirmation may not be written while the container
            // excludes signature confirmation.
            if ( Reference != null && Container != null && !Container.IncludeSignatureConfirmation &&
                Container.SignatureConfirmationCollection.ContainsReference(Reference))
            {
                    throw new InvalidOperationException( SR.GetString("WSE580") );
            }

            // The Id and Type written here come from the last EncryptContent or EncryptElement
            // call.
            XmlElement encryptedElement = document.CreateElement("xenc", "EncryptedData", XmlEncryptionNamespace);
            encryptedElement.SetAttribute("Id", _id);

            encryptedElement.SetAttribute("Type", _type);

            encryptedElement.AppendChild(this.EncryptionMethod.GetXml(document));

            // Key information should be placed into EncryptedData if we are encrypting with
            // normal security token, or EncryptedData is not contained within EKT
            if (_encryptedKey == null || !_referenceListInsideEKT)
            {
                if (_keyInfo == null)
                {
                    // if the token is one in the message, then simply use an attached reference
                    if (this.Tokens != null &&
                        this.Tokens.Contains(_token))
                    {
                        // A token present in the message is referenced in place.
                        _keyInfo = _token.AttachedReference;
                    }
                    else
                    {
                        // else its generally not there, use an unattached reference
                        if (_token != null)
                        {
                            // A token not in the message needs a reference that works without it.
                            // With none available, no EncryptedData can be written.
                            _keyInfo = _token.UnattachedReference;
                        }
                        if (_keyInfo == null || _keyInfo.Count == 0)
                        {
                            throw new InvalidOperationException("Key info is required to reference a token which is not in the message");
                        }
                    }
                }
                encryptedElement.AppendChild(KeyInfoHelper.GetXmlKeyInfo(document, KeyInfo));
            }

            // CipherData is written only after something was encrypted.
            if (_ciphertext != null)
            {
                CipherData cipherData = new CipherData();
                cipherData.CipherValue = _ciphertext;
                encryptedElement.AppendChild(cipherData.GetXml(document));
            }

            return encryptedElement;
        }
        /// <summary>
        /// Reads an EncryptedData element into this object. Name and namespace are compared
        /// ordinally, so case matters. Type, when present, must be exactly Element or Content.
        /// </summary>
        public void LoadXml(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException( "element" );

            if (string.Compare(element.LocalName, "EncryptedData", StringComparison.Ordinal) != 0 ||
                string.Compare(element.NamespaceURI, XmlEncryptionNamespace, StringComparison.Ordinal) != 0)
            {
                throw new ArgumentException(SR.GetString("WSE002", "EncryptedData", element.LocalName, element.NamespaceURI));
            }

            if (element.HasAttribute("Type"))
            {
                _type = element.GetAttribute("Type");

                // The type attribute denotes what is been encrypted, it should be either
                // the whole element or the element content.
                if (string.Compare(_type, ElementType, StringComparison.Ordinal) != 0 &&
                    string.Compare(_type, ContentType, StringComparison.Ordinal) != 0)
                {
                    throw new ArgumentException(SR.GetString("WSE2226", "EncryptedData"));
                }
            }

            if (element.HasAttribute("Id"))
            {
                _id = element.GetAttribute("Id");
            }

            foreach (XmlNode child in element.ChildNodes)
            {
                // Both elements and attributes are supported.
                if (child is XmlElement)
                {
                    XmlElement childElement = child as XmlElement;

                    // Children in other namespaces, and unknown names in these namespaces, are
                    // skipped. A repeated child overwrites the earlier one.
                    switch (childElement.NamespaceURI)
                    {
                        case XmlEncryptionNamespace:
                            if (string.Compare(childElement.LocalName, "CipherData", StringComparison.Ordinal) == 0)
                            {
                                _cipherData = new CipherData(childElement);
                            }
                            else if (string.Compare(childElement.LocalName, "EncryptionMethod", StringComparison.Ordinal) == 0)
                            {
                                _encryptionMethod = new EncryptionMethod(childElement);
                            }
                            break;
                        case SignedXml.XmlDsigNamespaceUrl:
                            if (string.Compare(childElement.LocalName, "KeyInfo", StringComparison.Ordinal) == 0)
                            {
                                _keyInfo = KeyInfoHelper.LoadXmlKeyInfo(childElement);
                            }
                            break;
                    }
                }
            }

            if (_cipherData == null)
                throw new SecurityFault("An error was discovered processing the <Security> header", SecurityFault.InvalidSecurityCode);

            // The algorithm must be one of the encryption formatters registered in configuration.
            // An empty or missing method is rejected the same way.
            if (_encryptionMethod == null || _encryptionMethod.Algorithm == null || _encryptionMethod.Algorithm.Length == 0
                || ! WebServicesConfiguration.SecurityConfiguration.Cryptography.EncryptionFormatters.Contains(_encryptionMethod.Algorithm) )
                throw new SecurityFault("An unsupported signature or encryption algorithm was used", SecurityFault.UnsupportedAlgorithmCode);

            // See if KeyInfo is present in the envelope, also KeyInfo is not available 
            // if its a decryption of message with DerivedKeyToken.
            if (_encryptedKey == null)
            {
                if (_keyInfo == null || _keyInfo.Count == 0)
                    throw new SecurityFault("An error was discovered processing the <Security> header", SecurityFault.InvalidSecurityCode);
            }
        }

        /// <summary>
        /// Gets the single target Xml element
        /// </summary>
        /// <value>Null if target element list contains no element</value>
        /// <exception cref="InvalidOperationException">If target element list contains more than one element</exception>
        public XmlElement TargetElement
        {
            // Returns null for no targets and the element for one. It throws for several, which
            // must be read through TargetElementList.
            get
            {
                if (TargetElementList.Count == 0)
                {
                    return null;
                }
                if (TargetElementList.Count == 1)
                {
                    return TargetElementList[0];
                }
                throw new InvalidOperationException("Please use TargetElementList property since you have multiple target elements");
            }
        }

        /// <summary>
        /// Gets the target element list of the encrypted data during decryption
        /// </summary>
        public XmlElementCollection TargetElementList
        {
            get
            {
                if (_targetElementList == null)
                {
                    _targetElementList = new XmlElementCollection();
                }
                return _targetElementList;
            }
        }

        // Tokens of the container, or else of the current SoapContext
        private SecurityTokenCollection Tokens
        {
            get
            {
                SecurityTokenCollection tokens = null;
                // The container's tokens take precedence over the current SoapContext. With
                // neither, the result is null.
                if (Container != null)
                {
                    tokens = Container.Tokens;
                }
                else if (SoapContext.Current != null)
                {
                    tokens = SoapContext.Current.Security.Tokens;
                }

                return tokens;
            }
        }

        /// <summary>
        /// Gets or sets the type for the reference. Type can only be Element or Content.
        /// If null, the type is set to "http://www.w3.org/2001/04/xmlenc#Content" as default.
        /// </summary>
        public string Type
        {
            // With no references, the type is Content, which is the body case. With one reference,
            // its type is returned. With more, this throws.
            get
            {
                if ( EncryptionReferences.Count == 0 )
                    return ContentType;

                if (EncryptionReferences.Count == 1)
                    return EncryptionReferences[0].Type;
                
                throw new InvalidOperationException("Please use EncryptionReferences collection to find the right target element and its type");
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Type");
                }

                // Only the two exact URIs are accepted, compared as strings.
                if (value != ContentType
                    && value != ElementType)
                {
                    throw new ArgumentException(SR.GetString("WSE540",
                        ContentType, ElementType));
                }

                // Without references, only the body can be targeted, so Element type is refused
                // here.
                if (EncryptionReferences.Count == 0 && value != ContentType)
                {
                    throw new ArgumentException(SR.GetString("WSE541",
                        ContentType));
                }

                // Only a single reference's type can be stored. Any other count ends in an
                // exception, including zero references with Content.
                if (EncryptionReferences.Count == 1)
                {
                    EncryptionReferences[0].Type = value;
                }
                else
                {
                   throw new InvalidOperationException("Please use EncryptionReferences collection to find the right target element and its type");
                }
            }
        }
    }
}
