using System;

namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Identifies a consumer that licenses are assigned to: an Orion server or a pool.
    /// </summary>
    public interface ILicenseConsumerIdentity : IEquatable<ILicenseConsumerIdentity>
    {
    }
}
