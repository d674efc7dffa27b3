/*
 * Shuts down a WCF communication object without throwing for the usual close failures. A working
 * object is closed gracefully, a faulted one is aborted, and a close that fails with a
 * communication error or a timeout falls back to abort. Log messages are built only when trace
 * logging is enabled.
 */
using System.ServiceModel;
using ValteMex.Logging;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Internal
{
    internal static class WcfExtensions
    {
        private static readonly Log Log = new Log();
        
        // Always safe to call & cleanup independent of object current state
        public static void SafeShutdown(this ICommunicationObject communicationObject)
        {
            if (Log.IsTraceEnabled)
            {
                Log.Trace($"Shutting down WCF object '{communicationObject}' in a {communicationObject.State} state.");
            }

            // Exceptions other than CommunicationException and TimeoutException are not caught and
            // reach the caller.
            try
            {
                // Calling Close on a faulted object throws, so a faulted object goes straight to
                // Abort.
                if (communicationObject.State != CommunicationState.Faulted)
                {
                    communicationObject.Close();
                    if (Log.IsTraceEnabled)
                    {
                        Log.Trace($"WCF object '{communicationObject}' closed successfully.");
                    }
                }
                else
                {
                    communicationObject.Abort();
                    if (Log.IsTraceEnabled)
                    {
                        Log.Trace($"WCF object '{communicationObject}' aborted due to its faulted state.");
                    }
                }
            }
            catch (CommunicationException ex)
            {
                if (Log.IsTraceEnabled)
                {
                    Log.Trace($"Closing WCF object '{communicationObject}' failed with an exception, aborting.", ex);
                }

                // Abort tears the object down immediately without waiting for pending work, so
                // cleanup still completes after the failed close.
                communicationObject.Abort();
            }
            catch (System.TimeoutException timeoutException)
            {
                if (Log.IsTraceEnabled)
                {
                    Log.Trace($"Closing WCF object '{communicationObject}' timed out, aborting.", timeoutException);
                }

                communicationObject.Abort();
            }
        }
    }
}
