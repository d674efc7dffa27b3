/*
 * Sends syslog messages to a bulk HTTP endpoint in batches. Initialize must run first: it
 * validates the settings and creates a TimedBatcher with the batch size, the millisecond limit and
 * BatchAction as its callback. Add then formats each message into a line and queues it in that
 * batcher. BatchAction posts a whole list of items in one request. Dispose calls Complete on the
 * batcher with a 20-second limit before disposing it.
 */
using System;
using System.Collections.Generic;
using RestSharp;
using ValteMex.Logging;
using ValteMex.SyslogServer.SyslogAction;
namespace ValteMex.SyslogServer.ForwardToLoggly
{
    public enum LogglyFields { Timestamp, Host, AppName, Priority, Facility, SeverityLevel, ProcessedMessage, RawMessageText }

    public class LogglyUploader : IPerformAction, IDisposable
    {
        static readonly Log Log = new Log(typeof(LogglyUploader));
        private const string EnvironmentName = "PelvaRen Server";
        /// <summary>
        /// Null until Initialize succeeds, and its presence marks the instance as initialized.
        /// </summary>
        private TimedBatcher<LogglySyslogMessage> _batcher;
        private string _customerToken;
        private string _baseUrl = LogglyBulkHttpRequest.BaseUrl;

        #region IPerformAction

        //IPerformAction.Initialize implementation
        public bool Initialize(string[] actionInfo)
        {
            // actionInfo contains:
            //   0 = customer token
            //   1 = maximum batch size
            //   2 = maximum ms before sending batch
            //   3 = bulk endpoint base address (optional, the Loggly address when absent)
            if (actionInfo.Length < 3)
            {
                throw new ArgumentOutOfRangeException(nameof(actionInfo), "Expecting at least 3 elements in this string array");
            }
            string token = actionInfo[0];
            // Convert.ToInt32 throws FormatException on non-numeric text, and turns a null entry
            // into 0, which the checks in the overload then reject.
            int maxBatchSize = Convert.ToInt32(actionInfo[1]);
            int maxMillisecondsBeforeFlush = Convert.ToInt32(actionInfo[2]);
            // For example, {"tok","100","5000"} has no fourth element, so the default address is
            // used; a fourth element that is empty also falls back to the default.
            string baseUrl = actionInfo.Length > 3 && !string.IsNullOrEmpty(actionInfo[3]) ? actionInfo[3] : LogglyBulkHttpRequest.BaseUrl;
            return Initialize(token, maxBatchSize, maxMillisecondsBeforeFlush, baseUrl);
        }

        //Overload of Initialize using token, batch size, and millisecond limits
        public bool Initialize(string customerToken, int maxBatchSize, int maxMillisecondsBeforeFlush, string baseUrl = LogglyBulkHttpRequest.BaseUrl)
        {
            _customerToken = customerToken;
            if (string.IsNullOrEmpty(_customerToken))
            {
                throw new ArgumentNullException(nameof(customerToken));
            }
            if (maxBatchSize < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(maxBatchSize), "Cannot be less than 1.");
            }
            if (maxMillisecondsBeforeFlush < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(maxMillisecondsBeforeFlush), "Cannot be less than 1.");
            }
            // A repeat call returns false and keeps the first batcher and base address, but the
            // token assignment above has already run, so later messages and uploads use the newer
            // token.
            if (_batcher != null) return false; //already initialized, don't recreate.
            _baseUrl = baseUrl;

            _batcher = new TimedBatcher<LogglySyslogMessage>(maxBatchSize,
                maxMillisecondsBeforeFlush,
                1.0,
                this.BatchAction);
            Log.Debug($"LogglyUploader initialized with non-null customer token, maxBatchSize = {maxBatchSize} and maxMsBeforeFlush = {maxMillisecondsBeforeFlush}");
            return true;
        }

        public void Add(SyslogMessage syslogMessage)
        {
            // Needs a successful Initialize first; otherwise _batcher is null and this throws
            // NullReferenceException.
            _batcher.Add(new LogglySyslogMessage(syslogMessage, _customerToken, LogglyBulkHttpRequest.LogglyPEN));
        }

        #endregion

        #region IDisposable
        public void Dispose()
        {
            // Dispose before Initialize does nothing.
            if (_batcher == null) return;
            Log.Debug("Shutting down LogglyUploader TimedBatcher");
            _batcher.Complete(new TimeSpan(0, 0, 0, 20));
            Log.Debug("Disposing LogglyUploader TimedBatcher ");
            _batcher.Dispose();
        }

        #endregion
        void BatchAction(List<LogglySyslogMessage> items)
        {
            try
            {
                // Creates a new client for each batch, pointed at the configured base address; the
                // request's relative path supplies the token and tag.
                RestClient client = new RestClient(_baseUrl);
                LogglyBulkHttpRequest request = new LogglyBulkHttpRequest(_customerToken, items);
                var response = client.Post(request);
                if (response.IsSuccessful)
                {
                    Log.Debug($"Loggly batch upload completed, response code = {response.ResponseStatus}");
                }
                else
                {
                    // Turns any unsuccessful response into an exception so that it reaches the
                    // logging catch below.
                    throw response.ErrorException;
                }
            }
            catch (Exception ex)
            {
                Log.Error($"LogglyUploader.BatchAction failed with error 0x{ex.HResult} - {ex.Message}");
                // The bare throw keeps the original stack trace, so the failure still reaches
                // whatever called BatchAction after it has been logged.
                throw;
            }
        }
    }
}
