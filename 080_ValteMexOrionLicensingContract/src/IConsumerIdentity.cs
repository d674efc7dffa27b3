/*
 * Internal read-only Id shared by ConsumerIdentity and LicenseConsumer, outside the serialized
 * contract.
 */
namespace ValteMex.Orion.Licensing.Contract
{
    internal interface IConsumerIdentity
    {
        string Id { get; }
    }
}
