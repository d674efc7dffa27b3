namespace ValteMex.Administration.Contract.ServiceManager
{
    public class ServiceOperationResult
    {
        public enum ResultType
        {
            Success,
            Timeout,
            Failure
        }

        /// <summary>
        /// Set only by the constructor, so a result never changes after it is created.
        /// </summary>
        public ResultType Result { get; private set; }

        public string Message { get; private set; } // reserved for the future use (e.g. interpret message of caught exception, ...)

        /// <summary>
        /// The message is optional and stays null when omitted.
        /// </summary>
        public ServiceOperationResult(ResultType result, string message = null)
        {
            Result = result;
            Message = message;
        }
    }
}
