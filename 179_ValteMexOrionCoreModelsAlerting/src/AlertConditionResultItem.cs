/*
 * Holds one object's condition outcome: its id, caption, boolean state and evaluation context.
 */
using System;

namespace ValteMex.Orion.Core.Models.Alerting
{
    public sealed class AlertConditionResultItem
    {
        public string ObjectId { get; set; }

        public string Caption { get; set; }

        public bool State { get; set; }

        public AlertEvaluationContext Context { get; set; }

        /// <summary>
        /// Skips every check, so ObjectId and Caption start null.
        /// </summary>
        public AlertConditionResultItem() { }

        public AlertConditionResultItem(string objectId, bool state, AlertEvaluationContext context)
            : this(objectId, string.Empty, state, context) { }

        public AlertConditionResultItem(string objectId, string caption, bool state, AlertEvaluationContext context)
        {
            // An empty id is rejected too, with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(objectId))
            {
                throw new ArgumentNullException("objectId");
            }

            // Only null is rejected; the three-argument constructor passes string.Empty, which is
            // allowed, and a null context is accepted.
            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }

            ObjectId = objectId;
            Caption = caption;
            State = state;
            Context = context;
        }
    }
}
