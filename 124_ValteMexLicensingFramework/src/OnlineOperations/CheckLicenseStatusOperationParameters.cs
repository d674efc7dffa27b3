namespace ValteMex.Licensing.Framework.OnlineOperations
{
   using System;
   using System.Collections.Generic;


   /// <summary>
   /// Collects the licenses whose status is checked in one request.
   /// </summary>
   class CheckLicenseStatusOperationParameters
   {
      internal class LicenseStatusRequest
      {
         public string ProductName { get; set; }
         public string ActivationKey { get; set; }
         public string MachineID { get; set; }
         public int LicenseVersion { get; set; }
         public DateTime RTMDate { get; set; }
         public ProductVersionData ProductVersion { get; set; }
      }

      private readonly List<LicenseStatusRequest> requests = new List<LicenseStatusRequest>();

      public void AddLicenseRequest(string productName, string activationKey, string machineID, int licenseVersion, DateTime rtmDate, ProductVersionData productVersion)
      {
         requests.Add(new LicenseStatusRequest() { ProductName = productName, ActivationKey = activationKey, MachineID = machineID, LicenseVersion = licenseVersion, RTMDate = rtmDate, ProductVersion = productVersion });
      }

      /// <summary>
      /// Read-only view, so requests can only be added through AddLicenseRequest.
      /// </summary>
      internal IList<LicenseStatusRequest> LicenseStatusRequests
      {
         get
         {
            return requests.AsReadOnly();
         }
      }
   }
}
