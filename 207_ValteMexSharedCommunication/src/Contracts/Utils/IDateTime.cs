using System;

namespace ValteMex.SharedCommunication.Contracts.Utils
{
    public interface IDateTime
    {
        DateTime UtcNow { get; }
    }
}
