/*
 * Plugin entry point whose Start returns a bool result to the caller.
 */
namespace ValteMex.HighAvailability.Contract
{
    abstract public class PluginBase
    {
        abstract public bool Start();
    }
}
