/*
 * Collects SWIS error messages for the current logical call flow. Creating an instance stores it
 * in CallContext as Current, where code further down the same flow can add messages. Disposing it
 * clears that slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

using ValteMex.Data;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Swis
{
    [Serializable]
    public class SwisErrorsContext : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// The AppDomain id in the key gives each domain its own slot.
        /// </summary>
        private static readonly string CallContextName = CreateContextIdentifier();

        private readonly List<ErrorMessage> _errorMessages = new List<ErrorMessage>();

        public SwisErrorsContext()
        {
            // Only one context may be active per flow, and a second one throws until the first is
            // disposed.
            if (Current != null)
            {
                throw new InvalidOperationException("SwisErrorsContext.Current is already set.");
            }
            Current = this;
        }

        public static SwisErrorsContext Current
        {
            get
            {
                return (SwisErrorsContext)CallContext.LogicalGetData(CallContextName);
            }

            private set
            {
                CallContext.LogicalSetData(CallContextName, value);
            }
        }

        public void AddErrorMessages(List<ErrorMessage> errorMessages)
        {
            if (errorMessages == null)
            {
                throw new ArgumentNullException("errorMessages");
            }

            foreach (var errorMessage in errorMessages)
            {
                // A message is kept only if no stored message has the same Context, so the first
                // one per Context wins, even within one batch. A copy is stored, not the original.
                if (_errorMessages.All(error => error.Context != errorMessage.Context))
                {
                    _errorMessages.Add(new ErrorMessage(errorMessage.ErrorType, errorMessage.Context, errorMessage.Message));
                }
            }
        }

        public List<ErrorMessage> GetErrorMessages()
        {
            // Returns the live list, not a copy.
            return _errorMessages;
        }

        public void Dispose()
        {
            Current = null;
        }

        private static string CreateContextIdentifier()
        {
            return "SwisErrorsContext." + AppDomain.CurrentDomain.Id.ToString("D");
        }
    }
}
