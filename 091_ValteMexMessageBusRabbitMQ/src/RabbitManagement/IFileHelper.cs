/*
 * Abstracts reading text from the end of a file by offset.
 */
namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
	internal interface IFileHelper
	{
		string ReadFileTail(string path, int offsetFromEnd);
	}
}
