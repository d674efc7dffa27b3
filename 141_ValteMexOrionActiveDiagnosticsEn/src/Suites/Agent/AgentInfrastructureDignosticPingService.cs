/*
 * Sends an infrastructure ping message to an endpoint through the messaging proxy and turns the
 * outcome into a diagnostic success, warning or failure result. The public Ping labels the target,
 * sends the message with a 15-second timeout, waits 5 seconds before treating the reply as slow,
 * then blocks for the full response. CreateResult checks the response in a fixed order: delivery
 * timeout, any other non-valid status, slowness, empty body, and finally the parsed status text.
 * Exceptions raised along the way become failure results, and the resolution text is chosen by
 * exception type.
 */
using ValteMex.AgentManagement.Messaging.Contract;
using ValteMex.AgentManagement.Messaging.Contract.Exceptions;
using ValteMex.AgentManagement.Messaging.Contract.Subscriptions;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Agent
{
    internal class AgentInfrastructureDignosticPingService : DiagnosticSuite
    {
        /// <summary>
        /// A reply that arrives after this limit is still accepted, but only as a warning.
        /// </summary>
        private static readonly TimeSpan PingWarningTimeout = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Used as the ping message's own timeout and also shown in the timeout failure text as
        /// total milliseconds, which is 15000.
        /// </summary>
        private static readonly TimeSpan PingFailTimeout = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Performs the timed wait on the ping task. TaskWaitProvider forwards it to Task.Wait.
        /// </summary>
        private readonly ITaskWaitProvider _taskWaitProvider;
        /// <summary>
        /// Used as the sender of every ping message this service builds.
        /// </summary>
        private readonly string _messageSenderId;

        internal AgentInfrastructureDignosticPingService(ITaskWaitProvider taskWaitProvider, string messageSenderId)
        {
            _taskWaitProvider = taskWaitProvider;
            _messageSenderId = messageSenderId;
        }

        /// <summary>
        /// Wraps the private overload so that no exception escapes and every failure becomes a
        /// failed result. agents is optional and only improves the label shown in the messages.
        /// </summary>
        internal DiagnosticResult Ping(IMessagingServiceProxy proxy, IMessageSubscriber subscriber, string targetEndpoint, string recipient, IEnumerable<Agent> agents = null)
        {
            // The default label is the endpoint id in single quotes. The catch blocks always
            // report this form, because the friendlier label is built inside the private overload
            // on its own copy of the string.
            var targetEndpointDisplay = $"'{targetEndpoint}'";
            try
            {
                return Ping(proxy, subscriber, targetEndpoint, recipient, agents, targetEndpointDisplay);
            }
            catch (AggregateException e) when (e.InnerExceptions.Any(ie => ie is MessagingServiceProxyConnectionException))
            {
                // Task.Result wraps task faults in AggregateException. The filter selects
                // aggregates that contain a proxy connection error, reports the first such message
                // and gives a general connection resolution that does not name the recipient.
                var result = this.Failure(
                    Resources.AgentInfrastructurePingFailure, e.InnerExceptions.First(ie => ie is MessagingServiceProxyConnectionException).Message);
                result.Resolution = Resources.AgentInfrastructureGeneralConnectionResolution;
                return result;
            }
            catch (Exception e)
            {
                var result = this.Failure(
                Resources.AgentInfrastructurePingFailure, e.Message);
                // Every other exception, including an aggregate without a connection error, gets
                // the resolution that names the recipient and the endpoint.
                result.Resolution = string.Format(Resources.AgentInfrastructureRecipientRunningResolution, recipient, targetEndpointDisplay);
                return result;
            }
        }

        private DiagnosticResult Ping(IMessagingServiceProxy proxy, IMessageSubscriber subscriber, string targetEndpoint, string recipient, IEnumerable<Agent> agents, string targetEndpointDisplay)
        {
            if (agents != null)
            {
                // The comparison is ordinal and case-sensitive against Guid.ToString(), which
                // gives lowercase hyphenated digits, so the endpoint id must use that form to
                // match. With no match, the quoted id stays as the label.
                var agentInfo = agents.FirstOrDefault(ag => ag.Guid.ToString() == targetEndpoint);
                if (agentInfo != null)
                {
                    // For example, an agent named Web01 with Id 7 gives the label 'Web01' (ID: 7).
                    targetEndpointDisplay = $"'{agentInfo.Name}' (ID: {agentInfo.Id})";
                }
            }
            if (targetEndpoint == proxy.GetLocalEndpointId())
            {
                // This is appended to either label form, for example 'Web01' (ID: 7) [local].
                targetEndpointDisplay += " [local]";
            }
            var message = GetPingMessage(targetEndpoint, recipient, PingFailTimeout);
            var pingTask = proxy.SendMessageAndWaitForResponse(message, subscriber, CancellationToken.None);

            // A false return after 5 seconds only marks the reply as slow, and the task keeps
            // running. Task.Wait throws if the task faulted, and the public Ping catches that.
            var responseIsTakingTooLong = !_taskWaitProvider.Wait(pingTask, PingWarningTimeout);
            // Result blocks until the task finishes, with no further limit applied here.
            var response = pingTask.Result;

            return CreateResult(recipient, targetEndpointDisplay, response, responseIsTakingTooLong);
        }

        private DiagnosticResult CreateResult(string recipient, string targetEndpointDisplay, Message response, bool responseIsTakingTooLong)
        {
            // The order of these checks decides the outcome. A delivery timeout or another bad
            // status is a failure even if it came late. Slowness is checked before the body is
            // parsed, so a slow reply whose status is down is reported only as a warning.
            if (response.ResponseStatus == MessageResponseStatus.DeliveryTimeout)
            {
                return CreateTimeoutResult(recipient, targetEndpointDisplay);
            }
            if (response.ResponseStatus != MessageResponseStatus.ValidResponse)
            {
                return CreateNonValidResult(recipient, targetEndpointDisplay, response);
            }
            if (responseIsTakingTooLong)
            {
                return CreateResponseTookTooLongWarningResult(recipient, targetEndpointDisplay);
            }
            // A valid reply with no body counts as success and carries no status or version
            // details.
            if (string.IsNullOrEmpty(response.MessageData))
            {
                return CreateSuccessResultWithoutDetails(recipient, targetEndpointDisplay);
            }
            // Malformed JSON throws here, and the public Ping's catch turns that into a failure.
            var pingResponse = JsonConvert.DeserializeObject<PingResponse>(response.MessageData);
            if (PingResponseIsNotUp(pingResponse))
            {
                return CreateFailedPingResponseResult(recipient, targetEndpointDisplay, pingResponse);
            }
            return CreateSuccessResultWithDetails(recipient, targetEndpointDisplay, pingResponse);
        }

        private DiagnosticResult CreateSuccessResultWithDetails(string recipient, string targetEndpointDisplay, PingResponse pingResponse)
        {
            // The status and version fill the text's placeholders after the recipient and the
            // label.
            return Success(
                Resources.AgentInfrastructurePingStatusSuccess,
                recipient, targetEndpointDisplay, pingResponse.Status, pingResponse.Version.ToString());
        }

        private DiagnosticResult CreateSuccessResultWithoutDetails(string recipient, string targetEndpointDisplay)
        {
            return Success(
                Resources.AgentInfrastructurePingStatusSuccessNoDetails,
                recipient, targetEndpointDisplay);
        }

        private DiagnosticResult CreateTimeoutResult(string recipient, string targetEndpointDisplay)
        {
            // The timeout appears in the text as total milliseconds, 15000 for the 15-second
            // limit.
            var result = Failure(
                    Resources.AgentInfrastructureUnableToPingTimeout, recipient, targetEndpointDisplay, PingFailTimeout.TotalMilliseconds);
            result.Resolution = string.Format(Resources.AgentInfrastructureRecipientRunningResolution, recipient, targetEndpointDisplay);
            return result;
        }

        private DiagnosticResult CreateFailedPingResponseResult(string recipient, string targetEndpointDisplay, PingResponse pingResponse)
        {
            var result = Failure(
                Resources.AgentInfrastructurePingStatusFailure, recipient, targetEndpointDisplay, pingResponse.Status, pingResponse.Version.ToString());
            result.Resolution = string.Format(Resources.AgentInfrastructureRecipientRunningResolution, recipient, targetEndpointDisplay);
            return result;
        }

        private DiagnosticResult CreateResponseTookTooLongWarningResult(string recipient, string targetEndpointDisplay)
        {
            var result = Warning(
                Resources.AgentInfrastructurePingStatusWarning, recipient, targetEndpointDisplay);
            // Uses a fixed resolution that does not name the recipient, unlike the failure
            // results.
            result.Resolution = Resources.ResponseTookTooLongResolution;
            return result;
        }

        private DiagnosticResult CreateNonValidResult(string recipient, string targetEndpointDisplay, Message response)
        {
            // Both the response status and the raw message body are included in the failure text.
            var result = Failure(
                Resources.AgentInfrastructureUnableToPingWithMsg, recipient, targetEndpointDisplay, response.ResponseStatus, response.MessageData);
            result.Resolution = string.Format(Resources.AgentInfrastructureRecipientRunningResolution, recipient, targetEndpointDisplay);
            return result;
        }

        private static bool PingResponseIsNotUp(PingResponse pingResponse)
        {
            // The comparison is ordinal and ignores case, so UP or Up count as up. Any other text,
            // including an empty string, is treated as not up.
            return !pingResponse.Status.Equals(PingResponse.UpStatus, StringComparison.OrdinalIgnoreCase);
        }

        private Message GetPingMessage(string targetEndpoint, string recipient, TimeSpan timeout)
        {
            // The message carries the fixed text infraPing and a null fifth argument. Its Timeout
            // is the 15-second fail limit passed in by Ping.
            return new Message(_messageSenderId, targetEndpoint, recipient, "infraPing", null)
            {
                Timeout = timeout
            };
        }

        /// <summary>
        /// Matches the JSON body of a valid reply, which has status and version keys. Json.NET's
        /// VersionConverter parses the version from its text form into a Version.
        /// </summary>
        [Serializable]
        private class PingResponse
        {
            public const string UpStatus = "up";

            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("version")]
            [JsonConverter(typeof(VersionConverter))]
            public Version Version { get; set; }
        }
    }
}
