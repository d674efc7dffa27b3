/*
 * Fetches the full license for one activation key from the activation service.
 * BeginServiceClientOperation sends the activation key, the machine id and the required license
 * version. The callback decodes the returned base64 license data, deserializes it with
 * LicenseBinaryFormatter, wraps it in a ProductLicense and stores it in Result. The completion
 * contract is the same as the other operations: the finally block marks AsyncResult complete and
 * invokes AsyncCallback.
 */
namespace ValteMex.Licensing.Framework.OnlineOperations
{
   using LARW;
   using System;
   using System.Net;

   class GetLicenseDetailsOperation : OnlineOperationBase<GetLicenseDetailsOperationParameters, GetLicenseDetailsOperationResult>
   {
      private GetLicenseDetailsOperation()
      {

      }

      public GetLicenseDetailsOperation(OnlineOperationFactory factory)
      {

      }

      protected override void BeginServiceClientOperation(GetLicenseDetailsOperationParameters parameters, ActivationGen3Service serviceClient)
      {
         LicenseDetailGen3Request request = GetRequest(parameters);
         serviceClient.BeginGetLicenseDetails(request, ServiceClientAsyncCallback, serviceClient);
      }

      private void ServiceClientAsyncCallback(IAsyncResult ar)
      {
         try
         {
            ActivationGen3Service serviceClient = (ActivationGen3Service)ar.AsyncState;
            LicenseDetailGen3Response response = serviceClient.EndGetLicenseDetails(ar);

            // A null response sets only Message; State and License are left as they were.
            if (response == null)
            {
               Result.Message = ActivationCommon.TranslateMessage("No response received for license details call.");
               Diagnostic.Logger.Log.Warn("No response received for license details call.");
               return;
            }

            // A response with empty license data is handled like no license, but it is logged at
            // Debug level rather than Warn.
            if (string.IsNullOrEmpty(response.LicenseData))
            {
               Result.Message = ActivationCommon.TranslateMessage("No license received for license details call.");
               Diagnostic.Logger.Log.Debug("No license received for license details call.");
               return;
            }

            LicenseBinaryFormatter formatter = new LicenseBinaryFormatter();
            // Malformed base64 (FormatException) or a deserialization error falls through to the
            // general catch and becomes OperationFailure.
            ILicense licenseFromString = formatter.Deserialize(Convert.FromBase64String(response.LicenseData));

            Result.License =  new ProductLicense(licenseFromString);

            Result.State = OperationResultState.Success;
         }
         catch (WebException e)
         {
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
            // Signals completion on every path so the waiting Execute can return.
            AsyncResult.IsCompleted = true;
            AsyncCallback.Invoke(AsyncResult);
         }
      }

      private LicenseDetailGen3Request GetRequest(GetLicenseDetailsOperationParameters parameters)
      {
         Diagnostic.Logger.Log.Debug("Getting LicenseStatusGen3Request to send");
         // Copies the three parameter fields one-to-one into the service request.
         LicenseDetailGen3Request result = new LicenseDetailGen3Request
         {
            ActivationKey = parameters.ActivationKey,
            MachineId = parameters.MachineId,
            RequiredLicenseVersion = parameters.RequiredLicenseVersion
         };

         return result;
      }
   }
}
