/*
 * Up, Critical, NotRunning and Warning count as end statuses; every other FacilityStatusEnum value
 * returns false.
 */
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.HighAvailability.Contract.Model
{
    public static class FacilityStatusExtensions
    {
        [SuppressMessage("Design", "CA1308:NormalizeStringsToUppercase")]
        public static bool IsEndStatus(this FacilityStatusEnum enumItem)
        {
            return enumItem == FacilityStatusEnum.Up
                || enumItem == FacilityStatusEnum.Critical
                || enumItem == FacilityStatusEnum.NotRunning
                || enumItem == FacilityStatusEnum.Warning;
        }
    }
}
