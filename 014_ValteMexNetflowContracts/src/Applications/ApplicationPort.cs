/*
 * Packs a port number, protocol flags and direction flags into one int, and keeps a separate MapTo
 * value beside it. Read-only properties decode the packed int, which also serves as the hash code.
 * Ports sort by port number alone.
 */
using System;

namespace ValteMex.Netflow.Contracts.Applications
{
    public struct ApplicationPort : IComparable<ApplicationPort>
    {
        /// <summary>
        /// Used as MapTo by the two shorter constructors; it has the same value as
        /// SpecialValues.NotMonitored.
        /// </summary>
        private const int _UNMONITORED_APP_MAP_TO = -1;

        private int _data;
        private int _mapTo;

        public ApplicationPort(int port, ApplicationProperties.ConditionDirection direction)
            : this(_UNMONITORED_APP_MAP_TO, port, ApplicationProperties.ApplicationProtocol.Both, direction)
        { }
        public ApplicationPort(int port, ApplicationProperties.ApplicationProtocol protocol, ApplicationProperties.ConditionDirection direction)
            : this(_UNMONITORED_APP_MAP_TO, port, protocol, direction)
        { }
        public ApplicationPort(int mapTo, int port, ApplicationProperties.ApplicationProtocol protocol, ApplicationProperties.ConditionDirection direction)
        {
            _mapTo = mapTo;
            // Bits 0-15 hold the port, bits 16-19 the protocol and bits 20 and up the direction.
            _data = GetHashCode(port, protocol, direction);
        }

        public int MapTo
        {
            get { return _mapTo; }
            internal set { _mapTo = value; }
        }

        public int Port
        {
            // For port 80, protocol Both and direction Destination, the packed value 0x230050
            // masks down to 0x50, which is 80.
            get { return _data & 0xFFFF; }
        }

        public bool TCP
        {
            // Shifting 0x230050 right by 16 gives 0x23. Bit 0 is set, so TCP is true; bit 1 is
            // also set, so UDP is true as well.
            get { return ((_data >> 16) & 0x01) > 0; }
        }

        public bool UDP
        {
            get { return ((_data >> 16) & 0x02) > 0; }
        }

        public ApplicationProperties.ConditionDirection Direction
        {
            // Shifts out the lower 20 bits, e.g. 0x230050 gives 2 (Destination); the number is
            // converted without checking that it is a defined member.
            get { return (ApplicationProperties.ConditionDirection)Enum.ToObject(typeof(ApplicationProperties.ConditionDirection), _data >> 20); }
        }

        /// <summary>
        /// Ports with equal port, protocol and direction share a hash code whatever their MapTo.
        /// </summary>
        public override int GetHashCode()
        {
            return _data;
        }

        public static int GetHashCode(int port, ApplicationProperties.ApplicationProtocol protocol, ApplicationProperties.ConditionDirection direction)
        {
            // Protocol and direction each have a 4-bit field, so a larger value would overlap the
            // neighbouring bits.
            if ((int)protocol > 0xF)
                throw new ArgumentOutOfRangeException("Protocol can't be bigger than 0xF");
            if ((int)direction > 0xF)
                throw new ArgumentOutOfRangeException("Direction can't be bigger than 0xF");

            // Example: 80 | (3 shifted by 16) | (2 shifted by 20) gives 0x50 | 0x30000 | 0x200000,
            // which is 0x230050.
            return port | ((int)protocol << 16) | ((int)direction << 20);
        }

        public int CompareTo(ApplicationPort other)
        {
            // Compares the port only, so two ports with the same number but a different protocol
            // or direction compare as equal.
            return Port.CompareTo(other.Port);
        }
    }
}
