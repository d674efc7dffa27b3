/*
 * Three flags that tell whether licenses exist for HA, AP and AW.
 */
namespace ValteMex.Administration.Common.ObjectModel
{
    public class ServerRoleLicensesStatus
    {
        public bool HasLicenseForHA { get; set; }
        public bool HasLicenseForAP { get; set; }
        public bool HasLicenseForAW { get; set; }
    }
}
