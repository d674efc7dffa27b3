/*
 * Base for IP ranges that may carry a database id. It holds inclusive Start and End addresses and
 * exposes them to XmlSerializer as the string attributes "from" and "to". It also offers
 * containment tests, ordering and display text.
 */
using System;
using System.Xml.Serialization;

namespace ValteMex.Netflow.Common
{
    public class GeneralIpAddressRangeWithId
    {
        /// <summary>
        /// Null until an id is assigned; IsNew reports that state.
        /// </summary>
        protected int? id;

        protected GeneralIpAddressRangeWithId()
        {
        }

        protected GeneralIpAddressRangeWithId(NetflowIPAddress start, NetflowIPAddress end)
        {
            Start = start;
            End = end;
        }

        protected GeneralIpAddressRangeWithId(int id, NetflowIPAddress start, NetflowIPAddress end)
        {
            this.id = id;
            End = end;
            Start = start;
        }

        [XmlIgnore]
        public bool IsNew => !id.HasValue;

        [XmlIgnore]
        [Obsolete("Use IpGroupId or IpSegmentId properties.")]
        public int ID
        {
            // Reading this while no id is set throws InvalidOperationException from
            // Nullable.Value.
            get { return id.Value; }
            set { id = value; }
        }

        [XmlIgnore]
        public NetflowIPAddress Start { get; set; }

        [XmlIgnore]
        public NetflowIPAddress End { get; set; }

        [XmlAttribute("from")]
        public string StartIP
        {
            get { return Start.ToString(); }
            // Parsing goes through IPAddress.Parse, so an invalid string throws FormatException
            // during deserialization.
            set { Start = new NetflowIPAddress(value); }
        }

        [XmlAttribute("to")]
        public string EndIP
        {
            get { return End.ToString(); }
            set { End = new NetflowIPAddress(value); }
        }

        public bool Match(NetflowIPAddress ipAddress)
        {
            return ipAddress >= Start && ipAddress <= End;
        }

        public int CompareTo<T>(T other) where T : GeneralIpAddressRangeWithId
        {
            int cmp = Start.CompareTo(other.Start);

            if (cmp != 0)
                return cmp;

            return End.CompareTo(other.End);
        }

        public override string ToString()
        {
            // A one-address range prints as that address alone rather than "x - x".
            if (Start == End)
                return Start.ToString();

            return string.Format("{0} - {1}", Start, End);
        }
    }
}
