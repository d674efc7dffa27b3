/*
 * Adds helpers for running an IRabbitBatExecutor: one runs it and throws a
 * RabbitManagementException when the result is unsuccessful, one runs it and discards the result.
 * ThrowExceptionIfFailed can also check a result obtained from an earlier Execute call.
 */
using System;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    static class RabbitBatExecutorExtension
    {
	    public static void ExecuteAndThrowOnFailure(this IRabbitBatExecutor executor)
	    {
            if (executor == null)
                throw new ArgumentNullException(nameof(executor));

            var result = executor.Execute();
            executor.ThrowExceptionIfFailed(result);           
	    }

        public static void ExecuteAndIgnoreResult(this IRabbitBatExecutor executor)
        {
            if (executor == null)
                throw new ArgumentNullException(nameof(executor));

            executor.Execute();
        }

        public static void ThrowExceptionIfFailed(this IRabbitBatExecutor executor, ExecutionResult executionResult)
        {
            if (executor == null)
                throw new ArgumentNullException(nameof(executor));

            // The message carries the executor's Name and stderr, which RabbitBatExecutor has
            // already passed through its output filter.
            if (!executionResult.IsSuccessful)
                throw new RabbitManagementException($"An error occurred in '{executor.Name}': {executionResult.StandardError}");
        }
    }
}
