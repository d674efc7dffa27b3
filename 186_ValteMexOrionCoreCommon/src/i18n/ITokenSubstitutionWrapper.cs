#pragma warning disable
namespace ValteMex.Orion.Core.Common.i18n
{
    using System.IO;
    using System.Xml.Linq;
    using System.Xml;
    using ValteMex.Internationalization.Tokens;

    /// <summary>
    /// Lets callers depend on an interface instead of the static TokenSubstitution class, so the
    /// service can be swapped or mocked. Members mirror the static methods one for one.
    /// </summary>
    public interface ITokenSubstitutionWrapper
    {
        /// <param name="path">Path to the Xml document to load</param>
        XDocument LoadXDoc(string path);

        /// <param name="path">Path to the Xml document to load</param>
        /// <param name="options">Load options</param>
        XDocument LoadXDoc(string path, LoadOptions options);

        /// <param name="xDoc">The XmlDocument to load the content into</param>
        /// <param name="path">Path to the file to load</param>
        void LoadXml(XmlDocument xDoc, string path);

        /// <param name="xDoc">The XmlDocument to load the content into</param>
        /// <param name="path">Path to the file to load</param>
        /// <param name="settings">XmlReaderSettings to use while reading the xml file</param>
        void LoadXml(XmlDocument xDoc, string path, XmlReaderSettings settings);

        /// <param name="textIn">Input text, with tokens</param>
        /// <param name="textOut">Output text, with tokens expanded</param>
        void Parse(
            TextReader textIn,
            TextWriter textOut,
            TokenSubstitutionSequence sequence);

        /// <summary>
        /// Returns the input text with its tokens expanded.
        /// </summary>
        string Parse(string textIn);

        /// <summary>
        /// Like Parse, but deferred tokens are kept rather than expanded.
        /// </summary>
        string ParseWithDeferrals(string textIn);
    }
}
#pragma warning restore
