/*
 * Identifies a server as a license consumer by integer Id, equatable with other server identities.
 */
using System;

using JetBrains.Annotations;

namespace ValteMex.Orion.Licensing
{
    [PublicAPI]
    public interface IOrionServerIdentity :
        ILicenseConsumerIdentity,
        IEquatable<IOrionServerIdentity>
    {
        [PublicAPI]
        int Id { [NotNull] get; }
    }
}
