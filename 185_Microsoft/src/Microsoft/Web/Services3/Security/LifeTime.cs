using System;
using System.Xml;
using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Xml;
using Microsoft.Web.Services3.Security.Utility;

namespace Microsoft.Web.Services3.Security
{
	/// <summary>
	/// Validity window of a token: a missing Created means no start bound and a missing Expires
	/// means no end bound.
	/// </summary>
	public class LifeTime : IXmlElement
	{
		Created _created;
		Expires _expires;

		/// <summary>
		/// Constructs a new <b>Lifetime</b> that defines expiration starting
		/// at the current local time and ending <paramref name="ttlInSeconds"/>
		/// seconds later (based at UTC).
		/// </summary>
		/// <param name="ttlInSeconds">
		/// Time To Live (in seconds). The NEW LIFETIME will expire this many seconds
		/// after the time at which it is constructed (and emitted). One may specify
		/// a value of <b>-1</b> to indicate a non-expiring lifetime.
		/// </param>
		public LifeTime(long ttlInSeconds)
		{
			// -1 is the only negative value accepted and means the lifetime never expires, so no
			// Expires is stored.
			if (ttlInSeconds < 0  &&  ttlInSeconds != -1)
				throw new ArgumentException(SR.GetString("WSE060"), "TtlInSeconds");
			// Created is left unset here, so Created reads as DateTime.MinValue and only the
			// expiry bounds the window.
			if (ttlInSeconds != -1)
				this._expires = new Expires(DateTime.Now, ttlInSeconds);
		}

		/// <summary>
		/// Constructs a new <b>Lifetime</b> that defines expiration starting
		/// at the specified local time (which is internally treated as UTC) and ending
		/// <paramref name="ttlInSeconds"/> seconds later (based at UTC).
		/// </summary>
		/// <param name="created">
		/// The <em>local</em> (not UTC) time this NEW LIFETIME starts being valid
		/// ending <paramref name="ttlInSeconds"/> seconds later.
		/// </param>
		/// <param name="ttlInSeconds">
		/// Time To Live (in seconds). The NEW LIFETIME will expire this many seconds
		/// after the time specified by <paramref name="created"/> (rebased to UTC).
		/// One may specify a value of <b>-1</b> to indicate a non-expiring lifetime.
		/// </param>
		public LifeTime(DateTime created, long ttlInSeconds)
		{
			if (ttlInSeconds < 0  &&  ttlInSeconds != -1)
				throw new ArgumentException(SR.GetString("WSE060"), "TtlInSeconds");
			this._created = new Created(created);
			if (ttlInSeconds != -1)
				this._expires = new Expires(created, ttlInSeconds);
		}

		/// <summary>
		/// Constructs a new <b>Lifetime</b> that defines expiration starting
		/// at the current time and expiring at the specified local time (which is rebased to UTC).
		/// </summary>
		/// <param name="expires">
		/// The <em>local</em> (not UTC) time never to be valid again.
		/// </param>
		public LifeTime(DateTime expires)
		{
			// DateTime.MaxValue is exempt from the past check so it can express "never expires".
			if ( expires != System.DateTime.MaxValue )
				if (DateTime.Now.CompareTo(expires) > 0) throw new ArgumentException(SR.GetString("WSE2248"), "expires");
			this._expires = new Expires(expires);
		}

		/// <summary>
		/// Constructs a new <b>Lifetime</b> that defines expiration starting
		/// at the specified local time (rebased to UTC) and expiring at the specified local time (which is rebased to UTC).
		/// </summary>
		/// <param name="created">
		/// The <em>local</em> (not UTC) time this NEW LIFETIME starts being valid.
		/// </param>
		/// <param name="expires">
		/// The <em>local</em> (not UTC) time never to be valid again.
		/// </param>
		public LifeTime(DateTime created, DateTime expires)
		{
			if ( expires != System.DateTime.MaxValue )
				if (System.DateTime.Now.CompareTo(expires) > 0) throw new ArgumentException(SR.GetString("WSE2248"), "expires");
			// Equal times are accepted; only created later than expires is rejected.
			if (created.CompareTo(expires) > 0) throw new ArgumentException(SR.GetString("WSE2249"), "expires");
			this._created = new Created(created);
			this._expires = new Expires(expires);
		}

		/// <summary>
		/// Constructs a new <b>Lifetime</b> Object from a
		/// <seealso cref="System.Xml.XmlElement"/> that is the lifetime of a
		/// <b>Timestamp</b> element from the &lt;Security&gt; header.
		/// </summary>
		public LifeTime(XmlElement element)
		{
			LoadXml(element);
		}

		/// <summary>
		/// The <b>Lifetime</b>'s creation time, expressed in DateTime format.
		/// </summary>
		public DateTime Created
		{
			get
			{
				// MinValue and MaxValue stand for a missing bound, so callers can compare without
				// null checks.
				if (this._created == null) return DateTime.MinValue;
				return this._created.Value;
			}
		}

		/// <summary>
		/// The Lifetime's expiring time, expressed in DateTime format.
		/// </summary>
		public DateTime Expires
		{
			get
			{
				// For example, new LifeTime(-1) reports Expires as DateTime.MaxValue.
				if (this._expires == null) return DateTime.MaxValue;
				return this._expires.Value;
			}
		}

		/// <summary>
		/// <b>Lifetime</b> instances are regarded as current if they are NOT
		/// post-dated and NOT expired.  Post-dated instances are those with
		/// <see cref="Created"/> times that have not yet occurred. Expired
		/// instances are those with <see cref="Expires"/> times that have
		/// already occured.
		/// </summary>
		/// <remarks>
		/// Lifetimes with both a creation and an expiration time is considered
		/// current if those two times bound the current instant. Lifetimes may
		/// have no creation time but an expiration time.
		/// </remarks>
		public bool IsCurrent
		{
			get
			{
				// A missing bound never makes the lifetime non-current; with neither bound it is
				// always current.
				return (this._created == null || !this._created.IsPostDated())
					&& (this._expires == null || !this._expires.IsExpired());
			}
		}

		/// <summary>
		/// <b>Lifetime</b> instances are regarded as expired if they have
		/// an expiration time that has already occurred.
		/// </summary>
		public bool IsExpired
		{
			get
			{
				// A lifetime without an expiry is never expired, even if it is post-dated.
				return (this._expires != null && this._expires.IsExpired());
			}
		}

		public XmlElement GetXml(XmlDocument document)
		{
			if (document == null) throw new ArgumentNullException("document");
			// <wst:Lifetime>
			XmlElement element = null;
			element = document.CreateElement("wst", "Lifetime", "http://schemas.xmlsoap.org/ws/2005/02/trust");
			// <wst:Lifetime><wsu:Created>
			if (this._created != null && this._created.Value != DateTime.MinValue) element.AppendChild(this._created.GetXml(document));
			// <wst:Lifetime><wsu:Expires>
			if (this._expires != null && this._expires.Value != DateTime.MaxValue) element.AppendChild(this._expires.GetXml(document));
			// </wst:Lifetime>
			return element;
		}

		public void LoadXml(XmlElement element)
		{
			if (element == null) throw new ArgumentNullException("element");
			if (element.LocalName != "Lifetime"  ||  element.NamespaceURI != "http://schemas.xmlsoap.org/ws/2005/02/trust") throw new ArgumentException(SR.GetString("WSE002", "Lifetime", element.LocalName, element.NamespaceURI));
			// Both fields are reset first so reloading an instance cannot keep values from earlier
			// XML, and so the duplicate checks below see only this element's children.
			this._created = null;
			this._expires = null;
			if (element.HasChildNodes)
			{
				foreach (XmlNode node in element.ChildNodes)
				{
					XmlElement child = node as XmlElement;
					if (child != null)
					{
						if (child.NamespaceURI == "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd")
						{
							switch (child.LocalName)
							{
								case "Created":
									// Each of Created and Expires may appear at most once; a
									// second occurrence throws rather than overwriting the first.
									if (this._created != null) throw new InvalidOperationException(SR.GetString("WSE001", "Lifetime", "Created"));
									this._created = new Created(child);
									break;
								case "Expires":
									if (this._expires != null) throw new InvalidOperationException(SR.GetString("WSE001", "Lifetime", "Expires"));
									this._expires = new Expires(child);
									break;
								default:
									// Any element outside the wsu namespace, or any wsu name other
									// than Created and Expires, is rejected; text and comment
									// nodes are ignored.
									throw new ArgumentException(SR.GetString("WSE705", child.LocalName));
							}
						}
						else
						{
							throw new ArgumentException(SR.GetString("WSE705", child.LocalName));
						}
					}
				}
			}
			// The order check runs only when both bounds are present; loading does not reject a
			// window that lies entirely in the past.
			if (this._created != null  &&  this._expires != null)
			{
				DateTime secondsResol_C = this._created.Value;
				// The message appends both times as UTC with second precision, for example
				// "2004-01-01T10:00:00Z".
				if (secondsResol_C.CompareTo(this._expires.Value) > 0) throw new ArgumentException(SR.GetString("WSE2251")
					+ XmlConvert.ToString(Created.ToUniversalTime(), "yyyy-MM-ddTHH:mm:ssZ")
					+ ". Expires: "
					+ XmlConvert.ToString(Expires.ToUniversalTime(), "yyyy-MM-ddTHH:mm:ssZ"));
			}
		}
	}
}
