namespace ValteMex.AgentManagement.Messaging.Contract
{
	using global::ValteMex.Logging;
	using System;
	using System.Runtime.Serialization;
	using System.ServiceModel;

	using ValteMex.AgentManagement.Messaging.Contract.Exceptions;

    /// <summary>
	/// Represents information that can be sent to consumer of remote command, when operation fails.
	/// </summary>
	[DataContract(Name = "MessagingFaultContract", Namespace = WcfNamespaces.Messaging)]
	public class MessagingFaultContract
	{
		[DataMember(Name = "Message")]
		private string _message;

		[DataMember(Name = "FaultType")]
		private MessagingFaultType _faultType;

		[DataMember(Name = "StackTrace")]
		private string _stackTrace;

		[DataMember(Name = "FaultParameter")]
		private string _faultParameter;

		/// <summary>
		/// This is static and not a data member, so it is never sent across the wire.
		/// </summary>
		private static readonly Log _log = new Log();

		/// <summary>
		/// Gets the exception message.
		/// </summary>
		public string Message
		{
			get { return this._message; }
		}

		/// <summary>
		/// Gets the message parameter.
		/// </summary>
		/// <remarks>
		/// This value may be <see langword="null"/>, depending on the <see cref="FaultType"/>.
		/// </remarks>
		public string FaultParameter
		{
			get { return this._faultParameter; }
		}

		/// <summary>
		/// Gets or sets the <see cref="MessagingFaultType"/> of the fault.
		/// </summary>
		public MessagingFaultType FaultType
		{
			get { return _faultType; }
			set { _faultType = value; }
		}

		/// <summary>
		/// Gets the string representation of exception stack trace.
		/// </summary>
		public string StackTrace
		{
			get { return this._stackTrace; }
		}

		//
		// Summary:
		//     Sets details about the fault given an exception.
		//
		// Parameters:
		//   ex:
		//     The exception.
		public virtual void SetFaultDetails(Exception ex)
		{
			this.SetExceptionInfo(MessagingFaultType.Unknown, ex);
		}

		/// <summary>
		/// A null exception throws NullReferenceException here, because SetFaultDetails does no
		/// null check of its own.
		/// </summary>
		private void SetExceptionInfo(MessagingFaultType faultType, Exception ex)
		{
			this._faultType = faultType;
			this._message = ex.Message;
			this._stackTrace = ex.StackTrace;

			// Only these two exception types fill FaultParameter. For every other exception it
			// stays null.
			if (ex is UnknownEndpointException)
				this._faultParameter = ((UnknownEndpointException)ex).EndpointId;
			else if (ex is UnknownRecipientException)
				this._faultParameter = ((UnknownRecipientException)ex).RecipientId;
		}

		/// <summary>
		/// Creates and initializes a new <see cref="FaultException{MessagingFaultContract}"/>.
		/// </summary>
		/// <param name="ex">The exception.</param>
		/// <param name="faultType">Type of the fault.</param>
		/// <returns>The newly created <see cref="FaultException{MessagingFaultContract}"/>.</returns>
		public static FaultException<MessagingFaultContract> NewFaultException(Exception ex, MessagingFaultType faultType)
		{
			if (ex == null)
				throw new ArgumentNullException("ex");

			Exception innerException = ex;

			// Frame 1 is the method that called NewFaultException, so operationName is the
			// caller's name. Calling this through an extra helper method would report the helper's
			// name instead.
			System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(1);
			System.Reflection.MethodBase method = frame.GetMethod();

			string operationName = method.Name;

			MessagingFaultContract faultContract = new MessagingFaultContract();
			// SetFaultDetails sets the type to Unknown, so the requested type must be assigned
			// after it. An override that sets its own type is overwritten here.
			faultContract.SetFaultDetails(innerException);
			faultContract.FaultType = faultType;

			_log.Error("Exception caught in method " + operationName, innerException);
			// The reason text carries only the operation name. Details travel in the contract.
			return new FaultException<MessagingFaultContract>(faultContract, new FaultReason(operationName + " failed, check fault information."));
		}
	}
}
