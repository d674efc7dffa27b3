using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// ADF hardware details - container for the primary key and additional keys to lookup license.
    /// </summary>
    public class AdfHardwareDetails : IHardwareDetails
    {
        /// <summary>
        /// Evaluated again on every AlternateKeys read, so results can change between reads.
        /// </summary>
        private readonly Func<IEnumerable<byte[]>> _provider;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdfHardwareDetails"/> class.
        /// </summary>
        /// <param name="primaryKey">Primary key.</param>
        /// <param name="provider">Alternate keys provider (or none, if empty is desired).</param>
        public AdfHardwareDetails(byte[] primaryKey, Func<IEnumerable<byte[]>> provider = null)
        {
            // A missing provider yields no alternate keys rather than null.
            _provider = provider ?? Enumerable.Empty<byte[]>;

            PrimaryKey = primaryKey;
        }

        /// <inheritdoc/>
        public byte[] PrimaryKey { get; }

        /// <inheritdoc/>
        public IEnumerable<byte[]> AlternateKeys => _provider();
    }
}
