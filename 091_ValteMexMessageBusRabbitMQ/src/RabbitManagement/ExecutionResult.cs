/*
 * Holds one command run's outcome; the -1 exit code and empty output strings stay until an
 * executor fills them in.
 */
using System;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    class ExecutionResult
    {
        public bool IsSuccessful { get; set; }

        public int LastExitCode { get; set; } = -1;

        public string StandardOutput { get; set; } = String.Empty;

        public string StandardError { get; set; } = String.Empty;
    }
}
