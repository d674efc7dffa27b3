namespace ValteMex.Orion.Core.Models.Credentials
{
    public interface IOrderedCredential
    {
        /// <summary>
        /// an orderd credential has a number representing the order value in which the credential is used
        /// for polling.
        /// </summary>
        int Order { get; set; }
    }
}
