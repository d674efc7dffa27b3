using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Diagnostics.SendDiagnostics
{
    /// <summary>
    /// Settings for sending files and a message to the support contact.
    /// </summary>
    public class LeapFileSetting
    {
        /// <summary>
        /// Parameterless constructor leaves every string null and NotifyDownload false.
        /// </summary>
        public LeapFileSetting()
        {
        }

        /// <summary>
        /// Values are stored as given, without checks.
        /// </summary>
        public LeapFileSetting(string valteMexMail, string clientName, string clientMail, string subject, string message, bool notifyDownload)
        {
            ValteMexMail = valteMexMail;
            ClientName = clientName;
            ClientMail = clientMail;
            Subject = subject;
            Message = message;
            NotifyDownload = notifyDownload;
        }

        /// <summary>
        /// Email of the ValteMex support representative
        /// </summary>

        public string ValteMexMail { get; internal set; }
        /// <summary>
        /// Name of the ValteMex customer.
        /// </summary>
        public string ClientName { get; internal set; }
        /// <summary>
        /// Email address of the ValteMex customer.
        /// </summary>
        public string ClientMail { get; internal set; }
        /// <summary>
        /// Subject of the email.
        /// </summary>
        public string Subject { get; internal set; }
        /// <summary>
        /// Body of the email.
        /// </summary>
        public string Message { get; internal set; }
        /// <summary>
        /// Specify whether customer wants to be notified on the email once the file has finished downloading.
        /// </summary>
        public bool NotifyDownload { get; internal set; }
    }
}
