/*
 * Holds the license from GetLicenseDetailsOperation, which is assigned only on the success path.
 */
namespace ValteMex.Licensing.Framework.OnlineOperations
{
   class GetLicenseDetailsOperationResult : OnlineOperationResultBase
   {
      public IProductLicense License { get; set; }
   }
}
