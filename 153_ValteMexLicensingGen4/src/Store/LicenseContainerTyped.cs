/*
 * Represents one license-type element inside a container; the element's local name, parsed as a
 * LicenseType ignoring case, decides whether it is valid. Child entries are read lazily into a
 * cached list: CDATA children become legacy entries and element children become regular ones. Add
 * appends to both the XML and that list, so the list must be built first. DowngradeToLegacy resets
 * version bytes in the parent's serial number and collapses the element to the CDATA payload of
 * its first child.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;


namespace ValteMex.Licensing.Gen4.Store
{
	public class LicenseContainerTyped
	{
		private static readonly Log _log = new Log();

		private bool? _isValid;
		private LicenseType? _licenseType;
		private List<LicenseContainerEntry> _entries;


		#region Public properties
		public LicenseContainer Parent { get; private set; }
		public bool IsValid => _isValid ?? Init()._isValid ?? false;


		internal XmlElement XmlElement { get; private set; }


		public DateTime? LastAccess {
			// Uses the same invariant-culture parse as the other date attributes; absent or
			// unreadable text gives null.
			get => IsValid ? XmlElement?.GetAttribute("lastAccess") is string @string &&
				!string.IsNullOrEmpty(@string) &&
				DateTime.TryParse(@string, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime result) ?
				result : (DateTime?)null : null;

			set {
				if(value == null)
					throw new ArgumentNullException("value");

				if(!IsValid)
					return;

				XmlElement.SetAttribute("lastAccess", value.Value.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
			}
		}


		public LicenseType? LicenseType {
			get => Init()._licenseType;
		}


		[NotNull]
		public IEnumerable<LicenseContainerEntry> Children => _entries ?? (_entries = GetChildren().ToList());
		#endregion

		#region Private methods
		public LicenseContainerTyped(LicenseContainer parent, XmlElement element)
		{
			XmlElement = element;
			Parent = parent;
		}


		/// <summary>
		/// The legacy form is exactly one child, and that child is a CDATA section.
		/// </summary>
		public bool IsLegacy => IsValid && XmlElement.ChildNodes.Count == 1 && XmlElement.FirstChild.NodeType == XmlNodeType.CDATA;


		private LicenseContainerTyped Init()
		{
			if(_isValid != null)
				return this;
			_isValid = false;

			if(XmlElement == null)
				return this;

			// A name such as commercial maps to the enum ignoring case; an unknown name leaves the
			// element invalid and LicenseType null.
			if(!Enum.TryParse(XmlElement.LocalName, true, out LicenseType result))
				return this;

			_licenseType = result;
			_isValid = true;
			return this;
		}


		private IEnumerable<LicenseContainerEntry> GetChildren()
		{
			if(!IsValid)
				yield break;

			// CDATA children become legacy entries and element children become regular entries;
			// text, comments and other nodes are dropped, as are entries that report themselves
			// invalid.
			foreach(XmlNode x in XmlElement.ChildNodes.OfType<XmlNode>()) {
				if(!(x is XmlElement)) {
					if(x is XmlCDataSection n2) {
						LicenseContainerLegacyEntry c2 = new LicenseContainerLegacyEntry(this, n2);
						if(c2.IsValid)
							yield return c2;
					}
				} else {
					LicenseContainerEntry c1 = new LicenseContainerEntry(this, x);
					if(c1.IsValid)
						yield return c1;
				}
			}
		}


		/// <summary>
		/// Clearing the cache makes the next read of Children rescan the XML.
		/// </summary>
		public void InvalidateCachedEntries()
		{
			if(!IsValid)
				return;

			_entries = null;
		}


		public LicenseContainerEntry Find(uint familyId)
		{
			return Children.FirstOrDefault<LicenseContainerEntry>((LicenseContainerEntry x) => x.FamilyId == familyId);
		}


		public LicenseContainerEntry Add(uint familyId, byte[] data, DateTime? installDate = null)
		{
			if(!IsValid)
				return null;

			installDate = installDate ?? DateTime.Now.AllowTests();

			var kids = Children; // force init of generated children, else we'll add into a void.

			// The element is named FamilyID- followed by the decimal id, for example FamilyID-42.
			XmlElement xmlElement = XmlElement.OwnerDocument.CreateElement(string.Format($"FamilyID-{familyId}"));
			XmlElement.AppendChild(xmlElement);

			LicenseContainerEntry licenseContainerEntry = new LicenseContainerEntry(this, xmlElement) {
				InstallDate = installDate,
				DataAsBytes = data
			};
			_entries.Add(licenseContainerEntry);
			return licenseContainerEntry;
		}

		public bool DowngradeToLegacy(LicenseContainer container)
		{
			// Only a valid, non-legacy element with two or more children can be downgraded.
			if(!IsValid || IsLegacy || XmlElement.ChildNodes.Count <= 1)
				return false;

			if(container.Find(Models.LicenseType.Commercial)?.Children.Any() == true) // cannot downgrade if a commercial container already exists.
				return false;

			var bytes = container.SerialNumberAsBytes; // set version bytes back to 1
			if(bytes == null)
				return false;

			// The first and last bytes are set to 1 and written back as Base64 through
			// SerialNumber.
			bytes[0] = 1;
			bytes[bytes.Length - 1] = 1;
			container.SerialNumber = Convert.ToBase64String(bytes);

			LicenseContainerEntry child = new LicenseContainerEntry(this, XmlElement.FirstChild);
			// LastAccess takes the first entry's install date, or the current time when it has
			// none.
			LastAccess = child.InstallDate ?? DateTime.Now.AllowTests();

			var firstChild = XmlElement.FirstChild;
			// The payload is the CDATA inside the first child element; removing all children and
			// appending it leaves the single-CDATA legacy shape, or an empty element if there was
			// no such CDATA.
			var legacyChild = firstChild.FirstChild as XmlCDataSection;

			while(XmlElement.FirstChild != null)
				XmlElement.RemoveChild(XmlElement.FirstChild);

			if(legacyChild != null)
				XmlElement.AppendChild(legacyChild);

			return true;
		}


		public void DetachChild(LicenseContainerEntry entry, XmlNode node)
		{
			if(entry == null)
				return;

			// The XML node is removed only when the entry was in the cached list, so nothing is
			// removed before Children has been read.
			if(_entries?.Remove(entry) == true)
				XmlElement.RemoveChild(node);
		}


		public void Detach()
		{
			Parent?.DetachChild(this, XmlElement);
			Parent = null;
			// After detaching, the object reports itself invalid.
			_isValid = false;
		}
		#endregion
	}
}
