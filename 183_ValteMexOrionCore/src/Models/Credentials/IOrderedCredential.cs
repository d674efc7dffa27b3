/*
 * Gives a credential a settable integer Order for sorting or ranking.
 */
namespace ValteMex.Orion.Core.Models.Credentials
{
    public interface IOrderedCredential
    {
        int Order { get; set; }
    }
}
