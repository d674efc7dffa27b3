/*
 * Installer exception that holds an option validation result and, when translated, appends that
 * result's messages to the base message. The result travels through runtime serialization under a
 * fixed key, so a deserialized copy can still be translated.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Administration.Contract.Host.Options;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Contract.Exceptions
{
    [Serializable]
    public class InvalidOptionsException : BaseInstallerException
    {
        public const string TextMessage = "Provided program options are not correct. Details:";
        
        private readonly ValidationResult validationErrors;

        private const string validationerrors = "ValidationErrors";

        /// <summary>
        /// The base receives the fixed English text and three empty strings.
        /// </summary>
        public InvalidOptionsException(ValidationResult validationErrors) 
            : base(TextMessage, string.Empty, string.Empty, string.Empty)
        {
            Require.NotNull(validationErrors);

            this.validationErrors = validationErrors;
        }

        protected InvalidOptionsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            validationErrors = (ValidationResult) info.GetValue(validationerrors, typeof(ValidationResult));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(validationerrors, validationErrors);
        }

        /// <summary>
        /// Each entry becomes its option name, a dash and its translated message, and the entries
        /// are joined by spaces after the base text, for example " Port - msg1 Path - msg2".
        /// Entries whose IsValid is true are included as well, since no filter is applied.
        /// </summary>
        public override BaseInstallerException Translate(ITranslator translator)
        {
            base.Translate(translator);

            var translatedAdditionalInfo = validationErrors
                .Errors
                .Select(item => item.OptionName + " - " + translator.Translate(item.Message)).ToArray();

            message += " " + string.Join(" ", translatedAdditionalInfo);

            return this;
        }
    }
}
