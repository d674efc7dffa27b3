using System;
using ValteMex.SharedCommunication.Contracts.Utils;

namespace ValteMex.SharedCommunication.Utils
{
    public class PlatformDateTime : IDateTime
    {
        public DateTime UtcNow => DateTime.UtcNow;
    }
}
