/*
 * Carries the UI culture across WCF calls in a ws-i18n "International" header. On the client, each
 * request is stamped with the sending thread's UI culture name. On the service, that header, or
 * the primary locale when it is absent, is mapped to a supported culture and set on the handling
 * thread. No correlation state is kept, and replies pass through untouched.
 */
using System;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Threading;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Proxy.I18N
{
    public class I18NMessageInspector : IClientMessageInspector, IDispatchMessageInspector
    {
        private readonly string locale;
        private readonly string timeZone;
        private static readonly Log log = new Log();

        public I18NMessageInspector()
        {
        }

        public I18NMessageInspector(string locale)
        {            
            this.locale = locale;
        }

        public I18NMessageInspector(string locale, string timeZone) 
        {
            this.locale = locale;
            this.timeZone = timeZone;
        }

        #region IClientMessageInspector Members

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // The locale is read from the sending thread at call time, so a change of
            // CurrentUICulture before a call shows up in that call's header.
            I18NContract i18n = new I18NContract(){Locale = System.Threading.Thread.CurrentThread.CurrentUICulture.Name};

            MessageHeader header = MessageHeader.CreateHeader("International", "http://www.w3.org/2005/09/ws-i18n", i18n);
            request.Headers.Add(header);

            return null;
        }

        #endregion

        #region IDispatchMessageInspector Members

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            var headerIndex = request.Headers.FindHeader("International", "http://www.w3.org/2005/09/ws-i18n");
            string localeStr = System.String.Empty;
            try
            {
                if (headerIndex > -1)
                {
                    // Marking the header understood keeps WCF from faulting the message if the
                    // header arrives flagged must-understand.
                    request.Headers.UnderstoodHeaders.Add(request.Headers[headerIndex]);
                    localeStr = I18NContract.GetHeaderFromIncomeMessage().Locale;
                }
                else
                {
                    localeStr = LocaleConfiguration.PrimaryLocale;
                }

                // Example: "de-AT", with "de" among the installed locales and a different primary
                // locale, becomes "de-de", or the machine's own UI culture if that name starts
                // with "de".
                var cultureInfo = LocaleConfiguration.SuggestSupportedLocaleForThread(localeStr);
                log.DebugFormat("Setting culture '{0}'", cultureInfo.Name);
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
            }
            catch (Exception e)
            {
                log.ErrorFormat("Failed to set culture '{0}', Exception: {1}", localeStr, e);
                // Any failure, such as an unknown culture name, falls back to the snapshot held by
                // I18NConfigMemory rather than keeping whatever culture the thread already had.
                Thread.CurrentThread.CurrentUICulture = I18NConfigMemory.GetMemorizedCultureUIInfo(); 
            }
                       
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }

        #endregion
    }
}
