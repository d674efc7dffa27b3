using System;
using System.Diagnostics;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.OIP
{
    /// <summary>
    /// Measures one step and reports it through the handler when stopped; the callers put the
    /// elapsed time into the message.
    /// </summary>
    public class OipTimer : IOipTimer
    {
        private readonly IOipHandler oipHandler;
        private readonly Stopwatch stopwatch = new Stopwatch();

        public OipTimer(IOipHandler oipHandler)
        {
            Require.NotNull(oipHandler, nameof(oipHandler));
            this.oipHandler = oipHandler;
        }

        public void Start()
        {
            stopwatch.Restart();
        }

        public void Stop(string name, string message, bool operationSucceeded = true)
        {
            stopwatch.Stop();
            oipHandler.SendEvent(name, message, operationSucceeded);
        }

        public TimeSpan GetElapsedTime()
        {
            return stopwatch.Elapsed;
        }
    }
}
