/*
 * Holds one serializable set of settings: a high-availability switch, shutdown and takeover
 * timing, default pool intervals, SMTP connection and sender details, To and Cc recipient lists,
 * and three flags for status-change mail. The constructor seeds defaults and plain get/set
 * properties expose each backing field to the data contract. A Revision number travels with the
 * values. Equals and GetHashCode combine the compared fields with Revision and treat the recipient
 * lists as unordered, so two copies with the same values and revision compare equal and hash
 * alike.
 */
namespace ValteMex.HighAvailability.Contract.Model
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Serialization;

	using ValteMex.Logging;

	[DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model")]
	[Serializable]
	public class GlobalSettings
	{
		/// <summary>
		/// Equals and GetHashCode read these backing fields directly, so a new setting takes part
		/// in comparison only once its field is added to both.
		/// </summary>
		private bool isHighAvailabilityEnabled;
		private TimeSpan shutdownTimeout;
		private TimeSpan intervalTakeoverRetention;
		private TimeSpan defaultPoolIntervalMemberDown;
		private TimeSpan defaultPoolIntervalPoolTask;
		private TimeSpan defaultPoolIntervalSuicideRule;
		private string defaultSmtpServer;
		private bool defaultSmtpServerSslEnable;
		private int defaultSmtpServerPort;
		private string defaultSmtpServerUsername;
		private string defaultSmtpServerPassword;
		private string defaultSmtpServerClientSecret;
		private string defaultSmtpServerClientId;
		private string defaultSmtpServerScope;
		private string defaultSmtpServerAccessTokenUrl;
		private string defaultSmtpServerTenant;
		private string defaultEmailFrom;
		private string defaultEmailSenderName;
		/// <summary>
		/// The recipient lists are kept as whatever sequence the setter receives. Equals sorts them
		/// and GetHashCode enumerates them on every call, so a lazy query is evaluated again each
		/// time.
		/// </summary>
		private IEnumerable<string> defaultEmailTo;
		private IEnumerable<string> defaultEmailCc;
		private bool emailMeOnServerStatusChange;
		private bool emailMeOnFacilityStatusChange;
		private bool emailMeOnResourceStatusChange;

		/// <summary>
		/// DataContractSerializer builds instances without running constructors, so these defaults
		/// apply only to objects created with new. Members that are absent from the data keep type
		/// defaults instead. Fields not set here start at type defaults: SSL off, credentials and
		/// OAuth strings null, mail flags false.
		/// </summary>
		public GlobalSettings()
		{
			IsHighAvailabilityEnabled = true;

			// 1000 ms is one second; takeover retention starts at zero.
			ShutdownTimeout = TimeSpan.FromMilliseconds(1000);
			IntervalTakeoverRetention = TimeSpan.Zero;

			// These defaults are 16, 8 and 13 seconds; ToString shows the member-down value as 16
			// through TotalSeconds.
			DefaultPoolIntervalMemberDown = TimeSpan.FromMilliseconds(16000);
			DefaultPoolIntervalPoolTask = TimeSpan.FromMilliseconds(8000);
			DefaultPoolIntervalSuicideRule = TimeSpan.FromMilliseconds(13000);

			// The server name starts empty rather than null, and port 25 is paired with SSL left
			// false.
			DefaultSmtpServer = string.Empty;
			DefaultSmtpServerPort = 25;

			DefaultEmailFrom = string.Empty;
			DefaultEmailSenderName = string.Empty;
			// Empty sequences rather than null, so Equals can sort both lists directly.
			DefaultEmailTo = Enumerable.Empty<string>();
			DefaultEmailCc = Enumerable.Empty<string>();
		}
		
		[DataMember]
		public bool IsHighAvailabilityEnabled
		{
			get { return this.isHighAvailabilityEnabled; }
			set { this.isHighAvailabilityEnabled = value; }
		}

		[DataMember]
		public TimeSpan ShutdownTimeout
		{
			get { return this.shutdownTimeout; }
			set { this.shutdownTimeout = value; }
		}

		[DataMember]
		public TimeSpan DefaultPoolIntervalMemberDown
		{
			get { return this.defaultPoolIntervalMemberDown; }
			set { this.defaultPoolIntervalMemberDown = value; }
		}

		[DataMember]
		public TimeSpan IntervalTakeoverRetention
		{
			get { return this.intervalTakeoverRetention; }
			set { this.intervalTakeoverRetention = value; }
		}

		[DataMember]
		public TimeSpan DefaultPoolIntervalPoolTask
		{
			get { return this.defaultPoolIntervalPoolTask; }
			set { this.defaultPoolIntervalPoolTask = value; }
		}

		[DataMember]
		public TimeSpan DefaultPoolIntervalSuicideRule
		{
			get { return this.defaultPoolIntervalSuicideRule; }
			set { this.defaultPoolIntervalSuicideRule = value; }
		}

		[DataMember]
		public string DefaultSmtpServer
		{
			get { return this.defaultSmtpServer; }
			set { this.defaultSmtpServer = value; }
		}

		[DataMember]
		public bool DefaultSmtpServerSslEnable
		{
			get { return this.defaultSmtpServerSslEnable; }
			set { this.defaultSmtpServerSslEnable = value; }
		}

		[DataMember]
		public int DefaultSmtpServerPort
		{
			get { return this.defaultSmtpServerPort; }
			set { this.defaultSmtpServerPort = value; }
		}

		[DataMember]
		public string DefaultSmtpServerUsername
		{
			get { return this.defaultSmtpServerUsername; }
			set { this.defaultSmtpServerUsername = value; }
		}

		[DataMember]
		public string DefaultSmtpServerPassword
		{
			get { return this.defaultSmtpServerPassword; }
			set { this.defaultSmtpServerPassword = value; }
		}

		[DataMember]
		public string DefaultSmtpServerClientSecret
		{
			get { return this.defaultSmtpServerClientSecret; }
			set { this.defaultSmtpServerClientSecret = value; }
		}

		[DataMember]
		public string DefaultSmtpServerClientId
		{
			get { return this.defaultSmtpServerClientId; }
			set { this.defaultSmtpServerClientId = value; }
		}

		[DataMember]
		public string DefaultSmtpServerScope
		{
			get { return this.defaultSmtpServerScope; }
			set { this.defaultSmtpServerScope = value; }
		}

		[DataMember]
		public string DefaultSmtpServerAccessTokenUrl
		{
			get { return this.defaultSmtpServerAccessTokenUrl; }
			set { this.defaultSmtpServerAccessTokenUrl = value; }
		}

		[DataMember]
		public string DefaultSmtpServerTenant
		{
			get { return this.defaultSmtpServerTenant; }
			set { this.defaultSmtpServerTenant = value; }
		}

		[DataMember]
		public string DefaultEmailFrom
		{
			get { return this.defaultEmailFrom; }
			set { this.defaultEmailFrom = value; }
		}

		[DataMember]
		public string DefaultEmailSenderName
		{
			get { return this.defaultEmailSenderName; }
			set { this.defaultEmailSenderName = value; }
		}

		/// <summary>
		/// Address order does not affect equality, because Equals sorts both sides before comparing
		/// them.
		/// </summary>
		[DataMember]
		public IEnumerable<string> DefaultEmailTo
		{
			get { return this.defaultEmailTo; }
			set { this.defaultEmailTo = value; }
		}

		[DataMember]
		public IEnumerable<string> DefaultEmailCc
		{
			get { return this.defaultEmailCc; }
			set { this.defaultEmailCc = value; }
		}

		[DataMember]
		public bool EmailMeOnServerStatusChange
		{
			get { return this.emailMeOnServerStatusChange; }
			set { this.emailMeOnServerStatusChange = value; }
		}

		[DataMember]
		public bool EmailMeOnFacilityStatusChange
		{
			get { return this.emailMeOnFacilityStatusChange; }
			set { this.emailMeOnFacilityStatusChange = value; }
		}

		[DataMember]
		public bool EmailMeOnResourceStatusChange
		{
			get { return this.emailMeOnResourceStatusChange; }
			set { this.emailMeOnResourceStatusChange = value; }
		}

		/// <summary>
		/// Revision has no explicit backing field, yet it is compared and hashed, so otherwise
		/// identical settings with revisions 4 and 5 are unequal.
		/// </summary>
		[DataMember]
		public long Revision { get; set; }

		/// <summary>
		/// Prints the runtime type name followed by four values, with the intervals as
		/// TotalSeconds; for example, the 16000 ms default prints as 16 and a zero retention as 0.
		/// </summary>
		public override string ToString()
		{
			return base.ToString() + " IsHighAvailabilityEnabled={0}, DefaultSmtpServer={1}, DefaultPoolIntervalMemberDown={2} sec, IntervalTakeoverRetention={3} sec".SafeFormat(this.IsHighAvailabilityEnabled, this.DefaultSmtpServer, this.DefaultPoolIntervalMemberDown.TotalSeconds, this.IntervalTakeoverRetention.TotalSeconds);
		}

		/// <summary>
		/// Typed comparison reached from Equals(object) only after the null and type checks, so
		/// other is never null here.
		/// </summary>
		protected bool Equals(GlobalSettings other)
		{
			// Strings compare ordinally and case-sensitively, and TimeSpans by ticks. Recipient
			// lists are sorted and then matched element by element, so ["b","a"] equals ["a","b"],
			// but ["a","a"] differs from ["a"] because duplicates count.
			return this.isHighAvailabilityEnabled == other.isHighAvailabilityEnabled
			       && this.shutdownTimeout.Equals(other.shutdownTimeout) 
			       && this.intervalTakeoverRetention.Equals(other.intervalTakeoverRetention) 
			       && this.defaultPoolIntervalMemberDown.Equals(other.defaultPoolIntervalMemberDown)
			       && this.defaultPoolIntervalPoolTask.Equals(other.defaultPoolIntervalPoolTask)
			       && this.defaultPoolIntervalSuicideRule.Equals(other.defaultPoolIntervalSuicideRule)
			       && string.Equals(this.defaultSmtpServer, other.defaultSmtpServer)
			       && this.defaultSmtpServerSslEnable == other.defaultSmtpServerSslEnable
			       && this.defaultSmtpServerPort == other.defaultSmtpServerPort
			       && string.Equals(this.defaultSmtpServerUsername, other.defaultSmtpServerUsername)
			       && string.Equals(this.defaultSmtpServerPassword, other.defaultSmtpServerPassword)
			       && string.Equals(this.defaultEmailFrom, other.defaultEmailFrom)
			       && string.Equals(this.defaultEmailSenderName, other.defaultEmailSenderName)
			       && this.defaultEmailTo.OrderBy(x => x).SequenceEqual(other.defaultEmailTo.OrderBy(x => x))
			       && this.defaultEmailCc.OrderBy(x => x).SequenceEqual(other.defaultEmailCc.OrderBy(x => x))
			       && this.emailMeOnServerStatusChange == other.emailMeOnServerStatusChange
			       && this.emailMeOnFacilityStatusChange == other.emailMeOnFacilityStatusChange
			       && this.emailMeOnResourceStatusChange == other.emailMeOnResourceStatusChange
				   && this.Revision == other.Revision;
		}

		/// <summary>
		/// Null yields false and the same reference yields true. An exact runtime type match is
		/// required, so an instance of a derived type never equals a plain GlobalSettings.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			if (obj.GetType() != this.GetType())
			{
				return false;
			}

			return Equals((GlobalSettings)obj);
		}

		/// <summary>
		/// Mixes each value by multiplying by 397 and then xoring; unchecked lets the products wrap
		/// instead of throwing in a checked build.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = isHighAvailabilityEnabled.GetHashCode();
				hashCode = (hashCode * 397) ^ shutdownTimeout.GetHashCode();
				hashCode = (hashCode * 397) ^ intervalTakeoverRetention.GetHashCode();
				hashCode = (hashCode * 397) ^ defaultPoolIntervalMemberDown.GetHashCode();
				hashCode = (hashCode * 397) ^ defaultPoolIntervalPoolTask.GetHashCode();
				hashCode = (hashCode * 397) ^ defaultPoolIntervalSuicideRule.GetHashCode();
				hashCode = (hashCode * 397) ^ (defaultSmtpServer != null ? defaultSmtpServer.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ defaultSmtpServerSslEnable.GetHashCode();
				// The port is already an int and is mixed in as is.
				hashCode = (hashCode * 397) ^ defaultSmtpServerPort;
				hashCode = (hashCode * 397) ^ (defaultSmtpServerUsername != null ? defaultSmtpServerUsername.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (defaultSmtpServerPassword != null ? defaultSmtpServerPassword.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (defaultEmailFrom != null ? defaultEmailFrom.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (defaultEmailSenderName != null ? defaultEmailSenderName.GetHashCode() : 0);
				// Recipient hashes are summed, which ignores order and so agrees with the sorted
				// comparison in Equals: ["a","b"] and ["b","a"] add the same two hashes. Null
				// entries count as zero.
				hashCode = (hashCode * 397) ^ (defaultEmailTo != null ? defaultEmailTo.Aggregate(0, (h, s) => unchecked(h + (s != null ? s.GetHashCode() : 0))) : 0);
				hashCode = (hashCode * 397) ^ (defaultEmailCc != null ? defaultEmailCc.Aggregate(0, (h, s) => unchecked(h + (s != null ? s.GetHashCode() : 0))) : 0);
				hashCode = (hashCode * 397) ^ emailMeOnServerStatusChange.GetHashCode();
				hashCode = (hashCode * 397) ^ emailMeOnFacilityStatusChange.GetHashCode();
				hashCode = (hashCode * 397) ^ emailMeOnResourceStatusChange.GetHashCode();
				hashCode = (hashCode * 397) ^ this.Revision.GetHashCode();
				return hashCode;
			}
		}
	}
}
