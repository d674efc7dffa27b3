/*
 * Turns exceptions raised during licensing work into LicenseFrameworkException values carrying an
 * ErrorCode. It also turns exceptions from license installation into a localized message for the
 * user plus English text for the log. ConvertToLicensingException removes reflection and WCF
 * wrappers, then maps FIPS failures and WebException statuses onto error codes; anything it does
 * not recognise comes back unchanged. Both methods take their UI culture from LocaleConfiguration,
 * so the first call may read the registry.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Properties;

namespace ValteMex.Licensing.Gen4.Utils
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// Returns null for null input and passes an existing LicenseFrameworkException straight
        /// back, so converting the same exception twice gives the same object.
        /// </summary>
        internal static Exception ConvertToLicensingException(Exception ex)
        {
            if (ex == null || ex is LicenseFrameworkException)
            {
                return ex;
            }

            //Too many exceptions can wrap the original message so we will unwrap them here so people can
            //not only catch this exception, but also get a cleaner inner-most exception that can be
            //more useful for logging, telemetry collection and reporting.
            if (ex is TargetInvocationException)
            {
                // Only one layer is removed; a TargetInvocationException nested inside another one
                // matches none of the checks below and reaches the final return unchanged.
                ex = ex.InnerException;
                if (ex == null)
                {
                    return null;
                }
            }


            // The culture is read before the type checks, so the locale lookup happens even for
            // exceptions that are returned unchanged.
            CultureInfo currentUiCulture = LocaleConfiguration.SuggestUiThreadLocale();
            if (ex is InvalidOperationException)
            {
                // string.Contains is ordinal and case-sensitive, so only an upper-case "FIPS"
                // matches; a null message counts as no match, and any other
                // InvalidOperationException is returned as it is.
                if (ex.Message?.Contains("FIPS") is true)
                {
                    return new LicenseFrameworkException(Resources.ResourceManager.GetString("LICFCODE_VB0_2", currentUiCulture), ErrorCode.StoreIsNotCompatibleWithFips, ex);
                }

                return ex;
            }

            if (ex is CommunicationException)
            {
                // Only a direct WebException inner exception is unwrapped and sent on to the
                // status mapping below; any other inner exception, or none, becomes a generic
                // connectivity error that wraps the CommunicationException.
                if (ex.InnerException is WebException)
                {
                    ex = ex.InnerException;
                }
                else
                {
                    return new LicenseFrameworkException("Unable to connect to the ValteMex licensing server.",
                        ErrorCode.ConnectivityUnknownIssue, ex);
                }
            }

            if (ex is WebException)
            {
                var wx = ex as WebException;
                ErrorCode con;
                // Example: a failed DNS lookup (NameResolutionFailure) becomes ConnectivityDns,
                // while an unlisted status such as Timeout becomes ConnectivityUnknownIssue; in
                // every case the WebException's own message is kept.
                switch (wx.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                        con = ErrorCode.ConnectivityDns;
                        break;
                    case WebExceptionStatus.ConnectFailure:
                        con = ErrorCode.ConnectivityNoPortConnect;
                        break;
                    case WebExceptionStatus.TrustFailure:
                        con = ErrorCode.ConnectivitySsl;
                        break;
                    case WebExceptionStatus.RequestProhibitedByProxy:
                    case WebExceptionStatus.ProxyNameResolutionFailure:
                        con = ErrorCode.ConnectivityProxyConfiguration;
                        break;
                    default:
                        con = ErrorCode.ConnectivityUnknownIssue;
                        break;
                }

                return new LicenseFrameworkException(ex.Message, con, ex);
            }

            return ex;
        }


        /// <summary>
        /// Returns text for the user in the configured UI culture and sets logMessage to fixed
        /// English text; the branches are tested in order, so the first matching exception type
        /// decides both strings.
        /// </summary>
        public static string ExplainLicenseInstallationException(Exception ex, out string logMessage, bool IsOnlineActivation)
        {
            System.Globalization.CultureInfo currentUiCulture = LocaleConfiguration.SuggestUiThreadLocale();
            if (ex is LicenseFrameworkException)
            {
                var fx = ex as LicenseFrameworkException;
                logMessage = fx.Message;
                // Falls back to the exception's own message when no description exists for its
                // error code.
                return LicenseFrameworkException.GetDescription(fx.ErrorCode) ?? fx.Message;
            }
            else if (ex is FileNotFoundException)
            {
                FileNotFoundException fnfe = (FileNotFoundException)ex;
                logMessage = "Installation failed because License Manager could not open the following file: " + fnfe.FileName + ".";
                return string.Format(Resources.ResourceManager.GetString("LICFCODE_VB0_18", currentUiCulture), fnfe.FileName);
            }
            else if (ex is FormatException && !IsOnlineActivation ||
                    ex is EndOfStreamException && !IsOnlineActivation)
            {
                logMessage = "License Manager did not find a valid license in the specified file.";
                return Resources.ResourceManager.GetString("LICFCODE_VB0_20", currentUiCulture);
            }
            else
            {
                logMessage = "License Manager could not install your license. See the log for details; contact Customer Service if you need help.";
                return Resources.ResourceManager.GetString("LICFCODE_VB0_19", currentUiCulture);
            }
        }
    }
}
