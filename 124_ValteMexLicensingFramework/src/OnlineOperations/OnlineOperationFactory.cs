/*
 * Static creation points for the four online operations. Each Create method calls a static
 * generator delegate that can be replaced. The static constructor sets these generators to build
 * the real operation classes. Replacing a generator changes what every later Create call returns.
 * The private constructor means only this class creates factory instances, and each default
 * generator passes a new one to the operation it builds.
 */
namespace ValteMex.Licensing.Framework.OnlineOperations
{
   internal class OnlineOperationFactory
   {
      /// <summary>
      /// TParams is contravariant and TResult covariant. The constraint matches the one on
      /// OnlineOperationBase.
      /// </summary>
      internal delegate IOnlineOperationBase<TParams, TResult> OperationGenerator<in TParams, out TResult>()
          where TResult : OnlineOperationResultBase, new();

      /// <summary>
      /// Private, so factory instances come only from code inside this class, such as the
      /// generators.
      /// </summary>
      private OnlineOperationFactory()
      {
      }

      internal static OperationGenerator<GetLicenseDetailsOperationParameters,
                                           GetLicenseDetailsOperationResult>
          GetLicenseDetailsOperationGenerator
      { get; set; }

      internal static OperationGenerator<CheckLicenseStatusOperationParameters,
                                           CheckLicenseStatusOperationResult>
          CheckLicenseStatusOperationGenerator
      { get; set; }
      
      internal static OperationGenerator<ResetLicenseOperationParameters, 
                                          ResetLicenseOperationResult> 
         ResetLicenseOperationGenerator
      { get; set; }

      internal static OperationGenerator<UpdateContactDetailsParameters,
                                          UpdateContactDetailsResult>
         UpdateContactDetailsOperationGenerator
      { get; set; }

      /// <summary>
      /// Runs before the first static member is used, so the generators are set before any Create
      /// call unless they are replaced later.
      /// </summary>
      static OnlineOperationFactory()
      {
         GetLicenseDetailsOperationGenerator = () => new GetLicenseDetailsOperation(new OnlineOperationFactory());
         CheckLicenseStatusOperationGenerator = () => new CheckLicenseStatusOperation(new OnlineOperationFactory());
         ResetLicenseOperationGenerator = () => new ResetLicenseOperation(new OnlineOperationFactory());
         UpdateContactDetailsOperationGenerator = () => new UpdateContactDetailsOperation(new OnlineOperationFactory());
      }

      /// <summary>
      /// The default generators build a new operation on every call, so each call gets its own
      /// Result and AsyncResult.
      /// </summary>
      public static IOnlineOperationBase<GetLicenseDetailsOperationParameters,
                                         GetLicenseDetailsOperationResult>
          CreateGetLicenseDetailsOperation()
      {
         return GetLicenseDetailsOperationGenerator();
      }

      public static IOnlineOperationBase<CheckLicenseStatusOperationParameters,
                                         CheckLicenseStatusOperationResult>
          CreateCheckLicenseStatusOperation()
      {
         return CheckLicenseStatusOperationGenerator();
      }

      /// <summary>
      /// If the generator was set to null, calling it throws NullReferenceException.
      /// </summary>
      public static IOnlineOperationBase<ResetLicenseOperationParameters, ResetLicenseOperationResult> CreateResetLicenseOperation()
      {
         return ResetLicenseOperationGenerator();
      }

      public static IOnlineOperationBase<UpdateContactDetailsParameters, UpdateContactDetailsResult> CreateUpdateContactDetailsOperation()
      {
         return UpdateContactDetailsOperationGenerator();
      }
   }
}
