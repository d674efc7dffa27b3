/*
 * Accumulates OnlineLicenseResetResult entries for one reset call. ResetLicenseOperation appends
 * grouped results through AddLicenseResults, while the two Add methods wrap a single license with
 * a fixed outcome. Results exposes a read-only view in insertion order.
 */
namespace ValteMex.Licensing.Framework.OnlineOperations
{
   using System.Collections.Generic;

   class ResetLicenseOperationResult : OnlineOperationResultBase
   {
      private readonly List<OnlineLicenseResetResult> results = new List<OnlineLicenseResetResult>();

      public IEnumerable<OnlineLicenseResetResult> Results
      {
         get
         {
            return results.AsReadOnly();
         }
      }

      /// <summary>
      /// A null license makes the OnlineLicenseResetResult constructor throw ArgumentNullException.
      /// </summary>
      public void AddSuccessResetLicense(IProductLicense license)
      {
         this.results.Add(new OnlineLicenseResetResult(license, OnlineLicenseResetResult.ResetResult.Successful));
      }

      public void AddFailedResetLicense(IProductLicense license, string message)
      {
         this.results.Add(new OnlineLicenseResetResult(license, OnlineLicenseResetResult.ResetResult.Failed, message));
      }
      
      public void AddLicenseResults(IEnumerable<OnlineLicenseResetResult> newResults)
      {
         results.AddRange(newResults);
      }
   }
}
