// Starts an online operation: the part of OnlineOperationBase that Execute calls.
namespace ValteMex.Licensing.Framework.OnlineOperations
{
   using LARW;
   using System;

   abstract partial class OnlineOperationBase<TParameters, TResult>
   {
      public IAsyncResult BeginExecute(TParameters parameters, HttpProxyDetails proxySettings, bool useReliableService, AsyncCallback callBack)
      {
         AsyncResult = new OnlineOperationAsyncResult(null);
         AsyncCallback = callBack ?? (ar => { });
         Result = new TResult();

         ActivationGen3Service serviceClient = useReliableService
            ? Utility.GetReliableServiceGen3Client(proxySettings)
            : Utility.GetUnreliableServiceGen3Client(proxySettings);
         BeginServiceClientOperation(parameters, serviceClient);
         return AsyncResult;
      }
   }
}
