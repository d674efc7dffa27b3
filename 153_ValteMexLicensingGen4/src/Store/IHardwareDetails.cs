using System.Collections.Generic;

namespace ValteMex.Licensing.Gen4.Store {
    using ValteMex.Licensing.Gen4.Models;

    using ValteMex.Logging;

    /// <summary>
    /// Describes the platform that the current software is running on.
    /// </summary>
    /// <remarks>
    /// In general there are two things that are considered to be the same_valtemex_installation; the user name and the machine hardware.
    /// 
    /// In the 3rd generation we can log into a store based upon either keying parameter OR a combination of the two. By slipping hardware
    /// into the new store's HardwareAlternatives collection you can also enable a series of alternate platorms to trivially migrate with the
    /// store.
    /// </remarks>
    public interface IHardwareDetails
    {
        /// <summary>
        /// Key for the current platform. A store can be opened by the primary key or by any
        /// alternate key.
        /// </summary>
        byte[] PrimaryKey { get; }
        /// <summary>
        /// Extra hardware keys that let the store migrate to other platforms. It may be empty.
        /// </summary>
        IEnumerable<byte[]> AlternateKeys { get; }
    }
}
