/*
 * Contract returning license assignment details as a read-only collection of SeLicenseDetailModel
 * items.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    public interface ILicenseAssignmentsProvider
    {
        IReadOnlyCollection<SeLicenseDetailModel> GetOrionLicenseAssignments();
    }
}
