/*
 * Abstracts reading and setting environment variables and reading the host name.
 */
namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
	interface IEnvironmentHelper
	{
		string GetVariable(string name);
		void SetVariable(string name, string value);
		string Hostname { get; }
	}
}
