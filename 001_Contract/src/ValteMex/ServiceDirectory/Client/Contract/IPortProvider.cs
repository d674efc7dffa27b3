/*
 * Contract for reading a port number and its sharing and dynamic flags, and saving a port.
 */
namespace ValteMex.ServiceDirectory.Client.Contract
{
    public interface IPortProvider
    {
        int GetPortNumber();

        bool GetPortSharingFlag();

        bool GetDynamicPortFlag();

        void SavePortNumber(int portNumber);
    }
}
