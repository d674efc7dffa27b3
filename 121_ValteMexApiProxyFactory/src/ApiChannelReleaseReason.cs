namespace ValteMex.ApiProxyFactory
{
    /// <summary>
    /// Passed to the pool on release so it can judge whether the channel may be reused.
    /// </summary>
    public enum ApiChannelReleaseReason
    {
        /// <summary>
        /// Released due to normal proxy disposal, no specific issues detected
        /// </summary>
        ProxyDisposed,

        /// <summary>
        /// Released due to failure with transient issue (check what is the condition of the underlying channel)
        /// </summary>
        TransientErrorDetected,

        /// <summary>
        /// Released due to an critical error
        /// </summary>
        ErrorDetected
    }
}
