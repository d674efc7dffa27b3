/*
 * Exception signalling that no ActiveDiagnostics file could be obtained. The downloader throws it
 * when every source fails, and the collector throws it for a file name that resolves outside the
 * installers folder. It has the standard constructors, including the serialization one.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders
{
    [Serializable]
    public class ActiveDiagnosticsFileNotAcquiredException : Exception
    {
        public ActiveDiagnosticsFileNotAcquiredException()
        {
        }

        public ActiveDiagnosticsFileNotAcquiredException(string message) : base(message)
        {
        }

        public ActiveDiagnosticsFileNotAcquiredException(string message, Exception inner) : base(message, inner)
        {
        }

        protected ActiveDiagnosticsFileNotAcquiredException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
