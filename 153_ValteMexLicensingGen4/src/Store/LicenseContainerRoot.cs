/*
 * Wraps the store element of a license XML document and builds views over it on first access: the
 * container list, blacklist, exports and auxiliary keys, each cached in a field. Most members
 * first check IsValid, which Init works out once from whether the store element and the owning
 * store are both present. Dispose clears the references and fixes validity at false. Store-wide
 * settings live in attributes: create date and proxy details on the store element, and shared
 * serial number and sticky export bytes on the document element. Container lookups compare the
 * name and version hashes of a probe LicenseContainer built from the same inputs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;


namespace ValteMex.Licensing.Gen4.Store
{
	public class LicenseContainerRoot : IDisposable
	{
		private static readonly Log _log = new Log();


		#region Static constants
		/// <summary>
		/// The namespace and prefix given to containers made by ImportContainer, so their qualified
		/// element names set them apart from containers made by AddContainer.
		/// </summary>
		internal const string ImportedUri = "http://valtemex.com/LICENSING/GEN4/";
		internal const string ImportedUriNamespace = "extensions4";
		/// <summary>
		/// Holds a date written in the invariant culture's format and parsed back the same way.
		/// </summary>
		private const string CreateDateAttribute = "createdDate";

		private const string HttpProxyUseProxyAttributeName = "useProxy";
		private const string HttpProxyUriAttributeName = "proxyUri";
		private const string HttpProxyHostnameAttributeName = "proxyHostname";
		private const string HttpProxyPortAttributeName = "proxyPort";
		private const string HttpProxyUsernameAttributeName = "proxyUsername";
		private const string HttpProxyPasswordAttributeName = "proxyPassword";

		/// <summary>
		/// Holds the Base64 text of the shared serial number, kept on the document element.
		/// </summary>
		private const string SharedBytesAttributeName = "sharedBytes";

		// if this attribute exists and is not empty, its sticky. 
		// equally important, whatever value is specified in here is used directly without any rehashing during an export. 
		private const string StickyExportAttributeName = "stickyBytes";
		#endregion

		/// <summary>
		/// Null until Init runs, then true or false; only Dispose changes it after that.
		/// </summary>
		private bool? _isValid;
		private LicenseContainerBlacklist _blacklist;
		private LicenseContainerExports _exports;
		private LicenseContainerAuxKeys _auxKeys;
		private List<LicenseContainer> _containers;
		private XmlElement _xmlElement;
		/// <summary>
		/// Optional hook used by GetData; when it is null, GetData returns a bare
		/// ValidatedLicenseData holding the entry.
		/// </summary>
		private Func<LicenseContainerEntry, ValidatedLicenseData> _transform;
		private IPrimaryStore _store;


		#region Public methods
		/// <summary>
		/// The first call runs Init, which always sets _isValid, so later calls read the stored
		/// result.
		/// </summary>
		public bool IsValid => _isValid ?? Init()._isValid ?? false;


		/// <summary>Returns the owning store, else null if the store is not valid.</summary>
		public IPrimaryStore Store => IsValid ? _store : null;


		/// <summary>Returns the create date if valid, else returns null</summary>
		public DateTime? CreateDate {
			// Parses with the invariant culture and treats text without a zone as local time; a
			// missing, empty or unparsable value gives null.
			get => IsValid ? _xmlElement?.GetAttribute(CreateDateAttribute) is string @string &&
				!string.IsNullOrEmpty(@string) &&
				DateTime.TryParse(@string, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime result) ?
				result : (DateTime?)null : null;

			set {
				if(value == null)
					throw new ArgumentNullException("value");

				if(!IsValid)
					return;

				// Written with the invariant general pattern so that the getter's invariant parse
				// can read it back; fractional seconds are lost.
				_xmlElement.SetAttribute(CreateDateAttribute, value.Value.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
			}
		}


		/// <summary>Returns http proxy details if valid, else returns null. </summary>
		public ProxyDetails ProxyDetails {
			get {
				if(!IsValid)
					return null;

				// A blank or whitespace-only username or password becomes null.
				ProxyDetails details = new ProxyDetails { Username = _xmlElement.GetAttribute(HttpProxyUsernameAttributeName), Password = _xmlElement.GetAttribute(HttpProxyPasswordAttributeName) };
				if(string.IsNullOrWhiteSpace(details.Username))
					details.Username = null;
				if(string.IsNullOrWhiteSpace(details.Password))
					details.Password = null;

				// A missing or unparsable useProxy attribute counts as true, so proxy use is
				// disallowed only by an explicit false.
				if(!bool.TryParse(_xmlElement.GetAttribute(HttpProxyUseProxyAttributeName), out bool useProxy))
					useProxy = true;
				details.DisallowProxyUse = !useProxy;

				string proxyUri = null;
				string @string = _xmlElement.GetAttribute(HttpProxyHostnameAttributeName);
				if(!string.IsNullOrWhiteSpace(@string)) {
					if(!int.TryParse(_xmlElement.GetAttribute(HttpProxyPortAttributeName), out int result))
						result = 0;
					result = result == 0 ? 80 : result;
					proxyUri = $"http://{@string}:{result}";
				}
				string localProxyUri = _xmlElement.GetAttribute(HttpProxyUriAttributeName); // uses dns name instead of ip address, as is the case with full product enablement (since iCOMM registers with proper dns name) and possibly in business layer installs.
				// With no stored proxy URI, or no hostname, the host/port form (which may be null)
				// is returned as it is.
				if(string.IsNullOrWhiteSpace(localProxyUri) || proxyUri == null) {
					details.ProxyUri = proxyUri;
					return details;
				}
				try {
					// when specified together, use proper hostname if enablement web port is same as iCOMM one, else use ip address since they are probably explicitly set in some way.
					Uri hostUri = new Uri(proxyUri);
					Uri localUri = new Uri(localProxyUri);
					// The stored URI wins only when its host matches ignoring case and its port is
					// equal; for example, hostname a with port 0 against a stored URI on host A
					// port 80 picks the stored text, while a stored port of 8080 keeps the
					// host/port form.
					if(string.Equals(hostUri.Host, localUri.Host, StringComparison.InvariantCultureIgnoreCase) && hostUri.Port == localUri.Port)
						details.ProxyUri = localProxyUri;
					else
						details.ProxyUri = proxyUri;
				} catch(Exception e) {
					// A stored URI that Uri cannot parse is logged and ignored.
					_log.Error($"Unable to parse http proxy uri '{localProxyUri}'. Ignoring it.", e);
					details.ProxyUri = proxyUri;
				}
				return details;
			}

			set {
				if(value == null)
					throw new ArgumentNullException("value");

				if(!IsValid)
					return;

				// Writes all six attributes every time, with empty strings and port 0 for absent
				// values; on read, these give no credentials and, for an empty hostname, no proxy
				// URI.
				_xmlElement.SetAttribute(HttpProxyUseProxyAttributeName, (!value.DisallowProxyUse).ToString());
				_xmlElement.SetAttribute(HttpProxyUriAttributeName, value.ProxyUri ?? string.Empty);
				_xmlElement.SetAttribute(HttpProxyHostnameAttributeName, value.GetHost() ?? string.Empty);
				_xmlElement.SetAttribute(HttpProxyPortAttributeName, (value.GetPort() ?? 0).ToString(CultureInfo.InvariantCulture));
				_xmlElement.SetAttribute(HttpProxyUsernameAttributeName, value.Username ?? string.Empty);
				_xmlElement.SetAttribute(HttpProxyPasswordAttributeName, value.Password ?? string.Empty);
			}
		}


		public string SharedSerialNumber {
			// Read from the document element, so every container in the document shares it; the
			// value is empty when the attribute is absent.
			get => !IsValid ? null : _xmlElement.OwnerDocument.DocumentElement.GetAttribute(SharedBytesAttributeName);

			set {
				if(value == null)
					throw new ArgumentNullException("value");
				if(!IsValid)
					return;

				_xmlElement.OwnerDocument.DocumentElement.SetAttribute(SharedBytesAttributeName, value);
			}
		}


		public byte[] SharedSerialNumberAsBytes {
			get {
				// Null for an absent or empty value, or when the root is invalid; text that is not
				// Base64 is logged and also gives null.
				var value = SharedSerialNumber;
				try {
					if(!string.IsNullOrEmpty(value))
						return Convert.FromBase64String(value);
				} catch(Exception e) {
					_log.Error($"unable to parse shared serial number", e);
				}
				return null;
			}
			set {
				if(value == null)
					throw new ArgumentNullException("value");

				// Goes through SharedSerialNumber, so on an invalid root the write is silently
				// ignored.
				SharedSerialNumber = Convert.ToBase64String(value);
			}
		}


		public byte[] StickyExportBytes {
			get {
				if(!IsValid)
					return null;

				var value = _xmlElement.OwnerDocument.DocumentElement.GetAttribute(StickyExportAttributeName);
				try {
					if(!string.IsNullOrEmpty(value))
						return Convert.FromBase64String(value);
				} catch(Exception e) {
					_log.Error($"unable to parse sticky export bytes", e);
				}
				return null;
			}

			set {
				if(value == null)
					throw new ArgumentNullException("value");

				if(!IsValid)
					return;

				var str = Convert.ToBase64String(value);
				_xmlElement.OwnerDocument.DocumentElement.SetAttribute(StickyExportAttributeName, str);
			}
		}


		public IEnumerable<LicenseContainer> Containers {
			// Built once; AddContainer and ImportContainer append to this same list, so later
			// reads see new containers without rescanning the XML.
			get => _containers ?? (_containers = GetContainers().ToList());
		}


		public LicenseContainerBlacklist BlackList {
			// Looked up lazily without an IsValid check; EnsureBlackList is the version that
			// creates the section.
			get => _blacklist ?? (_blacklist = LicenseContainerBlacklist.Find(_xmlElement));
		}


		public LicenseContainerExports Exports {
			get => _exports ?? (_exports = LicenseContainerExports.Find(this, _xmlElement));
		}


		public LicenseContainerAuxKeys AuxKeys {
			get => _auxKeys ?? (_auxKeys = LicenseContainerAuxKeys.Find(this, _xmlElement));
		}


		public LicenseContainerRoot(IPrimaryStore store, XmlDocument doc, Func<LicenseContainerEntry, ValidatedLicenseData> transform)
		{
			_store = store;
			// The absolute XPath matches only when the document's root element is named store, so
			// _xmlElement is that root element or null; a null doc also gives null, which makes
			// IsValid false.
			_xmlElement = doc?.DocumentElement.SelectSingleNode("/store") as XmlElement;
			_transform = transform;
		}


		/// <summary>
		/// Dropping the references and setting _isValid to false makes every guarded member return
		/// its empty result afterwards; the cached blacklist, exports and aux keys stay in place.
		/// </summary>
		public void Dispose()
		{
			_store = null;
			_isValid = false;
			_transform = null;
			_xmlElement = null;
			_containers = null;
		}


		/// <summary>
		/// Validity needs both the store element and an owning store, and it is decided only once.
		/// </summary>
		private LicenseContainerRoot Init()
		{
			if(_isValid != null)
				return this;
			_isValid = false;

			if(_xmlElement == null)
				return this;

			if(_store == null)
				return this;

			_isValid = true;
			return this;
		}


		private IEnumerable<LicenseContainer> GetContainers()
		{
			// Each child element becomes a LicenseContainer, and only those that report themselves
			// valid are kept; nodes that are not elements are skipped.
			return !IsValid ? Enumerable.Empty<LicenseContainer>() : _xmlElement.ChildNodes.OfType<XmlElement>().Select(x => new LicenseContainer(this, x)).Where(x => x.IsValid);
		}


		public LicenseContainer Find(string appName, int licenseVersion)
		{
			if(!IsValid)
				return null;

			// A detached probe built from the same name and version, used only for its hashes.
			LicenseContainer seek = new LicenseContainer(appName, licenseVersion);
			// Returns the first match in document order, so when AddContainer has forced in
			// duplicates the earliest one wins.
			return Containers.FirstOrDefault<LicenseContainer>((LicenseContainer x) => x.NameHash == seek.NameHash && x.LicenseVersionHash == seek.LicenseVersionHash);
		}


		public LicenseContainer Find(ILicense lic)
		{
			if(!IsValid || lic == null)
				return null;

			LicenseContainer seek = new LicenseContainer(lic.ProductName, lic.LicenseVersion);
			string thumb = lic.Thumbprint;

			// Several containers may share a name and version; a container is chosen only if its
			// entries for the license's type include a valid one whose thumbprint equals the
			// license's, ignoring case.
			foreach(LicenseContainer container in Containers.Where(x => x.NameHash == seek.NameHash && x.LicenseVersionHash == seek.LicenseVersionHash)) {
				if(container.Find(lic.LicenseType)?.Children.Select(x => x.Details(true)).FirstOrDefault((ValidatedLicenseData x) => x.IsValid && string.Equals(thumb, x.Details.Thumbprint, StringComparison.OrdinalIgnoreCase)) != null)
					return container;
			}
			return null;
		}


		public LicenseContainer AddContainer(string appName, int licenseVersion, byte[] serialNumber, bool forceDuplicate = false)
		{
			if(!IsValid)
				return null;

			// forceDuplicate skips the lookup, so a second container with the same name and
			// version is appended and marked ForceAdded.
			LicenseContainer container = forceDuplicate ? null : Find(appName, licenseVersion);
			if(container != null)
				return container;

			var existing = Containers; // force init of cached containers, else we'll add into a void.

			LicenseContainer area = new LicenseContainer(appName, licenseVersion);
			// The element is named by the probe's ComputedNodeName and appended at the end of the
			// store element.
			XmlElement xmlElement = _xmlElement.OwnerDocument.CreateElement(area.ComputedNodeName);
			_xmlElement.AppendChild(xmlElement);

			LicenseContainer licenseContainer = new LicenseContainer(this, xmlElement) {
				SerialNumberAsBytes = serialNumber
			};
			_containers.Add(licenseContainer);
			if(forceDuplicate)
				licenseContainer.ForceAdded = true;

			return licenseContainer;
		}


		public LicenseContainer ImportContainer(string appName, int licenseVersion, byte[] serialNumber)
		{
			if(!IsValid)
				return null;

			LicenseContainer seek = new LicenseContainer(appName, licenseVersion);
			// Unlike Find, a match here also needs equal serial number bytes, so the same product
			// with a different serial number gets a new container.
			LicenseContainer container = Containers.FirstOrDefault(x => x.NameHash == seek.NameHash && x.LicenseVersionHash == seek.LicenseVersionHash && x.SerialNumberAsBytes is byte[] x2 && x2.SequenceEqual(serialNumber));
			if(container != null) {
				_log.InfoFormat("IMPORT FOUND CONTAINER {0}", Convert.ToBase64String(serialNumber));
				return container;
			}

			// Uses the same node name as a local container, but qualified with the import prefix
			// and namespace.
			string qualifier = $"{ImportedUriNamespace}:{seek.ComputedNodeName}";
			XmlElement xmlElement = _xmlElement.OwnerDocument.CreateElement(qualifier, ImportedUri);
			_xmlElement.AppendChild(xmlElement);

			LicenseContainer licenseContainer = new LicenseContainer(this, xmlElement) {
				SerialNumberAsBytes = serialNumber
			};
			_containers.Add(licenseContainer);

			_log.InfoFormat("IMPORT CREATED CONTAINER {0}", Convert.ToBase64String(serialNumber));
			return licenseContainer;
		}


		public bool SerialNumberExists(byte[] serialNumber)
		{
			if(!IsValid) {
				return false;
			}

			// Searches the direct children of the document element for an SN attribute equal to
			// the serial number's Base64 text.
			string xpath = "./*[@SN='" + Convert.ToBase64String(serialNumber) + "']";
			return _xmlElement.OwnerDocument.DocumentElement.SelectSingleNode(xpath) != null;
		}


		public LicenseContainerBlacklist EnsureBlackList()
		{
			if(!IsValid)
				return null;

			// Creates the section if it is missing and caches it, replacing the null that
			// BlackList caches when no section exists.
			return _blacklist ?? (_blacklist = LicenseContainerBlacklist.EnsureBlackList(_xmlElement));
		}


		public LicenseContainerExports EnsureExports()
		{
			if(!IsValid)
				return null;

			// Like EnsureBlackList, creates and caches the exports section when it is absent.
			return _exports ?? (_exports = LicenseContainerExports.EnsureExport(this, _xmlElement));
		}


		public LicenseContainerAuxKeys EnsureAuxKeys()
		{
			if(!IsValid)
				return null;

			return _auxKeys ?? (_auxKeys = LicenseContainerAuxKeys.EnsureAuxKeys(this, _xmlElement));
		}


		/// <summary>
		/// Deep-copies a node from another document into this one so it can be appended here; the
		/// copy is returned but not attached.
		/// </summary>
		internal XmlElement ImportElement(XmlElement node)
		{
			if(node == null)
				return null;

			return _xmlElement.OwnerDocument.ImportNode(node, true) as XmlElement;
		}


		public ValidatedLicenseData GetData(LicenseContainerEntry entry)
		{
			if(_transform != null)
				return _transform(entry);

			return new ValidatedLicenseData { ContainerEntry = entry };
		}


		public bool Export(XmlWriter w)
		{
			if(!IsValid)
				return false;

			// Saves the whole owning document, including the attributes on the document element
			// such as the shared serial number.
			_xmlElement.OwnerDocument.Save(w);
			return true;
		}


		/// <summary>
		/// Uses the sticky bytes as they are when present, and otherwise the validator's hardware
		/// primary key.
		/// </summary>
		public byte[] ExportObfuscateBytes() => StickyExportBytes ?? Store.Validator.HardwareDetails.PrimaryKey;
		#endregion
	}
}
