/*
 * Collects the licenses to reset in insertion order; groups and duplicates are accepted as given.
 * LicensesToDeactivate returns a fresh array copy on every read, so ResetLicenseOperation works on
 * a snapshot that later additions do not change.
 */
namespace ValteMex.Licensing.Framework.OnlineOperations
{
   using System.Collections.Generic;

   class ResetLicenseOperationParameters
   {
      private readonly List<IProductLicense> licensesToDeactivate = new List<IProductLicense>();

      public void AddLicenseToDeactivate(IProductLicense license)
      {
         licensesToDeactivate.Add(license);
      }

      /// <summary>
      /// Passing a null sequence makes AddRange throw ArgumentNullException.
      /// </summary>
      public void AddLicensesToDeactivate(IEnumerable<IProductLicense> licenses)
      {
         licensesToDeactivate.AddRange(licenses);
      }

      internal IProductLicense[] LicensesToDeactivate
      {
         get
         {
            return licensesToDeactivate.ToArray();
         }
      }
   }
}
