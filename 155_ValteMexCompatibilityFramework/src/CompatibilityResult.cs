using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Compatibility.Framework
{
    /// <summary>
    /// Outcome of comparing two products; Message is never null, like CanInstallResult's.
    /// </summary>
    public class CompatibilityResult
    {
        public bool Compatible { get; private set; }
        public IList<Message> Messages { get; private set; }

        public Message Message
        {
            get { return Messages.Count > 0 ? Messages[0] : new Message(string.Empty, MessageCodes.Success); }
        }

        public CompatibilityResult(bool compatible, IEnumerable<Message> messages)
        {
            Compatible = compatible;
            Messages = messages == null ? new List<Message>() : messages.ToList();
        }
    }
}
