namespace ValteMex.Licensing.Framework.OnlineOperations
{
   using LARW;
   using System.Collections.Generic;

   
   class CheckLicenseStatusOperationResult : OnlineOperationResultBase
   {
      /// <summary>
      /// Statuses keyed by activation key, filled from the service response.
      /// </summary>
      private readonly Dictionary<string, LicenseStatus> licenseStatuses = new Dictionary<string, LicenseStatus>();
      public IDictionary<string, LicenseStatus> LicenseStatuses
      {
         get
         {
            return licenseStatuses;
         }
      }

      public CheckLicenseStatusOperationResult()
      {
         
      }

      public int LicenseCheckFrequencyOverrideH { get; set; }
   }
}
