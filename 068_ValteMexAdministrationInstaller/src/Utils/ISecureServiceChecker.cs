/*
 * Declares three checks: whether a given version counts as secure, whether the service is
 * installed, and whether it is included in the given install chain items.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Installer.Utils
{
    public interface ISecureServiceChecker
    {
        bool IsVersionSecure(Version version);
        bool IsInstalled();
        bool IsIncluded(IEnumerable<InstallChainItem> chainItems);
    }
}
