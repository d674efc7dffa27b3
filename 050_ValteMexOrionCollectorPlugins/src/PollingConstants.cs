/*
 * Option enums for counter rollover method, availability calculation basis and serialization
 * format; each starts at 1, so 0 names no member.
 */
namespace ValteMex.Orion.Collector.Plugins
{
    public enum CounterRollOverMethod
    {
        Method1 = 1,
        Method2 = 2
    }

    public enum AvailabilityCalulationMethod
    {
        NodeStatus = 1,
        PacketLoss = 2
    }
}

namespace ValteMex.Orion.Collector.Plugins.Enums
{
    public enum SerializationMethod
    {
        Xml = 1, Json = 2
    }
}
