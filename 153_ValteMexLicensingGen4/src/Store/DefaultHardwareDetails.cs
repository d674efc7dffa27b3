using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Licensing.Gen4.Utils;

// ReSharper disable once CheckNamespace
namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// Uses ComputerEnvironmentFactory.Create().VolumeSerialNumber as the primary hardware key
    /// </summary>
    public class DefaultHardwareDetails : IHardwareDetails
    {
        /// <summary>Create an instance with a provider that, unless overridden will return no alternate keys.  The provider
        /// must return an distinct set of non-null alternate keys which are complementary to and don't repeat the PrimaryKey.</summary>
        /// <param name="provider">Optional function generating a collection of cached salient node data.
        /// </param>
        public DefaultHardwareDetails(Func<IEnumerable<byte[]>> provider = null)
        {
            // The default provider yields no alternate keys, so only PrimaryKey can match.
            _provider = provider ?? Enumerable.Empty<byte[]>;
        }

        /// <summary>
        /// Evaluated on every access; the byte count follows the type of VolumeSerialNumber, and
        /// node lock code reads its first 4 bytes.
        /// </summary>
        public byte[] PrimaryKey => BitConverter.GetBytes(ComputerEnvironmentFactory.Create().VolumeSerialNumber);

        public IEnumerable<byte[]> AlternateKeys => _provider();

        private readonly Func<IEnumerable<byte[]>> _provider;
    }
}
