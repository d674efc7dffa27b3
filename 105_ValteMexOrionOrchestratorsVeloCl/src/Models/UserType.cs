/*
 * Lists two kinds of user, with Operator set to 0 and Enterprise set to 1.
 */
namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models
{
    public enum UserType
    {
        Operator = 0,
        Enterprise = 1
    }
}
