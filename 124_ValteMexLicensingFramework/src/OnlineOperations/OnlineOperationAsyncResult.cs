/*
 * IAsyncResult whose IsCompleted setter drives a ManualResetEvent: setting true releases anything
 * waiting on AsyncWaitHandle, and setting false re-arms it. The operation callbacks set
 * IsCompleted in their finally blocks, and the base-class Execute polls it. CompletedSynchronously
 * is a plain flag that Execute sets once its worker has finished.
 */
namespace ValteMex.Licensing.Framework.OnlineOperations
{
   using System;
   using System.Threading;

   class OnlineOperationAsyncResult : IAsyncResult
   {
      private bool isCompleted = false;

      private readonly object state;

      private readonly ManualResetEvent handle = new ManualResetEvent(false);

      public OnlineOperationAsyncResult(object state)
      {
         this.state = state;
      }

      public bool IsCompleted
      {
         get
         {
            return this.isCompleted;
         }
         set
         {
            this.isCompleted = value;
            if(value)
            {
               this.handle.Set();
            }
            else
            {
               this.handle.Reset();
            }
         }
      }

      public WaitHandle AsyncWaitHandle
      {
         get
         {
            return this.handle;
         }
      }

      public object AsyncState
      {
         get
         {
            return this.state;
         }
      }

      public bool CompletedSynchronously
      {
         get; set;
      }
   }
}
