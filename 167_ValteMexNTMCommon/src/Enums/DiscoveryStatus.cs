namespace ValteMex.NTM.Common.Enums
{
    /// <summary>
    /// Status of a discovery run as its history record stores it (an int); the values follow the
    /// core's discovery status.
    /// </summary>
    public enum DiscoveryStatus
    {
        Unknown,
        InProgress,
        Finished,
        Error,
        NotScheduled,
        Scheduled,
        NotCompleted
    }
}
