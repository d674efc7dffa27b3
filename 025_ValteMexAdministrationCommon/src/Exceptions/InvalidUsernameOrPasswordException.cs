/*
 * Exception that keeps its own message field instead of the base message and exposes it through an
 * overridden Message. Under opt-in serialization, Message is the only member Json.NET writes.
 * Translate replaces the message with its translation on this same instance.
 */
using System;
using ValteMex.Administration.Contract.Installer.i18n;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ValteMex.Administration.Common.Exceptions
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class InvalidUsernameOrPasswordException : Exception
    {
        protected string message;

        /// <summary>
        /// With this constructor the field stays null, so Message returns null rather than the base
        /// class default text.
        /// </summary>
        public InvalidUsernameOrPasswordException()
        { }

        public InvalidUsernameOrPasswordException(string message)
        {
            this.message = message;
        }

        [JsonProperty]
        public override string Message => message;

	    public virtual InvalidUsernameOrPasswordException Translate(ITranslator translator)
        {
            // Translate changes this instance and returns it, so it can be used directly in a
            // throw. Calling it twice passes already translated text to the translator.
            message = translator.Translate(message);
            return this;
        }

        protected InvalidUsernameOrPasswordException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
