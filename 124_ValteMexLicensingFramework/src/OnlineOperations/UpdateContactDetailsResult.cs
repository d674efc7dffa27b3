/*
 * Adds nothing to the base Message and State; it is the result type for
 * UpdateContactDetailsOperation.
 */
namespace ValteMex.Licensing.Framework.OnlineOperations
{
   using LARW;

   class UpdateContactDetailsResult : OnlineOperationResultBase
   {
   }
}
