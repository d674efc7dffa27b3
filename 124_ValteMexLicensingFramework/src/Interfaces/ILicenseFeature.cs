namespace ValteMex.Licensing.Framework.Interfaces
{
    /// <summary>
    /// Interface defining a license feature
    /// </summary>
    public interface ILicenseFeature
    {
        /// <summary>
        /// The feature name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// No of instances available
        /// </summary>
        ulong Available { get; }

        /// <summary>
        /// maximum possible value
        /// </summary>
        ulong MaxValue { get; }
    }
}
