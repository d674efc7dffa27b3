/*
 * Asks the activation service for the status of a batch of licenses. BeginServiceClientOperation
 * builds a request with one description per queued LicenseStatusRequest and starts the
 * asynchronous call. It passes the service client as the async state so the callback can end the
 * call. The callback copies the status for each activation key and the check-frequency override
 * into Result and sets State. In its finally block it marks AsyncResult complete and invokes
 * AsyncCallback, which releases the waiting base-class Execute.
 */
namespace ValteMex.Licensing.Framework.OnlineOperations
{
   using LARW;
   using System;
   using System.Net;

   class CheckLicenseStatusOperation : OnlineOperationBase<CheckLicenseStatusOperationParameters, CheckLicenseStatusOperationResult>
   {
      private CheckLicenseStatusOperation()
      {

      }

      public CheckLicenseStatusOperation(OnlineOperationFactory factory)
      {

      }

      protected override void BeginServiceClientOperation(CheckLicenseStatusOperationParameters parameters, ActivationGen3Service serviceClient)
      {
         LicenseStatusGen3Request request = GetRequest(parameters);
         // The client is passed as the state object so that ServiceClientAsyncCallback can get it
         // back from ar.AsyncState and call EndCheckLicenseStatus.
         serviceClient.BeginCheckLicenseStatus(request, ServiceClientAsyncCallback, serviceClient);
      }

      private void ServiceClientAsyncCallback(IAsyncResult ar)
      {
         try
         {
            ActivationGen3Service serviceClient = (ActivationGen3Service)ar.AsyncState;
            LicenseStatusGen3Response response = serviceClient.EndCheckLicenseStatus(ar);

            // A missing response or missing status list sets only Message; State is not assigned,
            // so it keeps its earlier value. The finally block still runs.
            if ((response == null) || (response.Statuses == null))
            {
               Result.Message = ActivationCommon.TranslateMessage("No response received for license status check.");
               Diagnostic.Logger.Log.Warn("No response received for license status check.");
               return;
            }

            foreach (LicenseStatusGen3ResponseLicenseStatus status in response.Statuses)
            {
               Diagnostic.Logger.Log.DebugFormat("Received license status for key {0}:{1}", status.ActivationKey, status.Status);
               // Assigning through the indexer means a repeated activation key overwrites the
               // earlier entry, so the last status wins.
               Result.LicenseStatuses[status.ActivationKey] = status.Status;
            }

            Result.LicenseCheckFrequencyOverrideH = response.LicenseCheckFrequencyOverrideH;

            // Success is set only after every status and the override have been copied.
            Result.State = OperationResultState.Success;
         }
         catch (WebException e)
         {
            // Network failures (WebException) are reported as ConnectionError and all other
            // exceptions as OperationFailure. GetErrorMessage also logs the exception.
            Result.Message = GetErrorMessage(e);
            Result.State = OperationResultState.ConnectionError;
         }
         catch (Exception e)
         {
            Result.Message = GetErrorMessage(e);
            Result.State = OperationResultState.OperationFailure;
         }
         finally
         {
            // Runs on every path, including the early return, so Execute's polling loop sees
            // completion instead of waiting until the timeout.
            AsyncResult.IsCompleted = true;
            AsyncCallback.Invoke(AsyncResult);
         }
      }

      private LicenseStatusGen3Request GetRequest(CheckLicenseStatusOperationParameters parameters)
      {
         Diagnostic.Logger.Log.Debug("Getting LicenseStatusGen3Request to send");
         LicenseStatusGen3Request result = new LicenseStatusGen3Request();

         // The array has one slot per queued request, in the same order; with no requests it is
         // empty.
         result.LicenseDescriptions = new LicenseStatusGen3RequestLicenseDescription[parameters.LicenseStatusRequests.Count];
         for (int i = 0; i < result.LicenseDescriptions.Length; i++)
         {
            Diagnostic.Logger.Log.DebugFormat(
               "Adding license status request: AK: {0}, MachineID: {1}, LicVersion: {2}, RTMDate: {3}, ProdVersion: {4}",
               parameters.LicenseStatusRequests[i].ActivationKey,
               parameters.LicenseStatusRequests[i].MachineID,
               parameters.LicenseStatusRequests[i].LicenseVersion,
               parameters.LicenseStatusRequests[i].RTMDate,
               parameters.LicenseStatusRequests[i].ProductVersion
            );

            // ProductVersion must be non-null, because its Version is dereferenced here; a null
            // value throws before the service call starts.
            result.LicenseDescriptions[i] = new LicenseStatusGen3RequestLicenseDescription()
            {
               ActivationKey = parameters.LicenseStatusRequests[i].ActivationKey,
               LicenseVersion = parameters.LicenseStatusRequests[i].LicenseVersion,
               MachineID = parameters.LicenseStatusRequests[i].MachineID,
               RTMDate = parameters.LicenseStatusRequests[i].RTMDate,
               InstalledProductVersion = parameters.LicenseStatusRequests[i].ProductVersion.Version.ToString(),
               InstalledProductVersionSpecification = parameters.LicenseStatusRequests[i].ProductVersion.VersionSpecification,
               InstalledProductName = parameters.LicenseStatusRequests[i].ProductName
            };
         }

         return result;
      }
   }
}
