using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace ValteMex.Orion.Core.Common.Proxy.Hubble
{
	/// <summary>
	/// WCF message inspector class that calls into HubbleDataRecorder if enabled.
	/// </summary>
	/// <seealso cref="ValteMex.Orion.Core.Common.Proxy.Hubble.HubbleDataRecorder"/>
	public class HubbleMessageInspector : IClientMessageInspector, IDispatchMessageInspector
	{
		/// <summary>
		/// Called when a HubbleReply is received.
		/// </summary>
		/// <seealso cref="ValteMex.Orion.Core.Common.Proxy.Hubble.HubbleDataRecorder"/>
		public static event EventHandler<HubbleDataEventArgs> HubbleDataReceived;

		/// <summary>
		/// When set, Hubble data will be gathered from queries.
		/// </summary>
		/// <seealso cref="ValteMex.Orion.Core.Common.Proxy.Hubble.HubbleDataRecorder"/>
		public static bool IsActive { get; set; }

		private static readonly Log log = new Log();

		/// <summary>
		/// Called when a request is initiated by the client.
		/// </summary>
		public object BeforeSendRequest(ref Message request, IClientChannel channel)
		{
			if (IsActive)
			{
				operationName = GetOperationName(request.Headers.Action);
				operationTimer = Stopwatch.StartNew();
				log.DebugFormat("BL call to {0}", operationName);

				// add the request header when sending the request
				MessageHeader requestHeader = MessageHeader.CreateHeader("HubbleRequest", "http://schemas.valtemex.com/2008/Core", new HubbleRequestHeader());
				request.Headers.Add(requestHeader);
				return new Tuple<string, Stopwatch>(operationName, operationTimer);
			}
			return null;
		}

		[ThreadStatic]
		private static Stopwatch operationTimer;

		[ThreadStatic]
		private static string operationName;

		private static readonly Regex operationNameMatcher = new Regex("\\w+/\\w+$", RegexOptions.Compiled);

		private static string GetOperationName(string action)
		{
			var match = operationNameMatcher.Match(action);
			if (match.Success == false)
				return action;

			return match.Value;
		}

		/// <summary>
		/// Called when a request is received by the BL.
		/// Tells the HubbleDataRecorder to begin recording.
		/// </summary>
		public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
		{
			if (HubbleRequestHeader.GetHeaderFromIncomingMessage() != null)
				HubbleDataRecorder.Instance.Activate();

			return null;
		}

		/// <summary>
		/// Called when a reply is going to be sent by the BL.
		/// Tells the HubbleDataRecorder to end recording and adds the recorded data as a message header.
		/// </summary>
		public void BeforeSendReply(ref Message reply, object correlationState)
		{
			if (HubbleRequestHeader.GetHeaderFromIncomingMessage() != null)
			{
				var queries = HubbleDataRecorder.Instance.Deactivate();

				HubbleReplyHeader replyHeader = new HubbleReplyHeader()
				{
					Queries = queries
				};

				// add the reply header when returning a response
				MessageHeader responseHeader = MessageHeader.CreateHeader("HubbleReply", "http://schemas.valtemex.com/2008/Core", replyHeader);
				reply.Headers.Add(responseHeader);
			}
		}

		/// <summary>
		/// Called when the client has received a reply from the BL.
		/// Fires the HubbleDataReceived event when a HubbleReply header is detected.
		/// </summary>
		public void AfterReceiveReply(ref Message reply, object correlationState)
		{
			HubbleReplyHeader replyHeader = HubbleReplyHeader.GetHeaderFromMessage(reply);

			var state = correlationState as Tuple<string, Stopwatch>;

			if (replyHeader != null && HubbleDataReceived != null && state != null)
			{
				state.Item2.Stop();
				HubbleDataReceived(this, new HubbleDataEventArgs()
				{
					Queries = replyHeader.Queries,
					ElapsedTime = state.Item2.Elapsed,
					OperationName = state.Item1
				});
			}
		}
	}
}
