using System;
using ValteMex.Netflow.Utils;

namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// Equality is defined by CompareTo, so two segments with equal ordering are equal regardless
    /// of id, depending on the base comparison. GetHashCode is not overridden here.
    /// </summary>
    public class Segment: Range, IComparable<Segment>, IEquatable<Segment>
    {
        public Segment(NetflowIPAddress start, NetflowIPAddress end)
            : base(start, end)
        { }
        
        /// <summary>initializes new instance of <see cref="Segment"/> with given values including the id</summary>
        /// <param name="id">identifier (ip segment id)</param>
        /// <param name="start">the start address of the range</param>
        /// <param name="end">the end address of the range</param>
        public Segment(int id, NetflowIPAddress start, NetflowIPAddress end)
            : base(id, start, end)
        { }
        
        
        public int CompareTo(Segment other)
        {
            return CompareTo<Segment>(other);
        }

        /// <summary>A segment cannot have a group id, because segment can belong to more than one group.</summary>
        /// <exception cref="InvalidOperationException">Always thrown on call.</exception>
        public new int IpGroupId
        {
            get { throw new InvalidOperationException("Segments don't have one IP group."); }
        }

        public int IpSegmentId
        {
            get { return ID; }
        }

        /// <summary>
        /// A null other is passed to CompareTo unchecked, so its result depends on how the base
        /// comparison handles null.
        /// </summary>
        public bool Equals(Segment other)
        {
            return CompareTo(other) == 0;
        }
    }
}
