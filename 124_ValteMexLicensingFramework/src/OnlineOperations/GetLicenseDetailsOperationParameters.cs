/*
 * Inputs for GetLicenseDetailsOperation, copied unchanged into the service request.
 */
namespace ValteMex.Licensing.Framework.OnlineOperations
{
   class GetLicenseDetailsOperationParameters
   {
      public string ActivationKey { get; set; }
      public string MachineId { get; set; }
      public int RequiredLicenseVersion { get; set; }
   }
}
