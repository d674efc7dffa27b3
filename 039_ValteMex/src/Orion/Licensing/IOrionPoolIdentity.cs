/*
 * Identifies a pool as a license consumer by integer Id, equatable with other pool identities.
 */
using System;

using JetBrains.Annotations;

namespace ValteMex.Orion.Licensing
{
    [PublicAPI]
    public interface IOrionPoolIdentity :
        ILicenseConsumerIdentity,
        IEquatable<IOrionPoolIdentity>
    {
        [PublicAPI]
        int Id { [NotNull] get; }
    }
}
