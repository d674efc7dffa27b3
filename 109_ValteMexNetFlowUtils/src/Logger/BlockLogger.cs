namespace ValteMex.Netflow.Utils.Logger
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using ValteMex.Logging;

    /// <summary>
    /// Logs entering a block when created and leaving it, with the time spent, on <see cref="End"/>.
    /// Without a block name the calling method, skipFrames up the stack, names the block.
    /// </summary>
    public class BlockLogger
    {
        private readonly Log log;
        private readonly LogSeverity severity;
        private readonly string blockName;
        private readonly Stopwatch stopwatch;
        private bool ended;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal BlockLogger(Log log, LogSeverity severity, string blockName, Action<BlockLoggerParams> fillParams, int skipFrames)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            this.severity = severity;
            var method = blockName == null ? new StackFrame(skipFrames).GetMethod() : null;
            this.blockName = blockName ?? (method == null ? "block" : method.DeclaringType?.Name + "." + method.Name);

            var parameters = new BlockLoggerParams();
            fillParams?.Invoke(parameters);
            this.Write("Entering " + this.blockName + parameters);
            this.stopwatch = Stopwatch.StartNew();
        }

        public string BlockName => this.blockName;

        /// <summary>
        /// Only the first call logs.
        /// </summary>
        public void End()
        {
            if (this.ended)
            {
                return;
            }

            this.ended = true;
            this.Write("Leaving " + this.blockName + " after " + this.stopwatch.Elapsed);
        }

        private void Write(string message)
        {
            switch (this.severity)
            {
                case LogSeverity.VERBOSE: this.log.Verbose(message); break;
                case LogSeverity.INFO: this.log.Info(message); break;
                case LogSeverity.WARNING: this.log.Warn(message); break;
                case LogSeverity.FATAL: this.log.Fatal(message); break;
                case LogSeverity.ERROR: this.log.Error(message); break;
                default: this.log.Debug(message); break;
            }
        }
    }

    /// <summary>
    /// Named values logged with the entry of a block, as "(name=value, ...)".
    /// </summary>
    public class BlockLoggerParams
    {
        private readonly List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();

        public BlockLoggerParams Add(string name, object value)
        {
            this.values.Add(new KeyValuePair<string, object>(name, value));
            return this;
        }

        public override string ToString()
        {
            return this.values.Count == 0 ? string.Empty : "(" + string.Join(", ", this.values.Select(v => v.Key + "=" + (v.Value ?? "null"))) + ")";
        }
    }
}
