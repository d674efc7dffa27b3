/*
 * Shared WCF helpers that turn an exception into a logged, typed fault, derive a hashed string
 * from a host name, and shut down a communication object without throwing.
 */
using System;
using System.ServiceModel;
using System.Runtime.CompilerServices;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common
{
	public class MessageUtilities
	{
		private static readonly Log log = new Log();
		
		/// <summary>
		/// Inlining is disabled so that frame 1 below is the method that called this one; its name
		/// goes into both the log entry and the fault reason.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FaultException<T> NewFaultException<T>(Exception ex) where T : CoreFaultContract, new()
		{
			Exception faultEx = ex;
			
			// A CoreServiceException that has an inner exception is unwrapped, so the fault
			// details describe the underlying error.
			if (ex is CoreServiceException && ex.InnerException != null)
				faultEx = ex.InnerException;

			var stackTrace = new System.Diagnostics.StackFrame(1, false);

			string faultMethod = stackTrace.GetMethod().Name;
			log.Error("Exception caught in method " + faultMethod, faultEx);

			T fault = new T();
			fault.SetFaultDetails(faultEx);

			return new FaultException<T>(fault, new FaultReason(faultMethod + " failed, check fault information."));
		}

        /// <summary>
        /// The result is deterministic: the SHA-1 hash of the host's ASCII bytes, Base64-encoded,
        /// is always 28 characters for a given host.
        /// </summary>
        public static string GetPassword(string host)
        {
            SHA1CryptoServiceProvider provider = new SHA1CryptoServiceProvider();
            return Convert.ToBase64String(provider.ComputeHash(System.Text.Encoding.ASCII.GetBytes(host)));
        }

		public static void ShutdownCommunicationObject(ICommunicationObject communicationObject)
		{
			if (communicationObject == null)
				return;

			// Objects that are closing, closed or faulted are aborted; all others get a graceful
			// Close, with Abort as the fallback if Close throws.
			if (communicationObject.State == CommunicationState.Closing
				|| communicationObject.State == CommunicationState.Closed
				|| communicationObject.State == CommunicationState.Faulted)
			{
				communicationObject.Abort();
				return;
			}

			try
			{
				communicationObject.Close();
			}
			catch
			{
				communicationObject.Abort();
			}

			
		}
	}
}
