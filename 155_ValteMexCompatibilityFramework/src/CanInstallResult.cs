/*
 * Carries the outcome of an install check: a success flag and a message list. The list is copied
 * from the caller's sequence at construction, and its first entry serves as the headline message.
 */
using System.Linq;
using System.Collections.Generic;
using ValteMex.Compatibility.Framework;

namespace ValteMex.Compatibility.Framework
{
    public class CanInstallResult
    {
        public bool Successful { get; private set; }
        public IList<Message> Messages { get; private set; }
        
        /// <summary>
        /// Returns the first message; an empty list yields a fresh message with empty text and the
        /// Success code.
        /// </summary>
        public Message Message
        {
            get
            {
                if (Messages.Count > 0)
                {
                    return Messages[0];
                }
                return new Message(string.Empty, MessageCodes.Success);
            }
        }
        
        public CanInstallResult(bool successful) : this(successful, null)
        {
        }

        public CanInstallResult(bool successful, IEnumerable<Message> messages)
        {
            this.Successful = successful;
            this.Messages = messages == null 
                ? new List<Message>()
                : messages.ToList();
        }
    }
}
