/*
 * Contract reporting whether OIP data may be sent and returning two GUID identifiers.
 */
using System;

namespace ValteMex.Administration.Common.Installer
{
    public interface IMainPollerOipOptInDetector
    {
        bool CanSendOip();
        Guid GetMainPollerId();
        Guid GetCentralizedUpgradeOipIdSession();
    }
}
