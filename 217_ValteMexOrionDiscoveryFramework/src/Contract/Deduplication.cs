namespace ValteMex.Orion.Discovery.Contract.Deduplication
{
    /// <summary>
    /// What a duplicate detector decided about two nodes: duplicate (true), not duplicate (false) or
    /// undecided (null), with the reason it gives.
    /// </summary>
    public sealed class DuplicateTestResult
    {
        public static readonly DuplicateTestResult Unknown = new DuplicateTestResult(null, null);

        public DuplicateTestResult(bool? result, string reason = null)
        {
            Result = result;
            Reason = reason;
        }

        public bool? Result { get; private set; }

        public string Reason { get; private set; }

        public static DuplicateTestResult FoundDuplicate(string reason)
        {
            return new DuplicateTestResult(true, reason);
        }

        public static DuplicateTestResult FoundNotDuplicate(string reason)
        {
            return new DuplicateTestResult(false, reason);
        }
    }
}
