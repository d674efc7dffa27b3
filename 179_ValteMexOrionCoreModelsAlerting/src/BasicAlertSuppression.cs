using System;

namespace ValteMex.Orion.Core.Models.Alerting
{
	/// <summary>
	/// One suppression row for a basic alert.
	/// </summary>
	public class BasicAlertSuppression
	{
		/// <summary>
	    /// Id of Orion server or additional AwPoller (Alerting Engine) that is running this alert
	    /// </summary>
		public int EngineID { get; set; }

		/// <summary>
		/// Primary key for table
		/// </summary>
		public int SupID { get; set; }

		/// <summary>
		/// NetObjectID
		/// </summary>
		public string SupNetObject { get; set; }

		/// <summary>
		/// PropertyID Index
		/// </summary>
		public int SupPropertyID { get; set; }

		/// <summary>
		/// Condition
		/// </summary>
		public string SupCondition { get; set; }

		/// <summary>
		/// Description
		/// </summary>
		public string SupDescription { get; set; }
	}
}
