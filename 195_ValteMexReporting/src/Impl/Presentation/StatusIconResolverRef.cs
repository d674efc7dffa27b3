namespace ValteMex.Reporting.Impl.Presentation
{
    /// <summary>
    /// Holds one process-wide resolver that is replaced on each registration and is null until the
    /// first.
    /// </summary>
    public static class StatusIconResolverRef
    {
        /// <summary>Gets the registered status icon resolver.</summary>
        public static IStatusIconResolver Instance { get; private set; }

        /// <summary>
        /// Registers the status icon resolver.
        /// </summary>
        public static void SetIconResolver(IStatusIconResolver reference)
        {
            Instance = reference;
        }
    }
}
