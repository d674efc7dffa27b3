/*
 * Settable product version and release date; the internal extension adds an optional license
 * template id.
 */
using System;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface IProductVersionDetails
    {
        Version Version { get; set; }

        DateTime? Rtm { get; set; }
    }

    internal interface IProductVersionDetailsInternal : IProductVersionDetails
    {
        int? LicenseTemplateId { get; set; }
    }
}
