/*
 * Base class for online operations that look synchronous to the caller but wrap an asynchronous
 * service call with a timeout. Execute runs BeginExecute on a worker thread, polls
 * AsyncResult.IsCompleted every 50 ms and then takes Result through EndExecute. The calling thread
 * waits up to OnlineOperationTimeoutMs and aborts the worker when that time runs out. Derived
 * classes implement BeginServiceClientOperation; in their callback they fill Result, set
 * AsyncResult.IsCompleted and invoke AsyncCallback. GetErrorMessage turns an exception into a
 * localized message and logs it.
 */
namespace ValteMex.Licensing.Framework.OnlineOperations
{
   using LARW;
   using System;
   using System.Configuration;
   using System.Threading;

   abstract partial class OnlineOperationBase<TParameters, TResult> : IOnlineOperationBase<TParameters, TResult>
      where TResult : OnlineOperationResultBase, new()
   {
      /// <summary>
      /// 2 × 60 × 1000 = 120000 ms.
      /// </summary>
      public const int DefaultOperationTimeout = 2 * 60 * 1000; // two minutes for default timeout

      protected OnlineOperationAsyncResult AsyncResult { get; private set; }

      protected TResult Result { get; private set; }

      protected AsyncCallback AsyncCallback { get; private set; }

      /// <summary>
      /// Null until the first read or an explicit set; after that the value is cached for this
      /// instance.
      /// </summary>
      private int? _doOnlineLicenseCheckTimeoutMs = null;

      public int OnlineOperationTimeoutMs
      {
         get
         {
            if (!_doOnlineLicenseCheckTimeoutMs.HasValue)
            {
               int timeout;
               // TryParse leaves 0 for a missing or non-numeric setting, so those cases, like "0"
               // or "-5", fall back to 120000. A value such as "30000" gives 30000.
               int.TryParse(ConfigurationManager.AppSettings["OnlineOperationTimeoutMs"], out timeout);

               _doOnlineLicenseCheckTimeoutMs = timeout <= 0 ? DefaultOperationTimeout : timeout;
            }
            return _doOnlineLicenseCheckTimeoutMs.Value;
         }
         set
         {
            // The setter stores the value unchecked; the fallback for non-positive values applies
            // only to the configuration read.
            _doOnlineLicenseCheckTimeoutMs = value;
         }
      }

      public TResult Execute(TParameters parameters, HttpProxyDetails proxySettings, bool useReliableService)
      {
         if (parameters == null) throw new ArgumentNullException(nameof(parameters));

         // The lambda captures these two variables and writes them on the worker thread; they are
         // read only after the worker has been joined.
         TResult returnValue = default(TResult);
         Exception exception = null;

         Thread executionThread = new Thread(() =>
            {
               try
               {
                  BeginExecute(parameters, proxySettings, useReliableService, null);

                  // Polls every 50 ms until the derived callback marks the operation complete.
                  while (!AsyncResult.IsCompleted)
                  {
                     Thread.Sleep(50);
                  }

                  returnValue = EndExecute(AsyncResult);
               }
               catch (ThreadAbortException)
               {
                  // The abort issued on timeout arrives here and is recorded as
                  // OnlineOperationTimeoutException, which is thrown later on the calling thread.
                  exception = new OnlineOperationTimeoutException();
               }
               catch (Exception ex)
               {
                  // Any other failure is wrapped, keeping the original as the inner exception.
                  exception = new Exception("Online operation failed. Reason: see inner exception.", ex);
               }
               finally
               {
                  AsyncResult.CompletedSynchronously = true;
               }
            });
         executionThread.Start();

         // If the timed Join expires, the worker is aborted, then joined without a limit so the
         // captured variables are settled before they are read.
         if (!executionThread.Join(OnlineOperationTimeoutMs))
         {
            executionThread.Abort();
            executionThread.Join();
         }

         // Only thread-level failures are thrown. A service error returns normally with State set
         // to ConnectionError or OperationFailure, so callers must check State.
         if (exception != null)
         {
            throw exception;
         }

         return returnValue;
      }

      /// <summary>
      /// Ignores ar and returns the Result this instance holds.
      /// </summary>
      public TResult EndExecute(IAsyncResult ar)
      {
         return Result;
      }

      protected abstract void BeginServiceClientOperation(TParameters parameters, ActivationGen3Service serviceClient);

      /// <summary>
      /// Gets a user message and a diagnostic description from ExceptionHelper and logs the
      /// description with the exception. It translates a non-empty message; an empty or null
      /// message becomes an empty string.
      /// </summary>
      protected string GetErrorMessage(Exception ex)
      {
         string desc;
         string message = ExceptionHelper.ExplainOnlineActivationException(ex, out desc);
         Diagnostic.Logger.Log.Error(desc, ex);

         message = string.IsNullOrEmpty(message) ? string.Empty : ActivationCommon.TranslateMessage(message);

         // Inserts the message into a localized resource format, looked up in the locale suggested
         // for the UI thread.
         return string.Format(Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_1", LocaleConfiguration.SuggestUiThreadLocale()), message);
      }
   }
}
