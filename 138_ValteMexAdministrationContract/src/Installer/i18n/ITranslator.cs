using System.Collections.Generic;

namespace ValteMex.Administration.Contract.Installer.i18n
{
    /// <summary>
    /// Translation service. The input can be a message id or text that is already final.
    /// </summary>
    public interface ITranslator
    {
        /// <summary>
        /// Gets a translated message identified by input
        /// </summary>
        /// <param name="input">message id or a final translated string (for cases in which the string is not created using Text Resources Editor and is not a string resource)</param>
        /// <param name="args">positional arguments for string.Format</param>
        /// <returns>a translated string</returns>
        string Translate(string input, params object[] args);

        /// <summary>
        /// Gets all translations for current language and locale
        /// </summary>
        /// <returns>translations keyed by message id</returns>
        IDictionary<string, string> GetAllTranslations();
    }
}
