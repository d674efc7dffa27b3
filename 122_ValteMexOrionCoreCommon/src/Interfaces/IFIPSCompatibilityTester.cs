using ValteMex.Orion.Core.Common.Enums;

namespace ValteMex.Orion.Core.Common.Interfaces
{
    /// <summary>
    /// Checks and switches FIPS mode. Both members work through a caller-supplied SQL connection,
    /// which the caller opens and owns.
    /// </summary>
    public interface IFIPSCompatibilityTester
    {
        /// <summary>
        /// Tests all FIPS Compatibility related to this Orion Server
        /// </summary>
        FIPSCompatibilityResult IsCompatible(System.Data.SqlClient.SqlConnection sqlConnection);

        /// <summary>
        /// Perform the requested FIPS action to enable or disable FIPS Mode
        /// </summary>
        /// <param name="enable"> true = Enable FIPS, false = Disable FIPS</param>
        ValteMex.Orion.Core.Common.Enums.FIPSCompatibilityCheckEnum FIPSUpgradeAction(int engineId,
            bool enable, System.Data.SqlClient.SqlConnection sqlConnection);
    }
}
