/*
 * ArgumentException that keeps an English message and a localized one. The Func<string>
 * constructors run the factory once under an English UI culture for Message, and once under the
 * current culture for LocalizedMessage. LocalizedMessage is also written into serialization data
 * and read back, so the localized text survives serialization.
 */
using ValteMex.Internationalization.Exceptions;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading;

namespace ValteMex.Netflow.Common.LocalizedExceptions
{
    public class ArgumentExceptionLocalized : ArgumentException, IHasLocalizedMessage
    {
        private static CultureInfo EnglishCulture;

        /// <summary>
        /// The public setter lets callers assign localized text after using the plain string
        /// constructors.
        /// </summary>
        public string LocalizedMessage { get; set; }
        public ArgumentExceptionLocalized() : base()
        {
        }

        public ArgumentExceptionLocalized(string message) : base(
            message)
        { }

        public ArgumentExceptionLocalized(string message, Exception ex) : base(message, ex)
        { }

        /// <summary>
        /// messageFn runs twice: first inside base(...) under English, then here under the restored
        /// culture. It must describe the same message on both calls.
        /// </summary>
        public ArgumentExceptionLocalized(Func<string> messageFn) : base(GetEnglishText(messageFn))
        {
            LocalizedMessage = messageFn();
        }

        public ArgumentExceptionLocalized(Func<string> messageFn, Exception ex) : base(GetEnglishText(messageFn), ex)
        {
            LocalizedMessage = messageFn();
        }

        /// <summary>
        /// Reads the key written by GetObjectData; SerializationInfo.GetString throws if the data
        /// lacks that key.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected ArgumentExceptionLocalized(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            this.LocalizedMessage = info.GetString("LocalizedMessage");
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The key name must match the one read in the serialization constructor.
            info.AddValue("LocalizedMessage", LocalizedMessage);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Same culture switch as in NetFlowLicenseException: restoring in finally leaves the
        /// thread's UI culture unchanged after the call, even when fn throws.
        /// </summary>
        private static string GetEnglishText(Func<string> fn)
        {
            CultureInfo originalUiCulture = null;

            try
            {
                if (EnglishCulture == null)
                {
                    EnglishCulture = new CultureInfo(1033);
                }

                originalUiCulture = Thread.CurrentThread.CurrentUICulture;
                Thread.CurrentThread.CurrentUICulture = EnglishCulture;
                return fn();
            }
            finally
            {
                if (originalUiCulture != null)
                {
                    Thread.CurrentThread.CurrentUICulture = originalUiCulture;
                }
            }
        }
    }
}
