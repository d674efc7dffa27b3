/*
 * An IP address range with an optional database ID, ordered against other ranges by the base class
 * comparison.
 */
using System;
using ValteMex.Netflow.Utils;

namespace ValteMex.Netflow.Common
{
    public class Range : GeneralIpAddressRangeWithId, IComparable<Range>
    {
        public Range()
        { }
        public Range(NetflowIPAddress start, NetflowIPAddress end)
            : base(start, end)
        { }

        public Range(string start, string end)
            : base(new NetflowIPAddress(start), new NetflowIPAddress(end))
        { }

        public Range(int id, NetflowIPAddress start, NetflowIPAddress end)
            : base(id, start, end)
        { }


        /// <summary>
        /// Keeps the ID only when IsNew is false; a new range is copied from its start and end
        /// alone.
        /// </summary>
        public Range Clone()
        {
            if (!IsNew)
            {   // [not new - existing in database]
                return new Range(IpGroupId, Start, End);
            }
            // This range is not yet in the database
            return new Range(Start, End);
        }


        public int CompareTo(Range other)
        {
            return CompareTo<Range>(other);
        }

        /// <summary>
        /// Not virtual: Segment hides it with new, so a Segment referenced as a Range still returns
        /// the ID here.
        /// </summary>
        public int IpGroupId
        {
            get { return ID; }
        }
    }
}
