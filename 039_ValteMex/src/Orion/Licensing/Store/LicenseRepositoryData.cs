namespace ValteMex.Orion.Licensing.Store
{
    /// <summary>
    /// Either array may be null; Save falls back to Current for a null part.
    /// </summary>
    public class LicenseRepositoryData
    {
        /// <summary>Gets primary store content</summary>
        public byte[] Primary { get; set; }

        /// <summary>Gets ancillary store content</summary>
        public byte[] Ancillary { get; set; }
    }
}
