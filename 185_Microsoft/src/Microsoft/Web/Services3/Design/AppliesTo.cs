using System;
using System.Xml;
using Microsoft.Web.Services3.Addressing;
using Microsoft.Web.Services3.Xml;

namespace Microsoft.Web.Services3.Design
{
	/// <summary>
	/// Summary for AppliesTo.
	/// </summary>
	public class AppliesTo : IXmlElement
	{
		#region Public properties & methods
		/// <summary>
		/// Converts an AppliesTo to the address of its endpoint reference.
		/// </summary>
		/// <param name="obj">A AppliesTo object.</param>
		public static implicit operator Uri(AppliesTo obj)
		{
			if (obj == null)
			{
				return null;
			}

			// This throws if the instance has no endpoint reference. A loaded instance always has
			// one, because LoadXml calls CheckValid.
			return obj.EndpointReference.Address.Value;
		}

		/// <summary>
		/// Converts a Uri to an AppliesTo.
		/// </summary>
		/// <param name="obj">A Uri object.</param>
		public static implicit operator AppliesTo(Uri obj)
		{
			return new AppliesTo(obj);
		}

		/// <summary>
		/// Converts a string address to an AppliesTo.
		/// </summary>
		/// <param name="obj">A string address.</param>
		public static implicit operator AppliesTo(string obj)
		{
			// A string that is not a valid absolute URI makes the Uri constructor throw here.
			return new AppliesTo(new Uri(obj));
		}

		/// <overloads>
		/// Constructs AppliesTo.
		/// </overloads>
		/// <summary>
		/// Constructs a new AppliesTo for the given endpoint reference.
		/// </summary>
		/// <param name="address">An address, which should be a URI.</param>
		public AppliesTo(Uri address)
		{
			_endpointReference = new EndpointReference(address);
		}

		/// <summary>
		/// Constructs a new AppliesTo for the given endpoint reference.
		/// </summary>
		/// <param name="endpointReference">An endpoint reference.</param>
		public AppliesTo(EndpointReference endpointReference)
		{
			if (endpointReference == null)
			{
				throw new ArgumentNullException("endpointReference");
			}
			// The given reference is copied, so later changes to the caller's object do not affect
			// this instance.
			_endpointReference = new EndpointReference(endpointReference);
		}

		/// <summary>
		/// Constructs a new AppliesTo for the given endpoint reference.
		/// </summary>
		/// <param name="address">An address, which should be a URI.</param>
		public AppliesTo(string address)
		{
			if (address == null)
			{
				throw new ArgumentNullException("address");
			}
			_endpointReference = new EndpointReference(new Uri(address));
		}

		/// <summary>
		/// Constructs a new AppliesTo for the given XML element.
		/// </summary>
		/// <param name="element">An XML element.</param>
		public AppliesTo(XmlElement element)
		{
			LoadXml(element);
		}

		private void CheckValid()
		{
			if (null == _endpointReference)
			{
				throw new InvalidOperationException(SR.GetString("WSE470"));
			}
		}


		/// <summary>
		/// Gets the endpoint reference.
		/// </summary>
		public EndpointReference EndpointReference
		{
			get
			{
				return _endpointReference;
			}
		}

		/// <summary>
		/// Returns true if the policy is equal to the given object.
		/// </summary>
		/// <param name="obj">An object.</param>
		public override bool Equals(object obj)
		{
			if (obj == null ||
				!(obj is AppliesTo))
			{
				return false;
			}

			AppliesTo appliesTo = obj as AppliesTo;
			// Equality and the hash code depend only on the endpoint reference, so the two must
			// stay consistent whenever either changes.
			return appliesTo._endpointReference.Equals(_endpointReference);
		}

		/// <summary>
		/// Returns this object's hash code.
		/// </summary>
		public override int GetHashCode()
		{
			return _endpointReference.GetHashCode();
		}

		/// <summary>
		/// Returns an XML representaion of this object.
		/// </summary>
		/// <param name="document">An owner document for the element being created.</param>
		public XmlElement GetXml(XmlDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			XmlElement xmlAppliesTo = document.CreateElement("wsp",
				"AppliesTo", "http://schemas.xmlsoap.org/ws/2004/09/policy");

			if (null != _endpointReference)
			{
				xmlAppliesTo.AppendChild(_endpointReference.GetXml(document));
			}

			return xmlAppliesTo;
		}

		/// <summary>
		/// Load a AppliesTo element.
		/// </summary>
		/// <param name="element">An AppliesTo element.</param>
		public void LoadXml(XmlElement element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			// check if the element is AppliesTo
			if ((element.LocalName != "AppliesTo") ||
				(element.NamespaceURI != "http://schemas.xmlsoap.org/ws/2004/09/policy"))
			{
				throw new ArgumentException(SR.GetString("WSE002", "AppliesTo", element.LocalName, element.NamespaceURI));
			}

			// The field is cleared before loading, so a document without an EndpointReference
			// child fails CheckValid and no old value is kept. If there are several children, the
			// last one wins.
			_endpointReference = null;

			if (element.HasChildNodes)
			{
				foreach (XmlNode node in element.ChildNodes)
				{
					XmlElement child = node as XmlElement;
					if (null != child)
					{
						switch (child.LocalName)
						{
							case "EndpointReference":
								{
									// Children are matched by local name only, so an
									// EndpointReference element in any namespace is accepted.
									_endpointReference = new EndpointReference(child);
									break;
								}
						}
					}
				}
			}

			CheckValid();
		}

		#endregion Public methods

		#region Private fields
		private EndpointReference _endpointReference;
		#endregion Private fields
	}
}
