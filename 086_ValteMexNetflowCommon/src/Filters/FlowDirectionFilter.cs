/*
 * Represents a filter on flow direction, parsed from "FD:Ingress", "FD:Egress" or "FD:Both" into a
 * flags value. One helper builds the filter from that value, and another picks a localized title
 * from the two direction bits. No FiltersNameProvider is used; it stays null.
 */
using System;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Common.Filters
{
    public class FlowDirectionFilter : INetflowFilter
    {
        /// <summary>
        /// Both equals Ingress | Egress, so Contains can test each direction bit on its own.
        /// </summary>
        [Flags]
        public enum FlowDirectionType
        {
            Ingress = 1,
            Egress = 2,
            Both = 3
        }

        private readonly string _filterID;
        private const string REGEX_ID = "[FD:](([Ii][Nn][Gg][Rr][Ee][Ss])|([Ee][Gg][[Rr][Ee][Ss][Ss])|([Bb][Oo][Tt][Hh]))";
        private FlowDirectionType _direction;

        /// <summary>
        /// Only the three named values are accepted; 0 or any other value throws
        /// InvalidOperationException.
        /// </summary>
        public static FlowDirectionFilter CreateFlowDirectionFilterFromEnum(FlowDirectionType flowDirection)
        {
            switch (flowDirection)
            {
                case FlowDirectionType.Ingress:
                    return new FlowDirectionFilter("FD:Ingress");

                case FlowDirectionType.Egress:
                    return new FlowDirectionFilter("FD:Egress");

                case FlowDirectionType.Both:
                    return new FlowDirectionFilter("FD:Both");

                default:
                    throw new InvalidOperationException(string.Format("Flow direction: '{0}' is not supported.", flowDirection));
            }
        }

        public FlowDirectionFilter(string pNewFilterID)
        {
            FiltersNameProvider = null;
            // The first parsed id decides the direction, and the normalized text returned through
            // the ref argument becomes FilterID.
            var id = FilterUtils.ParseFilterID(ref pNewFilterID, REGEX_ID, Prefix)[0];
            _filterID = pNewFilterID;

            // Matching ignores case, so "FD:egress" gives Egress. Any id other than ingress or
            // egress falls through to Both.
            if (string.Compare(id.ToString(), "ingress", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                _direction = FlowDirectionType.Ingress;
            }
            else if (string.Compare(id.ToString(), "egress", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                _direction = FlowDirectionType.Egress;
            }
            else
            {
                _direction = FlowDirectionType.Both;
            }
        }

        public IFiltersNameProvider FiltersNameProvider { get; private set; }

        public FlowDirectionType Direction
        {
            get { return _direction; }
        }

        public string DirectionTitle
        {
            get { return GetFlowDirectionTitle(Direction.Contains(FlowDirectionType.Ingress), Direction.Contains(FlowDirectionType.Egress)); }
        }

        /// <summary>
        /// When both flags are set the combined title wins, and with neither set the egress title
        /// is returned.
        /// </summary>
        public static string GetFlowDirectionTitle(bool ingress, bool egress)
        {
            if (ingress && egress)
            {
                return Resources.FlowDirection_both;
            }
            if (ingress)
            {
                return Resources.FlowDirection_ingress;
            }
            return Resources.FlowDirection_egress;
        }

        public bool IsViewDefinition => false;

        public String FilterID
        {
            get { return _filterID; }
        }

        public String GetName(String id)
        {
            throw new NotImplementedException();
        }

        public String[] FilterIDs
        {
            get { throw new NotImplementedException(); }
        }

        public Boolean IsExclusive
        {
            get { throw new NotImplementedException(); }
        }

        public string Prefix
        {
            get { return "FD:"; }
        }

        public void Include(String[] ids)
        {
            throw new NotImplementedException();
        }

        public void Exclude(String[] ids)
        {
            throw new NotImplementedException();
        }

        public bool IsBidirectional => false;
    }

    public static class FlowDirectionTypeHelper
    {
        /// <summary>
        /// Returns true when every bit of compareTo is set. Both.Contains(Ingress) is true,
        /// Ingress.Contains(Both) is false, and a compareTo of 0 is always contained.
        /// </summary>
        public static bool Contains(this FlowDirectionFilter.FlowDirectionType flowDirectionType, FlowDirectionFilter.FlowDirectionType compareTo)
        {
            return (flowDirectionType & compareTo) == compareTo;
        }
    }
}
