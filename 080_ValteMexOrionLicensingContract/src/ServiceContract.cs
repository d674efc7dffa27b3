namespace ValteMex.Orion.Licensing.Contract
{
    /// <summary>
    /// Shared values of the licensing service contract.
    /// </summary>
    public static class ServiceContract
    {
        /// <summary>
        /// The XML namespace of the licensing contract and its data types.
        /// </summary>
        public const string Namespace = "http://schemas.licensing.example/2016/Orion/Licensing";
    }
}
