/*
 * Response outcome codes with explicit values, so reordering members keeps the numbers; zero is
 * ValidResponse.
 */
namespace ValteMex.AgentManagement.Messaging.Contract
{
	public enum MessageResponseStatus
	{
		ValidResponse = 0,
		DeliveryTimeout = 1,
		DeliveryFailed = 2,
		ErrorProcessingRequest = 3,
		InternalError = 4,
	}
}
