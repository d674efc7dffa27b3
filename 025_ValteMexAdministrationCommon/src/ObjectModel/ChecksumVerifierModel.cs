namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// The outcome of a checksum verification, with a message saying why it failed.
    /// </summary>
    public class ChecksumVerifierModel
    {
        public ChecksumVerifierModel(ChecksumVerificationStatus status, string message)
        {
            Status = status;
            Message = message;
        }

        public ChecksumVerificationStatus Status { get; }

        public string Message { get; }
    }
}
