/*
 * Named, switchable group of IP ranges mapped to XML: Name and Enabled become attributes, each
 * range becomes a Range element, and the nullable id stays out of XML. Contains asks each range in
 * turn. Caption builds display text from the name and the ranges. Clone copies the group and
 * clones each range.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using ValteMex.Netflow.Utils;

namespace ValteMex.Netflow.Common
{
    public sealed class IPAddressGroup
    {
        private int? _id;
        private string _name;
        private readonly List<Range> _ranges = new List<Range>();

        public IPAddressGroup()
        {
            _id = null;
        }

        public IPAddressGroup(int id) : this(id, false)
        {
        }

        public IPAddressGroup(int id, bool enabled)
        {
            _id = id;
            Enabled = enabled;
        }

        [XmlAttribute("enabled")]
        public bool Enabled { get; set; }

        [XmlIgnore]
        public bool IsNew => _id == null;

        [XmlIgnore]
        public int ID
        {
            // A group without an id reads as 0 here; the range base class's ID throws in that
            // case.
            get { return _id.GetValueOrDefault(); }
            set { _id = value; }
        }

        [XmlAttribute("description")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlIgnore]
        public string Caption
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (Range rg in Ranges)
                    sb.AppendFormat("{0},", rg.ToString());
                if (sb.Length > 0)
                    return string.Format("{0} ({1})", Name, sb.ToString().TrimEnd(','));

                return Name;
            }
        }

        [XmlIgnore]
        public string CaptionTruncated
        {
            get { return StringHelper.TruncateLongText(Caption); }
        }

        [XmlElement("Range")]
        public List<Range> Ranges
        {
            // There is no setter: XmlSerializer fills the existing list through this getter when
            // it reads Range elements.
            get { return _ranges; }
        }

        public bool Contains(NetflowIPAddress ipAddress)
        {
            // Returns true as soon as any range matches; a group with no ranges contains nothing.
            foreach (Range range in _ranges)
            {
                if (range.Match(ipAddress))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the range as it is, without the start/end check done by the other overload.
        /// </summary>
        public void AddRange(Range range)
        {
            _ranges.Add(range);
        }

        public void AddRange(int rangeID, NetflowIPAddress startIP, NetflowIPAddress endIP)
        {
            // Start equal to End is allowed and gives a single-address range.
            if (startIP > endIP)
                throw new ArgumentException("startIP>endIP");

            Range newRange = new Range(rangeID, startIP, endIP);
            _ranges.Add(newRange);
        }

        public object Clone()
        {
            // A new group stays new in the copy, so IsNew is kept.
            IPAddressGroup copy = IsNew ? new IPAddressGroup() : new IPAddressGroup(ID);
            copy.Name = Name;
            copy.Enabled = Enabled;

            foreach (Range rg in Ranges)
                copy.AddRange(rg.Clone());

            return copy;
        }

        #region overrides
        public override bool Equals(object obj)
        {
            IPAddressGroup other = obj as IPAddressGroup;
            if (other != null)
            {
                // Ranges are not compared, so groups with the same id, name and flag but different
                // ranges are equal.
                if (other.ID == ID && other.Name == Name && other.Enabled == Enabled)
                    return true;

                return false;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }
}
