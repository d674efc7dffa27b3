/*
 * Exception type that JobScheduler uses to wrap failures of scheduler operations, with the
 * original error kept as the inner exception. Each constructor only forwards to SWException,
 * including the serialization constructor.
 */
using ValteMex.Orion.Common;

using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.JobEngine
{
    public class JobSchedulerException : SWException
    {
        public JobSchedulerException()
        {
        }

        public JobSchedulerException(String exceptionMessage)
            : base(exceptionMessage)
        {
        }

        public JobSchedulerException(String exceptionMessage,
            Exception innerException)
            : base(exceptionMessage, innerException)
        {
        }

        protected JobSchedulerException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
