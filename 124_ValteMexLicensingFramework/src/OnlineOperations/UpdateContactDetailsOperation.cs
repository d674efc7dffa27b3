using System;
using System.Net;
using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.LARW;

namespace ValteMex.Licensing.Framework.OnlineOperations
{
	/// <summary>
	/// Class encapsulating single online update registration contact details operation.
	/// </summary>
	internal class UpdateContactDetailsOperation : OnlineOperationBase<UpdateContactDetailsParameters, UpdateContactDetailsResult>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateContactDetailsOperation"/> class.
		/// </summary>
		private UpdateContactDetailsOperation()
		{			
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateContactDetailsOperation"/> class.
		/// </summary>
		/// <param name="factory">The online operation factory.</param>
		public UpdateContactDetailsOperation(OnlineOperationFactory factory)
		{			
		}

		#region IUpdateContactDetailsOperation

		/// <summary>
		/// Begins service client operation of updating license registration contact details.
		/// </summary>
		/// <param name="parameters">The update contact details parameters for the operation.</param>
		/// <param name="serviceClient">Service client to be used for the operation.</param>
		protected override void BeginServiceClientOperation(UpdateContactDetailsParameters parameters, ActivationGen3Service serviceClient)
		{
			var request = GetRequest(parameters);
			// The client is passed as the async state so the callback can call the matching End
			// method on the same instance that started the request.
			serviceClient.BeginUpdateRegistrationContactDetails(request, ServiceClientAsyncCallback, serviceClient);
		}

		/// <summary>
		/// Service client asynchronous callback.
		/// </summary>
		/// <param name="ar">The result of asynchronous operation.</param>
		private void ServiceClientAsyncCallback(IAsyncResult ar)
		{
			try
			{
				var serviceClient = (ActivationGen3Service)ar.AsyncState;
				var response = serviceClient.EndUpdateRegistrationContactDetails(ar);

				// A missing response is reported as Unknown, not as a failure, because the
				// server's verdict is not known.
				if (response == null)
				{
					Logger.Log.Warn("No response received for udpate registration contact details operation.");
					Result.Message = ActivationCommon.TranslateMessage("No response received for udpate registration contact details operation.");
					Result.State = OperationResultState.Unknown;
					return;
				}

				// Only an explicit success from the server marks the operation Success; a reported
				// failure is left as Unknown.
				if (response.Succeeded)
				{
					Logger.Log.DebugFormat("Licensing server indicates update registration contact details operation succeeded");
					Result.State = OperationResultState.Success;
				}
				else
				{
					Logger.Log.DebugFormat("Licensing server indicates update registration contact details operation failed");
					Result.State = response.Succeeded ? OperationResultState.Success : OperationResultState.Unknown;
				}
			}
			catch (WebException ex)
			{
				// WebException is caught before the general handler so transport problems are
				// reported as ConnectionError rather than OperationFailure.
				Result.Message = GetErrorMessage(ex);
				Result.State = OperationResultState.ConnectionError;
			}
			catch (Exception ex)
			{
				Result.Message = GetErrorMessage(ex);
				Result.State = OperationResultState.OperationFailure;
			}
			finally
			{
				// The finally block also runs on the early return for a null response, so the
				// caller's callback is always invoked once, with IsCompleted set before it runs.
				AsyncResult.IsCompleted = true;
				AsyncCallback(AsyncResult);
			}
		}

		/// <summary>
		/// Gets the online request based on the operation parameters.
		/// </summary>
		/// <param name="parameters">The operation parameters.</param>
		/// <returns>The online request corresponding to operation parameters.</returns>
		private UpdateContactDetailsGen3Request GetRequest(UpdateContactDetailsParameters parameters)
		{
			// Fields are copied one to one with no validation; null values go to the service as
			// they are.
			return new UpdateContactDetailsGen3Request
			{
				ActivationKey = parameters.ActivationKey,
				MachineId = parameters.MachineId,
				ContactName = parameters.ContactName,
				ContactEmail = parameters.ContactEmail,
				ContactPhone = parameters.ContactPhone,
			};
		}
		#endregion
	}
}
