/*
 * Outcome fields shared by every operation result: a user-facing Message and a State. Each
 * operation's callback sets them.
 */
namespace ValteMex.Licensing.Framework.OnlineOperations
{
   abstract class OnlineOperationResultBase
   {
      public string Message { get; set; }

      public OperationResultState State { get; set; }
   }
}
