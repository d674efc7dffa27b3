/*
 * Holds entity IDs, or groups of them with group key values, paired with their poller assignments,
 * and renders each holder as readable text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Collector.Plugins.Pollers;
using System.Linq;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Collector.Plugins
{

    /// <summary>
    /// collection of entitie IDs with assigned pollers
    /// </summary>
    public class NetObjectPollers
    {
        public int NetObjectID;

        public IEnumerable<PollerAssignment> Pollers;

        /// <summary>
        /// Gives, for example, Entity[5] followed by each poller's own text on its own line, or
        /// Entity[5] no pollers assigned when Pollers is null or empty.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Entity[");
            sb.Append(this.NetObjectID);

            // Count() and the join each enumerate Pollers, so a lazy sequence must yield the same
            // items both times.
            if (this.Pollers != null && this.Pollers.Count() > 0)
            {
                sb.AppendLine("] pollers:");
                sb.Append(string.Join(Environment.NewLine, this.Pollers.Select(p => p.ToString()).ToArray()));
            }
            else
                sb.Append("] no pollers assigned");

            return sb.ToString();
        }
    }

    /// <summary>
    /// collection of entitie IDs with assigned pollers
    /// </summary>
    public class GroupNetObjectPollers
    {
        /// <summary>
        /// ID of tje entity group
        /// </summary>
        public int GroupID;

        /// <summary>
        /// Key values for the group (vid, fileId, modelName...)
        /// </summary>
        public IEnumerable<object> GroupKeyValues;

        /// <summary>
        /// IDs of affected entities
        /// </summary>
        public IEnumerable<int> NetObjectIDs;

        /// <summary>
        /// Pollers to execute
        /// </summary>
        public IEnumerable<PollerAssignment> Pollers;


        /// <summary>
        /// Gives, for example, EntityGroup[1,2] KeyValues[vid,7] Group[3] and then the pollers; a
        /// null or empty ID or key list leaves its brackets empty.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("EntityGroup[");
            if (this.NetObjectIDs != null && this.NetObjectIDs.Count() > 0)
            {
                sb.Append(string.Join(",", this.NetObjectIDs.Select(e => Convert.ToString(e)).ToArray()));
            }

            sb.Append("] KeyValues[");
            if (this.GroupKeyValues != null && this.GroupKeyValues.Count() > 0)
            {
                // Convert.ToString turns each key object into text, and a null key becomes an
                // empty string.
                sb.Append(string.Join(",", this.GroupKeyValues.Select(e => Convert.ToString(e)).ToArray()));
            }

            sb.Append("] Group[");
            sb.Append(this.GroupID);

            if (this.Pollers != null && this.Pollers.Count() > 0)
            {
                // AppendLine puts the first poller on a new line after the header, and later
                // pollers are separated by Environment.NewLine.
                sb.AppendLine("] pollers:");
                sb.Append(string.Join(Environment.NewLine, this.Pollers.Select(p => p.ToString()).ToArray()));
            }
            else
                sb.Append("] no pollers assigned");

            return sb.ToString();
        }
    }
}
