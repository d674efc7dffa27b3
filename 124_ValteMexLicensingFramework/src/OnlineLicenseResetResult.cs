/*
 * Records the outcome of resetting one license or a group of licenses, and sorts the individual
 * licenses into a successful list and a failed list. A group license is expanded recursively, so
 * only non-group licenses reach the lists. MergeWithResult folds another result into this one. It
 * adds the other result's licenses, puts a non-group license into this group, appends failure
 * messages and moves Result to PartiallyFailed when the outcomes are mixed.
 */
namespace ValteMex.Licensing.Framework
{
   using System;
   using System.Collections.Generic;
   

   class OnlineLicenseResetResult
   {
      public enum ResetResult
      {
         Failed = 0,
         Successful = 1,
         PartiallyFailed = 2,
      }

      /// <summary>
      /// Both lists hold only non-group licenses, because groups are unpacked before anything is
      /// added.
      /// </summary>
      private readonly List<IProductLicense> _successfullLicenses;
      private readonly List<IProductLicense> _failedLicenses;

      public OnlineLicenseResetResult(IProductLicense license, ResetResult result)
      {
         if (license == null)
         {
            throw new ArgumentNullException(nameof(license));
         }

         _successfullLicenses = new List<IProductLicense>();
         _failedLicenses = new List<IProductLicense>();

         License = license;
         Result = result;
         Message = string.Empty;

         // Classifies the constructor's own license at once, so a new result already lists it.
         AddLicenseWithResult(license, result);
      }

      public OnlineLicenseResetResult(IProductLicense license, ResetResult result, string message)
         : this(license, result)
      {
         Message = message;
      }

      public IProductLicense License { get; private set; }

      public IEnumerable<IProductLicense> SuccessfulLicenses => _successfullLicenses.AsReadOnly();

      public IEnumerable<IProductLicense> FailedLicenses => _failedLicenses.AsReadOnly();

      public string Message { get; private set; }

      public ResetResult Result { get; set; }

      /// <summary>
      /// The argument must not be null, since its License is read straight away.
      /// </summary>
      public void MergeWithResult(OnlineLicenseResetResult result)
      {
         AddLicenseWithResult(result.License, result.Result);

         // Only a single license is added to this group; an incoming group still fills the lists
         // but its members are not added to License.
         if (License is ProductLicenseGroup && !(result.License is ProductLicenseGroup))
         {
            ((ProductLicenseGroup)License).Add(result.License);
         }

         if (result.Result == ResetResult.Failed && !string.IsNullOrEmpty(result.Message))
         {
            AppendMessage(result.Message);
         }

         // Mixed outcomes, or any PartiallyFailed input, give PartiallyFailed. For example,
         // Successful merged with Failed gives PartiallyFailed, while Successful merged with
         // Successful stays Successful. Once PartiallyFailed, Result never changes back here.
         if (result.Result == ResetResult.Failed && Result == ResetResult.Successful ||
            result.Result == ResetResult.Successful && Result == ResetResult.Failed ||
            result.Result == ResetResult.PartiallyFailed)
         {
            Result = ResetResult.PartiallyFailed;
         }
      }

      private void AddLicenseWithResult(IProductLicense license, ResetResult result)
      {
         ProductLicenseGroup lg = license as ProductLicenseGroup;
         if (lg != null)
         {
            foreach (IProductLicense l in lg)
            {
               AddLicenseWithResult(l, result);
            }

            return;
         }

         // A PartiallyFailed license goes into neither list.
         if (result == ResetResult.Successful)
         {
            _successfullLicenses.Add(license);
         }
         else if (result == ResetResult.Failed)
         {
            _failedLicenses.Add(license);
         }
      }

      /// <summary>
      /// The first message replaces an empty Message; later ones are joined with one space.
      /// </summary>
      private void AppendMessage(string message)
      {
         if (string.IsNullOrEmpty(Message))
         {
            Message = message;
            return;
         }

         Message += " " + message;
      }
   }
}
