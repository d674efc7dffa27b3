/*
 * Builds help and knowledge-base page addresses by filling fixed format templates with the current
 * help language plus an article id, or a module and topic. Each call reads the language again, so
 * a change of help language applies to the next address built.
 */
using ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Helpers
{
    public static class KnowledgebaseHelper
    {
        const string _kbTemplate = "https://www.help-portal.example/documentation/kbLoader.aspx?lang={0}&kb={1}";
        const string _helpLoaderTemplate = "https://www.help-portal.example/documentation/helploader.aspx?lang={0}&module={1}&topic={2}";
        public static string GetKBUrl(int kbNumber)
        {
            var language = Resources.CurrentHelpLanguage;
            return string.Format(_kbTemplate, language, kbNumber);
        }

        public static string GetKBUrlFromString(string kbId)
        {
            var language = Resources.CurrentHelpLanguage;
            // Uses the same template as GetKBUrl but takes the article id as a string, which is
            // inserted exactly as given, without escaping.
            return string.Format(_kbTemplate, language, kbId);
        }

        public static string GetUrlFromHelpLoaderTopicModule(string module, string topic)
        {
            var language = Resources.CurrentHelpLanguage;
            // The argument order is language, module, topic, matching placeholders {0}, {1} and
            // {2} of the help loader template.
            return string.Format(_helpLoaderTemplate, language, module, topic);
        }
    }
}
