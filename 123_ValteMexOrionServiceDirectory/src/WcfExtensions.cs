/*
 * Shuts down a WCF communication object without letting the usual close failures escape. A faulted
 * object is aborted, any other object is closed, and a close that throws a communication or
 * timeout exception falls back to Abort. Each path is traced when tracing is enabled.
 */
using System;
using System.ServiceModel;
using ValteMex.Logging;

namespace ValteMex.Orion.ServiceDirectory
{
    internal static class WcfExtensions
    {
        private static readonly Log Log = new Log();

        public static void SafeShutdown(this ICommunicationObject communicationObject)
        {
            // Checking IsTraceEnabled first avoids building the interpolated messages when tracing
            // is off.
            if (Log.IsTraceEnabled)
                Log.Trace($"Shutting down WCF object '{communicationObject}' in a {communicationObject.State} state.");
            try
            {
                // Close on a faulted object would throw, so that case goes straight to Abort.
                if (communicationObject.State != CommunicationState.Faulted)
                {
                    communicationObject.Close();
                    if (Log.IsTraceEnabled)
                        Log.Trace($"WCF object '{communicationObject}' closed successfully.");
                }
                else
                {
                    communicationObject.Abort();
                    if (Log.IsTraceEnabled)
                        Log.Trace($"WCF object '{communicationObject}' aborted due to its faulted state.");
                }
            }
            catch (CommunicationException communicationException)
            {
                if (Log.IsTraceEnabled)
                    Log.Trace($"Closing WCF object '{communicationObject}' failed with an exception, aborting.", communicationException);
                // CommunicationObjectFaultedException derives from CommunicationException, so a
                // state change between the check and Close is also handled here; other exception
                // types propagate to the caller.
                communicationObject.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                if (Log.IsTraceEnabled)
                    Log.Trace($"Closing WCF object '{communicationObject}' timed out, aborting.", timeoutException);
                communicationObject.Abort();
            }
        }
    }
}
