using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.Proxy.Hubble
{
	/// <summary>
	/// Stores Hubble data within a WCF context
	/// </summary>
	internal class HubbleDataRecorder
	{
		/// <summary>
		/// Gets the HubbleDataRecorder for the current WCF context
		/// </summary>
		public static HubbleDataRecorder Instance
		{
			get
			{
				if (OperationContext.Current == null)
					return null; // if there is no WCF context, return null

				object recorder;
				if (!OperationContext.Current.IncomingMessageProperties.TryGetValue("HubbleDataRecorder", out recorder))
				{
					recorder = new HubbleDataRecorder();
					OperationContext.Current.IncomingMessageProperties.Add("HubbleDataRecorder", recorder);
				}

				return (HubbleDataRecorder)recorder;
			}
		}

		/// <summary>
		/// Gets or sets the list of queries recorded within the current context
		/// </summary>
		public List<QueryMetaData> Queries { get; set; }

		/// <summary>
		/// Activates this HubbleDataRecorder.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">HubbleDataRecorder is already active.</exception>
		/// <remarks>
		/// An InvalidOperationException will be thrown if the recorder is already active. 
		/// Activation happens when Hubble requests come in.
		/// </remarks>
		public void Activate()
		{
			if (this.Queries != null)
				throw new System.InvalidOperationException("HubbleDataRecorder is already active.");

			this.Queries = new List<QueryMetaData>();

			if (!activated)
			{
				SqlHelper.SqlExecuted += SqlExecuted;
				activated = true;
			}
		}

		static void SqlExecuted(object sender, SqlExecutedEventArgs e)
		{
			HubbleDataRecorder recorder = HubbleDataRecorder.Instance;
			if (recorder != null && recorder.Queries != null)
			{
				QueryMetaData queryData = new QueryMetaData()
				{
					QueryTime = e.QueryTime,
					Sql = e.Sql,
					SqlParameters = e.SqlParameters,
					StackTrace = e.StackTrace
				};
				recorder.Queries.Add(queryData);
			}
		}

		/// <summary>
		/// Turns off recording for this HubbleDataRecorder.
		/// Returns all the queries recorded after Activate() was called.
		/// </summary>
		public List<QueryMetaData> Deactivate()
		{
			var result = this.Queries;
			this.Queries = null;

			return result;
		}
		static bool activated = false;
	}
}
