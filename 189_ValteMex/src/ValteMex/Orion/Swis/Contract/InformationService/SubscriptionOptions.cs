namespace ValteMex.Orion.Swis.Contract.InformationService
{
    /// <summary>
    /// Options of one subscription, handed to providers that honour them; the base provider
    /// ignores them.
    /// </summary>
    public class SubscriptionOptions
    {
    }
}
