/*
 * Public error codes with fixed numbers, plus an interface for exceptions that carry a numeric
 * code and a user message.
 */
namespace ValteMex.Data
{
    public enum ErrorCode
    {
        Unknown = 0,
        AccessDenied = 20,
        InvalidArguments = 30,
        InternalError = 50,
        StorageError = 51,
        ConflictsWithExistingSubscription = 1100,
        EntityNotFound = 1101,
    }

    public interface IErrorCodeException
    {
        int ErrorCode { get;}
        string UserMessage { get; }
    }
  
}
