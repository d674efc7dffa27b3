/*
 * Fixed-value IPortProvider: port 17777 with sharing on and dynamic allocation off; SavePortNumber
 * discards its argument, so GetPortNumber never changes.
 */
namespace ValteMex.ServiceDirectory.Client.Contract
{
    public sealed class PortProvider : IPortProvider
    {
        public int GetPortNumber()
        {
            return 17777;
        }

        public bool GetPortSharingFlag()
        {
            return true;
        }

        public bool GetDynamicPortFlag()
        {
            return false;
        }
        public void SavePortNumber(int portNumber)
        { }
    }
}
