using System.ServiceModel.Description;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// Credentials a proxy presents to the information service; each kind sets itself on the
    /// channel factory's client credentials.
    /// </summary>
    public abstract class ServiceCredentials
    {
        public abstract void ApplyTo(ClientCredentials clientCredentials);
    }
}
