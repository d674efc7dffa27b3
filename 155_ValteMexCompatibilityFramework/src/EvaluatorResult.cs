using System.Collections.Generic;

namespace ValteMex.Compatibility.Framework
{
    public class EvaluatorResult
    {
        public EvaluatorStatus Status { get; private set; }
        public List<Message> Messages { get; private set; }

        /// <summary>
        /// First message, or null when there is none.
        /// </summary>
        public Message Message
        {
            get { return Messages.Count > 0 ? Messages[0] : null; }
        }

        public EvaluatorResult(EvaluatorStatus status) : this(status, null)
        {
        }

        public EvaluatorResult(EvaluatorStatus status, Message message)
        {
            Status = status;
            Messages = new List<Message>();
            if (message != null)
                Messages.Add(message);
        }
    }
}
