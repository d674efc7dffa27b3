/*
 * Exception for alert notification failures, derived from SWException; each constructor passes its
 * message, inner exception or serialization data straight to the base.
 */
namespace ValteMex.Orion.Core.Common.Alerting
{
    using System;
    using System.Runtime.Serialization;
    using ValteMex.Orion.Common;

    [Serializable]
    public class AlertNotificationException : SWException
    {
        #region constructors

        public AlertNotificationException()
        {
        }

        public AlertNotificationException(string exceptionMessage)
            : base(exceptionMessage)
        {
        }

        public AlertNotificationException(string exceptionMessage, Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor needed by the Serializable pattern; it adds no state, so the
        /// base restores everything.
        /// </summary>
        protected AlertNotificationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
