/*
 * Plugin contract with just two operations: Start and Stop.
 */
namespace ValteMex.Netflow.FastBit.Contract
{
    public interface INTAFastBitServerPlugin
    {
        void Start();
        void Stop();
    }
}
