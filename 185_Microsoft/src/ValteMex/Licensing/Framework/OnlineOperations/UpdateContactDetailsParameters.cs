/*
 * Plain holder for the activation key, machine id and contact values that are copied into the
 * update request.
 */
namespace ValteMex.Licensing.Framework.OnlineOperations
{
    internal class UpdateContactDetailsParameters
    {
        public string ActivationKey { get; set; }
        public string MachineId { get; set; }
        public string ContactName { get; set; }
        public string ContactEmail { get; set; }
        public string ContactPhone { get; set; }
    }
}
