/*
 * Abstracts looking up the Erlang home location from the registry.
 */
namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
	internal interface IRegistryHelper
	{
		string GetErlangHome();
	}
}
