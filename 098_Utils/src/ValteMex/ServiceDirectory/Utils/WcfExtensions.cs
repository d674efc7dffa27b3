/*
 * Shuts down a WCF communication object without letting the usual close failures escape. Null is
 * ignored and a faulted object is aborted. Any other object is closed with a zero timeout, falling
 * back to Abort if that throws a CommunicationException or TimeoutException.
 */
namespace ValteMex.ServiceDirectory.Utils
{
    using System;
    using System.ServiceModel;

    public static class WcfExtensions
    {
        public static void SafeDispose(this ICommunicationObject communicationObject)
        {
            if (communicationObject == null)
            {
                return;
            }

            try
            {
                if (communicationObject.State != CommunicationState.Faulted)
                {
                    communicationObject.Close(TimeSpan.Zero);
                }
                else
                {
                    communicationObject.Abort();
                }
            }
            catch (CommunicationException)
            {
                communicationObject.Abort();
            }
            catch (TimeoutException)
            {
                communicationObject.Abort();
            }
        }
    }
}
