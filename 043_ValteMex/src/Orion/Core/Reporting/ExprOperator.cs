/*
 * Describes a filter operator that can be serialized as a data contract: its display name, RefID,
 * operator type and the data declaration types it accepts. ParseQuery is the hook that turns an
 * expression using the operator into query text. This base version throws, so every operator that
 * is used in parsing needs a subclass that overrides it.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Strings;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting
{
    [DataContract]
    public class ExprOperator
    {
        /// <summary>
        /// Extra arguments after the type become the SupportedTypes array. With none, the array is
        /// empty.
        /// </summary>
        internal ExprOperator(string displayName, string refID, OperatorType type, params DataDeclarationType[] supportedTypes)
        {
            this.DisplayName = displayName;
            this.RefID = refID;
            this.Type = type;
            this.SupportedTypes = supportedTypes;
        }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string RefID { get; set; }

        [DataMember]
        public OperatorType Type { get; set; }

        [DataMember]
        public DataDeclarationType[] SupportedTypes { get; set; }

        public virtual void ParseQuery(Expr ex, IQueryBuilderContext context)
        {
            throw new NotImplementedException("Operator not implement " + this.RefID);
        }
    }
}
