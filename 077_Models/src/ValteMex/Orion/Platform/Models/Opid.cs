/*
 * Models an identifier made of an optional leading instance site id, an entity type and one or
 * more integer ids, written as "site_type_id_id". Parse reads that text, ToString writes the same
 * shape back, and equality and hashing follow those fields.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValteMex.Orion.Platform.Models
{
    public class Opid
    {
        public int? InstanceSiteId { get; private set; }
        public string EntityType { get; private set; }
        public int[] EntityIds { get; private set; }

        /// <summary>
        /// Used only by Parse, which sets the properties directly without the public constructor's
        /// checks.
        /// </summary>
        private Opid()
        {
        }

        public Opid(string entityType, int[] entityIds, int? instanceSiteId = null)
        {
            if (string.IsNullOrWhiteSpace(entityType)) throw new ArgumentException("entityType is null or empty or whitespace");
            if (entityIds == null || entityIds.Length == 0) throw new ArgumentException("entityIds is null or empty");

            EntityType = entityType;
            EntityIds = entityIds;
            InstanceSiteId = instanceSiteId;
        }

        public static Opid Parse(string opid)
        {
            // Group 1 is the optional site digits, group 3 the type (letters, digits, dots) and
            // group 4 the underscore-joined ids. The pattern is unanchored, so it can match inside
            // longer text. Example: "12_Orion.Nodes_5_7" gives site 12, type "Orion.Nodes" and ids
            // [5,7].
            var match = Regex.Match(opid, @"([0-9]*)([_]{0,1})([a-zA-Z0-9.]+)_([0-9_]+)");
            if (!match.Success) throw new ArgumentException("Argument is not valid OPID");

            Opid returnValue = new Opid
            {
                EntityType = match.Groups[3].Value,
                EntityIds = match.Groups[4].Value.Split('_').Select(id => int.Parse(id)).ToArray()
            };

            if (match.Groups[1].Length > 0)
                returnValue.InstanceSiteId = int.Parse(match.Groups[1].Value);
            return returnValue;
        }

        public override string ToString()
        {
            string opid = "";
            if (InstanceSiteId.HasValue) opid = $"{InstanceSiteId}_";
            if (EntityType != null) opid += EntityType;
            if (EntityIds != null) opid += "_" + string.Join("_", EntityIds);
            return opid;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Opid)) return false;
            Opid comparedObj = (Opid)obj;

            return comparedObj.InstanceSiteId == InstanceSiteId
                && comparedObj.EntityType == EntityType
                && comparedObj.EntityIds.SequenceEqual(EntityIds);
        }

        public override int GetHashCode()
        {
            // Hashes the text form, which is built from the same fields Equals compares.
            return ToString().GetHashCode();
        }
    }
}
