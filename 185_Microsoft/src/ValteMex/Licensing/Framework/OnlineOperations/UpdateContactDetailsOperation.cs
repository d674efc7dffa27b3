/*
 * Sends a contact details update to the activation service asynchronously and turns the reply into
 * the operation result. BeginServiceClientOperation builds the request from the parameters and
 * starts the Begin call. It passes the service client as the async state so the callback can
 * finish the call on the same client. The callback maps a null response to Unknown, the success
 * flag to Success or Failure, a WebException to ConnectionError and any other exception to
 * OperationFailure. On every path it then marks the operation complete and invokes the stored
 * callback.
 */
using System;
using System.Net;
using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.LARW;

namespace ValteMex.Licensing.Framework.OnlineOperations
{
    internal class UpdateContactDetailsOperation : OnlineOperationBase<UpdateContactDetailsParameters, UpdateContactDetailsResult>
    {
        private UpdateContactDetailsOperation()
        {
        }

        public UpdateContactDetailsOperation(OnlineOperationFactory factory)
        {
        }

        protected override void BeginServiceClientOperation(UpdateContactDetailsParameters parameters,
                                                            ActivationGen3Service serviceClient)
        {
            UpdateContactDetailsGen3Request request = GetRequest(parameters);
            // The client itself travels as the async state, which is how
            // ServiceClientAsyncCallback gets back the object it must call the matching End method
            // on.
            serviceClient.BeginUpdateRegistrationContactDetails(request, ServiceClientAsyncCallback,
                                                                serviceClient);
        }

        private void ServiceClientAsyncCallback(IAsyncResult ar)
        {
            try
            {
                var serviceClient = (ActivationGen3Service)ar.AsyncState;
                // A failure of the remote call surfaces from this End call, so it is mapped by the
                // catch blocks below rather than escaping the callback.
                UpdateContactDetailsGen3Response response = serviceClient.EndUpdateRegistrationContactDetails(ar);
                if (response == null)
                {
                    Logger.Log.Warn("No response received for udpate registration contact details operation.");
                    Result.Message = ActivationCommon.TranslateMessage("No response received for udpate registration contact details operation.");
                    Result.State = OperationResultState.Unknown;
                    // Returning here still runs the finally block, so the caller is notified even
                    // when no response arrived.
                    return;
                }

                if (response.Succeeded)
                {
                    Logger.Log.DebugFormat("Licensing server indicates update registration contact details operation succeeded");
                    Result.State = (OperationResultState.Success);
                }
                else
                {
                    Logger.Log.DebugFormat("Licensing server indicates update registration contact details operation failed");
                    Result.State = response.Succeeded ? OperationResultState.Success : (OperationResultState.Failure);
                }
            }
            catch (WebException ex)
            {
                // Network-level failures are reported as ConnectionError, kept apart from every
                // other exception, which becomes OperationFailure.
                Result.Message = GetErrorMessage(ex);
                Result.State = (OperationResultState.ConnectionError);
            }
            catch (Exception ex)
            {
                Result.Message = GetErrorMessage(ex);
                Result.State = (OperationResultState.OperationFailure);
            }
            finally
            {
                // Completion is flagged before the callback runs, so a callback that checks
                // IsCompleted sees true, and being in finally it happens for every outcome.
                AsyncResult.IsCompleted = true;
                AsyncCallback.Invoke(AsyncResult);
            }
        }

        /// <summary>
        /// Copies the five values one to one; nothing is checked, trimmed or defaulted here.
        /// </summary>
        private UpdateContactDetailsGen3Request GetRequest(UpdateContactDetailsParameters parameters)
        {
            return new UpdateContactDetailsGen3Request
                       {
                           ActivationKey = parameters.ActivationKey,
                           MachineId = parameters.MachineId,
                           ContactName = parameters.ContactName,
                           ContactEmail = parameters.ContactEmail,
                           ContactPhone = parameters.ContactPhone
                       };
        }
    }
}
