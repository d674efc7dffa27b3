/*
 * Turns exceptions from online activation, license installation and online license operations into
 * two messages. The returned user text is a resource string looked up in the culture from
 * LocaleConfiguration.SuggestUiThreadLocale, and an English log text is passed out through
 * logMessage. Each Explain method tests the exception in a fixed order where the first match wins,
 * ending in a generic fallback, so every path assigns logMessage.
 * ExplainOnlineOperationFailedExetpion reuses ExplainOnlineActivationException to describe an
 * inner exception.
 */
using System;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text;
using Microsoft.Web.Services3;
using System.Web.Services.Protocols;
using IO = System.IO;

namespace ValteMex.Licensing.Framework
{
    class ExceptionHelper
    {
        /// <summary>
        /// Classifies errors raised while calling the activation web service; anything matching
        /// none of the tests gets the generic LICFCODE_VB0_13 text.
        /// </summary>
        public static string ExplainOnlineActivationException(Exception ex, out string logMessage)
        {    
            // The culture is chosen once and used for whichever resource string is returned.
            CultureInfo ci = LocaleConfiguration.SuggestUiThreadLocale();

            if (ex is TargetInvocationException)
            {
                TargetInvocationException tie = (TargetInvocationException)ex;
                // Only a wrapped InvalidOperationException whose message mentions FIPS is singled
                // out. Any other wrapped error falls through the later type tests and ends at the
                // generic message.
                if (tie.InnerException != null && tie.InnerException is System.InvalidOperationException && tie.InnerException.Message.Contains("FIPS"))
                {
                    logMessage = "FIPS compliance enabled on this machine prevents activating ValteMex products online. Follow instructions at the beginning of the wizard to activate this product offline.";
                    return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_2", ci);
                }
            }
            
            if (ex is Microsoft.Web.Services3.ResponseProcessingException )
            {
                ResponseProcessingException  e = (ResponseProcessingException )ex;

                // Matched by the WSE910 message prefix and only when a response was received;
                // other response-processing failures fall through to the generic message.
                if (e.Response != null && e.Message.StartsWith("WSE910:"))
                {
                    logMessage = "License Manager cannot establish an HTTPS connection with the server (licensing.example). Verify the system time on License Manager's host.";
                    return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_3", ci);
                }
            }

            if (ex is SoapException)
            {
                SoapException se = (SoapException)ex;
                // Recognized purely by the server's message prefix, so different wording sends it
                // to the generic message.
                if (se.Message != null && se.Message.StartsWith("An internal licensing system error has occured."))
                {
                    logMessage = "An error on the ValteMex licensing server prevented License Manager from installing your license. Please contact Customer Support if this problem persists.";
                    return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_4", ci);
                }
            }
            
            if (ex is WebException)
            {
                WebException we = (WebException)ex;

                // Each listed WebExceptionStatus maps to its own resource key, with three
                // disconnect statuses sharing LICFCODE_VB0_7. Any status not listed, e.g.
                // ProtocolError, gets LICFCODE_VB0_12.
                switch (we.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                        logMessage = "License Manager could not contact the server because the server's domain name (licensing.example) was not resolved by DNS.";
                        return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_5", ci);

                    case WebExceptionStatus.ConnectFailure:
                        logMessage = "License Manager failed to establish an HTTPS connection to the server (licensing.example).";
                        return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_6", ci);

                    case WebExceptionStatus.RequestCanceled:
                    case WebExceptionStatus.ConnectionClosed:
                    case WebExceptionStatus.SecureChannelFailure:
                        logMessage = "License Manager was unexpectedly disconnected from the server (licensing.example). Consult the log for details.";
                        return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_7", ci);

                    case WebExceptionStatus.TrustFailure:
                        logMessage = "License Manager failed to obtain a trusted certificate from the server (licensing.example).  Verify the system time on License Manager's host machine.";
                        return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_8", ci);

                    case WebExceptionStatus.Timeout:
                        logMessage = "License Manager's established session  (HTTPS) timed-out.";
                        return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_9", ci);

                    case WebExceptionStatus.ProxyNameResolutionFailure:
                        logMessage = "License Manager could not contact the specified proxy server because the server's host name was not resolved by DNS.";
                        return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_10", ci);

                    case WebExceptionStatus.RequestProhibitedByProxy:
                        logMessage = "Your proxy server blocked License Manager's communication with the licensing server (licensing.example).";
                        return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_11", ci);

                    default:
                        logMessage = "License Manager failed to activate your license. Check firewall settings and exceptions.";
                        return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_12", ci);
                }
            }

            logMessage = "License Manager could not proceed. See the log for details.";
            return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_13", ci);
        }

        /// <summary>
        /// Classifies errors from installing a license. IsOnlineActivation changes the Validity
        /// message and decides whether format and end-of-stream errors count as a bad license file.
        /// </summary>
        public static string ExplainLicenseInstallationException(Exception ex, out string logMessage, bool IsOnlineActivation = false)
        {
			CultureInfo ci = LocaleConfiguration.SuggestUiThreadLocale();

			// These specific types are tested before the error-code switch, so their messages win
			// over any later branch the same exception could also match.
			if (ex is MaintenanceExpiredException)
			{
				logMessage = "Maintenance restrictions blocked License Manager from proceeding. Contact ValteMex Customer Service.";
				return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_14", ci);
			}

            // Gives the same texts as the LicenseContainerNotFound error code below, so both forms
            // of this failure read alike.
            if (ex is Store.LicenseContainerNotFoundException)
            {
                logMessage = "License Manager failed to install the license either because the Activation Key applies to a different ValteMex product or the machine key relates to a different machine.";
                return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_15", ci);                                      
            }
        
            if (ex is ValteMexLicensingException)
            {
                ValteMexLicensingException ce = (ValteMexLicensingException)ex;

                // Codes other than these two leave the switch without returning and continue to
                // the later type checks.
                switch (ce.ErrorCode)
                {
                    case ErrorCode.LicenseContainerNotFound:
                        logMessage = "License Manager failed to install the license either because the Activation Key applies to a different ValteMex product or the machine key relates to a different machine.";
                        return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_15", ci);

                    case ErrorCode.Validity:
                        // Online, a Validity error blames the key's product; offline, it points at
                        // the machine key and retyping.
                        if (IsOnlineActivation)
                        {
                            logMessage = "The Activation Key provided does not apply to the product you are installing.";
                            return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_16", ci);
                        }
                        else
                        {
                            logMessage = "Verify that your machine key is associated with License Manager's host server; then carefully retype the case sensitive key. Contact Customer Service if installation continues to fail.";
                            return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_17", ci);
                        }
                }
            }

            if (ex is IO.FileNotFoundException)
            {
                IO.FileNotFoundException fnfe = (IO.FileNotFoundException)ex;

                logMessage = String.Format("Installation failed because License Manager could not open the following file: {0}.", fnfe.FileName);
                // The localized text is used as a format string, with the missing file's name as
                // argument {0}.
                return String.Format(ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_18", ci), fnfe.FileName);
            }

            //This is a compatibility fix to allow the user to install a backup license, and still return offline specific error messages
            if (ex is InvalidLicenseFileException || ((ex is FormatException && !IsOnlineActivation) || (ex is IO.EndOfStreamException && !IsOnlineActivation)))
            {                
                // Reached for InvalidLicenseFileException in either mode, but for FormatException
                // and EndOfStreamException only offline; online, those two fall to the generic
                // message below.
                logMessage = "License Manager did not find a valid license in the specified file.";
                return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_20", ci);
            }

            // Fallback for everything else, including licensing exceptions with other error codes.
            logMessage = "License Manager could not install your license. See the log for details; contact Customer Service if you need help.";
            return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("LICFCODE_VB0_19", ci);
        }

        /// <summary>
        /// Describes an OnlineLicenseOperationFailedException by status, message and inner cause,
        /// building the user text and the log text side by side.
        /// </summary>
        public static string ExplainOnlineOperationFailedExetpion(OnlineLicenseOperationFailedException ex, out string logMessage)
        {
            CultureInfo ci = LocaleConfiguration.SuggestUiThreadLocale();
            StringBuilder shortLog = new StringBuilder();
            StringBuilder longLog = new StringBuilder();
            // Any OperationStatus other than these three appends nothing, leaving both texts empty
            // at this point.
            switch (ex.OperationStatus)
	    	{
                case OnlineOperations.OperationResultState.ConnectionError:
                    longLog.Append("Online operation failed with ConnectionError.");
                    shortLog.Append(ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("OnlineOperationFailedWithConnectionError", ci));
                    break;
                case OnlineOperations.OperationResultState.OperationFailure:
                    longLog.Append("Online operation failed with OperationFailure error.");
                    shortLog.Append(ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("OnlineOperationFailedWithOperationFailure", ci));
                    break;
                case OnlineOperations.OperationResultState.Unknown:
                    longLog.Append("Online operation failed with unknonw reason.");
                    shortLog.Append(ValteMex.Licensing.Framework.Properties.Resources.ResourceManager.GetString("OnlineOperationFailedWithUnknownError", ci));
                    break;
            }
            // The exception's own message goes only into the log text, after a line break.
            if (!string.IsNullOrEmpty(ex.Message))
            {
                longLog.AppendLine();
                longLog.Append(ex.Message);
            }
            // The inner exception is explained as an online-activation error; its localized text
            // joins the user text and its log text joins the log. Example: ConnectionError with an
            // inner WebException of status Timeout gives the connection-error resource text, a
            // newline, then the LICFCODE_VB0_9 text. The log reads the ConnectionError sentence,
            // any message, then the time-out sentence.
            if(ex.InnerException != null)
            {
                shortLog.AppendLine();
                longLog.AppendLine();
                string innerExceptionMessage;
                shortLog.Append(ExplainOnlineActivationException(ex.InnerException, out innerExceptionMessage));
                longLog.Append(innerExceptionMessage);
            }
            // The log text goes out through logMessage, and the user text is returned.
            logMessage = longLog.ToString();
            return shortLog.ToString();
        }
    }
}
