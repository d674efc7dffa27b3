namespace ValteMex.Orion.Core.Common.Enums
{
    /// <summary>
    /// Tells the transfer mode of the WCF Endpoint 
    /// </summary>
    public enum TransferModeEnum
    {
        /// <summary>
        /// Default, when nothing specific for a endpoint is set
        /// </summary>
        Buffered = 0,

        /// <summary>
        /// Must set to specific endpoints
        /// </summary>
        Streamed = 1
    }
}
