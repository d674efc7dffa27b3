namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Symmetric key, IV and algorithm name kept in the ancillary store.
    /// </summary>
    public class AncillaryEncData
    {
        public byte[] Key { get; set; }

        public byte[] InitVector { get; set; }

        public string Algorithm { get; set; }
    }
}
