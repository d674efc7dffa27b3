/*
 * Installer exception for message security failures that look like clock skew between machines.
 * IsTimeException decides this by matching fixed English phrases in the outer and inner messages.
 * The constructors pass the base a fixed explanation, translated in one of them, together with a
 * knowledge-base link.
 */
using System;
using System.ServiceModel.Security;
using ValteMex.Administration.Contract.Installer.i18n;

namespace ValteMex.Administration.Contract.ObjectModel.Exceptions
{
    [Serializable]
    public class TimeDifferenceSecurityException : BaseInstallerException
    {
        private static readonly string TimeDifferenceMessage = "An error occurred when verifying security for the message. This issue might occur because of time not synchronized between machines.";
        private static readonly string KbLink = "https://support.example/documentation/kbloader.aspx?kb=SF11482";
        private static readonly string ErrorMessageCriteria = "An unsecured or incorrectly secured fault was received from the other party";
        private static readonly string InnerExceptionMessageCriteria = "An error occurred when verifying security for the message";

        public TimeDifferenceSecurityException()
            : base(TimeDifferenceMessage, "", "", KbLink)
        {
        }

        public TimeDifferenceSecurityException(ITranslator translator)
            : base(translator.Translate(TimeDifferenceMessage), "", "", KbLink)
        {
        }

        /// <summary>
        /// The inner exception is checked for null before its message is read. Matching uses
        /// case-sensitive substring search, so any change in wording returns false.
        /// </summary>
        public static bool IsTimeException(MessageSecurityException ex)
        {
            return ex.InnerException != null && ex.Message.Contains(ErrorMessageCriteria) &&
                   ex.InnerException.Message.Contains(InnerExceptionMessageCriteria);
        }
    }
}
