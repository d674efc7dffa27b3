/*
 * License exception that can carry two texts. The English Message comes from running the message
 * factory with the thread's UI culture temporarily set to LCID 1033 (en-US). LocalizedMessage
 * comes from running the same factory again under the caller's culture.
 * FromValteMexLicensingException adapts a licensing framework exception and appends the
 * description of its error code.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using ValteMex.Internationalization.Exceptions;
using ValteMex.Licensing.Framework;
using ValteMex.Orion.Common;
using ValteMex.Orion.Proxy;

namespace ValteMex.Netflow.Common.Licensing
{
    public class NetFlowLicenseException : SWException, IHasLocalizedMessage
    {
        /// <summary>
        /// Set only by the Func&lt;string&gt; constructors; the other constructors leave it null.
        /// </summary>
        private string localizedMessage;
        public override string LocalizedMessage => localizedMessage;

        public NetFlowLicenseException()
        {

        }

        public NetFlowLicenseException(string exceptionMessage) : base(exceptionMessage)
        {
        }

        public NetFlowLicenseException(string exceptionMessage, Exception innerException) : base(exceptionMessage, innerException)
        {
        }

        protected NetFlowLicenseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Created on first use and then cached for all instances.
        /// </summary>
        private static CultureInfo EnglishCulture;

        public NetFlowLicenseException(Func<string> messageFn) : base(GetEnglishText(messageFn))
        {
            this.localizedMessage = messageFn();
        }

        public NetFlowLicenseException(Func<string> messageFn, Exception ex) : base(GetEnglishText(messageFn), ex)
        {
            this.localizedMessage = messageFn();
        }

        /// <summary>
        /// The UI culture is restored in finally even if fn throws. originalUiCulture stays null
        /// only when the failure happens before the current culture is read, and then nothing needs
        /// restoring.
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

                originalUiCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = EnglishCulture;
                return fn();
            }
            finally
            {
                if (originalUiCulture != null)
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = originalUiCulture;
                }
            }
        }

        public static NetFlowLicenseException FromValteMexLicensingException(ValteMexLicensingException ex)
        {
            // The original exception becomes the inner exception. With ErrorCode.None the
            // separator is still added, so "License invalid" becomes "License invalid. " with a
            // trailing space; otherwise the code's description follows it.
            return new NetFlowLicenseException(string.Format("{0}. {1}", ex.Message,
                ex.ErrorCode == ErrorCode.None ? string.Empty : ValteMexLicensingException.GetDescription(ex.ErrorCode)), ex);
        }
    }
}
