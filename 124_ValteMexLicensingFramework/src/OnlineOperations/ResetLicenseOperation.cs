/*
 * Asks the activation service to reset the given licenses and reports the outcomes grouped by
 * product. BeginServiceClientOperation flattens the parameter licenses, keeps them in
 * licensesForReset and sends one SWLicenseGen3 for each. The callback maps every server result
 * back to a local license and wraps it as a Successful or Failed OnlineLicenseResetResult. It then
 * merges the results that share a grouping key and appends the groups to Result. As in the other
 * operations, the finally block marks AsyncResult complete and invokes AsyncCallback.
 */
namespace ValteMex.Licensing.Framework.OnlineOperations
{
   using LARW;
   using System;
   using System.Collections.Generic;
   using System.Net;

   class ResetLicenseOperation : OnlineOperationBase<ResetLicenseOperationParameters, ResetLicenseOperationResult>
   {
      /// <summary>
      /// Written in BeginServiceClientOperation and read by the callback, so server results are
      /// matched against the same set of licenses that was sent.
      /// </summary>
      private IEnumerable<IProductLicense> licensesForReset;

      private ResetLicenseOperation()
      {

      }

      public ResetLicenseOperation(OnlineOperationFactory factory)
      {
         
      }

      protected override void BeginServiceClientOperation(ResetLicenseOperationParameters parameters, ActivationGen3Service serviceClient)
      {
         licensesForReset = ProductLicenseGroup.FlattenProductLicenseGroups(parameters.LicensesToDeactivate);
         LicenseResetGen3Request request = GetRequest(licensesForReset);

         serviceClient.BeginResetLicenses(request, ServiceClientAsyncCallback, serviceClient);
      }

      private void ServiceClientAsyncCallback(IAsyncResult ar)
      {
         try
         {
            ActivationGen3Service serviceClient = (ActivationGen3Service)ar.AsyncState;
            LicenseResetGen3Response response = serviceClient.EndResetLicenses(ar);

            if (response == null)
            {
               Result.Message = ActivationCommon.TranslateMessage("No response received for license reset operation.");
               Diagnostic.Logger.Log.Warn("No response received for license reset operation.");
               return;
            }

            // If resetResults is null, the Length access throws, and the general catch reports the
            // call as OperationFailure.
            List<OnlineLicenseResetResult> resetResults = new List<OnlineLicenseResetResult>(response.resetResults.Length);
            foreach (var r in response.resetResults)
            {
               Diagnostic.Logger.Log.DebugFormat("Received license reset result for {0}:{1}. Result: {2} Messge: {3}", r.productName, r.productVersion, r.resetResult, r.message);
               // An unmatched result gives null here. The OnlineLicenseResetResult constructor
               // then throws ArgumentNullException, which fails the whole call as
               // OperationFailure.
               IProductLicense license = LicenseResetResultToProductLicense(r);

               // Every value other than Success counts as Failed and keeps the server's message.
               if (r.resetResult == ResetResultValues.Success)
               {
                  resetResults.Add(new OnlineLicenseResetResult(license, OnlineLicenseResetResult.ResetResult.Successful));
               }
               else
               {
                  resetResults.Add(new OnlineLicenseResetResult(license, OnlineLicenseResetResult.ResetResult.Failed, r.message));
               }
            }

            // Results are grouped before they are stored, so Result holds one entry per grouping
            // key rather than one per license.
            Result.AddLicenseResults(GroupProductLicenseResults(resetResults)); 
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
            AsyncResult.IsCompleted = true;
            AsyncCallback.Invoke(AsyncResult);
         }
      }

      private LicenseResetGen3Request GetRequest(IEnumerable<IProductLicense> licensesToDeactivate)
      {
         Diagnostic.Logger.Log.Debug("Getting LicenseResetGen3Request to send");
         LicenseResetGen3Request result = new LicenseResetGen3Request();

         var swLicences = new List<SWLicenseGen3>();
         foreach (IProductLicense license in licensesToDeactivate)
         {
            swLicences.Add(LicenseHelper.ProductLicenseToSWLicenseGen3(license));
         }

         // One SWLicenseGen3 per flattened license, in the same order.
         result.gen3licenses = swLicences.ToArray();
         result.customerId = RegistryUtil.GetCustomerId();
         // Both the value and its Specified companion are set, because XML serialization writes
         // the value only when the companion is true.
         result.supportsMultipleFiles = true;
         result.supportsMultipleFilesSpecified = true;
         return result;
      }

      /// <summary>
      /// Returns the first license whose product name, activation key, family id and
      /// multi-activation row id all match. It returns null when licensesForReset is unset or
      /// nothing matches.
      /// </summary>
      private IProductLicense LicenseResetResultToProductLicense(LicenseResetGen3Result result)
      {
         if (licensesForReset == null) return null;

         foreach (IProductLicense license in licensesForReset)
         {
            uint licenseFamilyId;
            // The activation key is compared with uniqueIdToken1, and uniqueIdToken2 must parse as
            // a uint. For example, "17" matches LicenseFamilyId 17, while a non-numeric token
            // never matches.
            if ((license.ProductName == result.productName) &&
                (license.ActivationKey == result.uniqueIdToken1) &&
                uint.TryParse(result.uniqueIdToken2, out licenseFamilyId))
            {
               int multiActivationRowId = LicenseHelper.GetProductLicenseMultiActivationRowId(license);
               if ((license.LicenseFamilyId == licenseFamilyId) &&
                   (multiActivationRowId == result.multiActivationRowId))
               {
                  return license;
               }
            }
         }
         return null;
      }

      /// <summary>
      /// The first result for a key starts a new group seeded with its license, result and message;
      /// later results with that key are merged into it. For example, A Successful then B Failed
      /// gives one group with A successful and B failed, B's message, and Result PartiallyFailed.
      /// </summary>
      private IEnumerable<OnlineLicenseResetResult> GroupProductLicenseResults(IEnumerable<OnlineLicenseResetResult> licenseResults)
      {
         Dictionary<string, OnlineLicenseResetResult> resultsByType = new Dictionary<string, OnlineLicenseResetResult>();

         foreach (var result in licenseResults)
         {
            var key = ProductLicenseGroup.GetGroupingKey(result.License);

            OnlineLicenseResetResult resetResult;
            if (resultsByType.TryGetValue(key, out resetResult))
            {
               resetResult.MergeWithResult(result);
            }
            else
            {
               resultsByType[key] = new OnlineLicenseResetResult(
                  new ProductLicenseGroup(new[] { result.License }),
                  result.Result,
                  result.Message);
            }
         }

         // Dictionary enumeration order is unspecified, so the order of the groups need not follow
         // the response order.
         return resultsByType.Values;
      }
   }
}
