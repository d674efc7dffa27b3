using System;
using System.Xml;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Security.Tokens;

namespace Microsoft.Web.Services3.Security 
{
	public sealed class KeyInfoHelper 
	{
		private KeyInfoHelper() {}

		public static XmlElement GetXmlKeyInfo( XmlDocument document, KeyInfo keyInfo )
		{
			if (document == null)
				throw new ArgumentNullException("document");
			if (keyInfo == null)
				throw new ArgumentNullException("keyInfo");

			XmlElement keyInfoElement = document.CreateElement("KeyInfo", SignedXml.XmlDsigNamespaceUrl);
			
			// Add the Id attribute if present.
			if(keyInfo.Id != null)
				keyInfoElement.SetAttribute("Id", keyInfo.Id);

			XmlElement element = null;

			//Go through the clauses. If we come across an STR, add it to the document.
			foreach (KeyInfoClause clause in keyInfo)
			{
				// Token references are built against the target document directly; every other
				// clause produces its own element, which must be imported before it can be
				// appended here.
				if (clause is SecurityTokenReference) 
				{
					// Add the STR
					element = ((SecurityTokenReference)clause).GetXml(document);
					keyInfoElement.AppendChild(element);
				} 
				else 
				{
					element = clause.GetXml();
					keyInfoElement.AppendChild(document.ImportNode(element, true));
				}
			}

			return keyInfoElement;
		}

		/// <summary>
		/// Rebuilds a KeyInfo from its XML form, keeping child element order; non-element children
		/// such as text and comments are skipped.
		/// </summary>
		public static KeyInfo LoadXmlKeyInfo( XmlElement element )
		{
			if (element == null)
				throw new ArgumentNullException("element");

			KeyInfo keyInfo = new KeyInfo();
			XmlElement el = element;			

			// Id attribute /wsu:id is NOT valid and not a field when loading. optional attribute is Id= value=ds:Id
			if ( el.HasAttribute("Id") )
			{
				keyInfo.Id = el.GetAttribute("Id");
			}

			for ( int count = 0; count < el.ChildNodes.Count; count++ )
			{
				XmlElement each = el.ChildNodes[count] as XmlElement;
				if ( each != null )
				{
					// Lookup key is "namespace localname", the form CryptoConfig uses to map XML
					// names to KeyInfoClause types.
					string val = each.NamespaceURI + " " + each.LocalName ;
					if ( val == "http://www.w3.org/2000/09/xmldsig# KeyValue" )
					{
						// we have to know if this is a  ds:KeyValue/ds:RSAKeyValue
						XmlNodeList keyValueElements = each.ChildNodes;
						// Only the first element child of ds:KeyValue is appended, giving a key
						// such as ".../xmldsig# KeyValue/RSAKeyValue"; later children are ignored.
						for ( int count2 = 0; count2 < each.ChildNodes.Count; count2++ )
						{
							XmlElement each2 = each.ChildNodes[count2] as XmlElement;
							if ( each2 != null )
							{
								val += "/" + each2.LocalName;			// assume only type of child of ds:KeyValue can only be a ds:RSAKeyValue
								break;
							}
						}
					}
					KeyInfoClause clause = (KeyInfoClause) CryptoConfig.CreateFromName( val );
					// A name CryptoConfig does not map yields null: a WS-Security token reference
					// gets its own clause type, anything else is kept as a raw KeyInfoNode so no
					// clause is lost.
					if ( clause == null )
					{
						if ( each.NamespaceURI == "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd" && each.LocalName == "SecurityTokenReference" )
						{
							clause = new SecurityTokenReference( each );
						}
						else
						{
							clause = new KeyInfoNode();
							clause.LoadXml( each );
						}
					}
					else
						clause.LoadXml( each );
					keyInfo.AddClause( clause );
				}
			}

			return keyInfo;
		}
	}

}
