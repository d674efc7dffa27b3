/*
 * Describes a runnable command: its name, its command line and its execution result.
 */
namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    internal interface IRabbitBatExecutor
    {
        string Name { get; }
        ExecutionResult Execute();
        string CommandLine { get; }
    }
}
