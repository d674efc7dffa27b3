/*
 * Exception for a server address that is not an active primary Orion server, with the usual
 * message and serialization constructors plus one that builds a localized message.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Administration.Contract.Installer.i18n;

namespace ValteMex.Administration.DataProviders.Exceptions
{
    [Serializable]
    public class InvalidServerTypeException : Exception
    {
        public InvalidServerTypeException()
        {
        }

        public InvalidServerTypeException(string message)
            : base(message)
        {
        }

        public InvalidServerTypeException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// The English text is the translation key and the address fills its {0} slot; translator
        /// must be non-null because it is called while the base constructor's argument is built.
        /// </summary>
        public InvalidServerTypeException(string address, ITranslator translator)
            : base(translator.Translate("The provided server \"{0}\" address is not an active primary Orion server. Enter an active primary Orion server address.", address))
        {
        }

        protected InvalidServerTypeException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
