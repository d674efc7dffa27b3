/*
 * Runs token substitution over a file or a string under the configured primary locale. Each method
 * swaps the thread's UI culture only for the duration of the parse and puts the old one back in a
 * finally block. The caller's culture therefore survives both success and failure. Errors are
 * logged with the file path or the input text and then rethrown.
 */
using System;
using System.IO;
using ValteMex.Logging;

using System.Globalization;
using System.Threading;

using ValteMex.Orion.Core.Common.i18n.Registrar;

namespace ValteMex.Orion.Core.Common.i18n
{
    public class InteropServices
    {
        private static readonly Log _log = new Log();

        public string ParseFile(string filePath, bool allowDeferals)
        {
            CultureInfo oldCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // With a primary locale of "ja" and a thread on "en-US", this yields "ja-jp"
                // unless the machine's installed UI culture already starts with "ja".
                Thread.CurrentThread.CurrentUICulture = LocaleConfiguration.SuggestLocaleForThread(LocaleConfiguration.ThreadType.Other);
                using (StreamReader tr = File.OpenText(filePath))
                using (StringWriter outStr = new StringWriter())
                {
                    // allowDeferals picks the sequence here; ParseData below always disallows
                    // deferrals.
                    TokenSubstitution.Parse(tr, outStr, allowDeferals ? ValteMex.Internationalization.Tokens.TokenSubstitutionSequence.AllowDeferrals : ValteMex.Internationalization.Tokens.TokenSubstitutionSequence.DisallowDeferrals);                    
                    return outStr.ToString();
                }
            }
            catch (Exception ex)
            {
                _log.Error(String.Format("Unexpected exception performing token replacement for file '{0}'", filePath), ex);
                throw;
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = oldCulture;
            }
        }

        public string ParseData(string data)
        {
            CultureInfo oldCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = LocaleConfiguration.SuggestLocaleForThread(LocaleConfiguration.ThreadType.Other);
                return TokenSubstitution.Parse(data);
            }
            catch (Exception ex)
            {
                _log.Error(String.Format("Unexpected exception performing token replacement for '{0}'", data), ex);
                throw;
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = oldCulture;
            }
        }
    }
}
