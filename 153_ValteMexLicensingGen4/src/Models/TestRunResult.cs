namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// This enum represents the different result types for a single license test
    /// </summary>
    public enum TestRunResult
    {
        /// <summary>
        /// Indicates that the test was not executed.
        /// </summary>
        NotExecuted,
        /// <summary>
        /// Indicates that the test executed successfully and gave back an informative result about the license.
        /// </summary>
        Informative,
        /// <summary>
        /// Indicates that the test executed successfully.
        /// </summary>
        Success,
        /// <summary>
        /// Indicates that the test failed.
        /// </summary>
        Failure
    }
}
