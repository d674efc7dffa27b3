using System;

namespace ValteMex.Collector.Contract.PollingTags
{
    /// <summary>
    /// A tag that the host puts on an entity's polling (e.g. a feature the entity is not licensed for).
    /// </summary>
    [Serializable]
    public class PollingTag
    {
    }
}
