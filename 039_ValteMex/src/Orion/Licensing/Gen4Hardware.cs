/*
 * Exposes the PrimaryKey bytes of a freshly built DefaultHardwareDetails.
 */
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Orion.Licensing
{
    internal class Gen4Hardware
    {
        public byte[] GetHardwareDetails()
        {
            var details = new DefaultHardwareDetails();

            return details.PrimaryKey;
        }
    }
}
