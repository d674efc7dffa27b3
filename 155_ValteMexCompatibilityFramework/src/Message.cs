using System.Collections.Generic;

namespace ValteMex.Compatibility.Framework
{
    /// <summary>
    /// A result text with its code; Parameters carry the product descriptions it names.
    /// </summary>
    public class Message
    {
        public string Content { get; private set; }
        public MessageCodes Code { get; private set; }
        public IList<object> Parameters { get; private set; }

        public Message(string content, MessageCodes code) : this(content, code, null)
        {
        }

        public Message(string content, MessageCodes code, List<object> parameters)
        {
            Content = content;
            Code = code;
            Parameters = parameters ?? new List<object>();
        }

        public override string ToString()
        {
            return Content;
        }
    }
}
