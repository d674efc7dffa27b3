using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.AgentManagement.Messaging.Contract.MessageResponses;

namespace ValteMex.AgentManagement.Messaging.Contract.UnitTesting
{
    /// <summary>
    /// Builds Message instances for tests and fills omitted optional fields with neutral values.
    /// </summary>
    public class UnitTestingHelper
    {
        #region Public static methods

        /// <summary>
        /// Gets properly initialized test-time instance of the message.
        /// </summary>
        /// <param name="messageId">Message id.</param>
        /// <param name="sourceEndpointId">Source endpoint id.</param>
        /// <param name="senderId">Sender id.</param>
        /// <param name="targetEndpointId">Target endpoint id.</param>
        /// <param name="recipientId">Recipient id.</param>
        /// <param name="messageType">Message type.</param>
        /// <param name="messageData">Message data (the body of the message).</param>
        /// <param name="timeout">Message timeout.</param>
        /// <param name="files">List of attached files.</param>
        /// <param name="responseTo">ID of the message, which this message is a response to.</param>
        /// <param name="responseStatus">Response status.</param>
        /// <returns></returns>
        public static Message GetTestMessage(
            Guid messageId,
            string sourceEndpointId,
            string senderId,
            string targetEndpointId,
            string recipientId,
            string messageType,
            string messageData = null,
            TimeSpan? timeout = null,
            IEnumerable<string> files = null,
            Guid? responseTo = null,
            MessageResponseStatus? responseStatus = null)
        {
            // Omitted values become: ResponseTo Guid.Empty, ResponseStatus the enum default,
            // Timeout zero, and Files an empty list, never null. Files are copied with ToList, so
            // later changes to the source sequence do not reach the message.
            var message = new Message(messageId, sourceEndpointId, senderId, targetEndpointId, recipientId, messageType, messageData, false)
            {
                ResponseTo = responseTo ?? Guid.Empty,
                ResponseStatus = responseStatus.GetValueOrDefault(),
                Timeout = timeout ?? TimeSpan.Zero,
                Files = files != null ? files.ToList() : new List<string>()
            };

            return message;
        }

        /// <summary>
        /// Gets the test-time instance of the message that corresponds with specified request message.
        /// </summary>
        /// <param name="messageId">Message id.</param>
        /// <param name="requestMessage">The request message.</param>
        /// <param name="responseStatus">Response status.</param>
        /// <param name="responseData">Response data (the body of the message).</param>
        /// <param name="timeout">Message timeout.</param>
        /// <param name="files">List of attached files.</param>
        /// <returns></returns>
        public static Message GetTestMessageResponse(
            Guid messageId,
            Message requestMessage,
            MessageResponseStatus responseStatus,
            string responseData,
            TimeSpan? timeout = null,
            IEnumerable<string> files = null)
        {
            // Swaps the roles of the request. Its target endpoint and recipient become source and
            // sender, and its source and sender become target and recipient. Message type is kept,
            // ResponseTo is the request id, and Timeout is inherited unless given. requestMessage
            // must not be null.
            var message = new Message(messageId, requestMessage.TargetEndpointId, requestMessage.RecipientId,
                                      requestMessage.SourceEndpointId, requestMessage.SenderId, requestMessage.MessageType, responseData, false)
            {
                ResponseStatus = responseStatus,
                ResponseTo = requestMessage.Id,
                Timeout = timeout ?? requestMessage.Timeout,
                Files = files != null ? files.ToList() : new List<string>()
            };
            return message;
        }

        #endregion
    }
}
