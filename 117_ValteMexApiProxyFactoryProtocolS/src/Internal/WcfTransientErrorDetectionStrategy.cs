/*
 * Classifies exceptions for retry: communication failures and timeouts count as transient, while
 * SOAP faults, which derive from CommunicationException, do not, since the service itself
 * answered.
 */
using Microsoft.Practices.TransientFaultHandling;
using System;
using System.ServiceModel;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Internal
{
	/// <summary>
	/// Implementation of <see cref="ITransientErrorDetectionStrategy"/> specific to WCF communication exceptions.
	/// </summary>
	internal class WcfTransientErrorDetectionStrategy : ITransientErrorDetectionStrategy
	{
		public static readonly WcfTransientErrorDetectionStrategy Instance = new WcfTransientErrorDetectionStrategy();
		
		public bool IsTransient(Exception ex)
		{
			return (ex is CommunicationException && !(ex is FaultException)) || ex is TimeoutException;
		}
	}
}
