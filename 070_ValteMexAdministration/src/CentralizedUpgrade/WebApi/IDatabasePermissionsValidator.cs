/*
 * Validates database permissions for an SQL credentials request and returns a bool.
 */
using ValteMex.Administration.CentralizedUpgrade.WebApi.Model;

namespace ValteMex.Administration.CentralizedUpgrade.WebApi
{
    public interface IDatabasePermissionsValidator
    {
        bool Validate(SqlCredentialsRequest request);
    }
}
