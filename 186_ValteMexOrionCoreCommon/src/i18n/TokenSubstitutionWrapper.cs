using System.IO;
using System.Xml.Linq;
using System.Xml;
using ValteMex.Internationalization.Tokens;

namespace ValteMex.Orion.Core.Common.i18n
{
    /// <summary>
    /// Holds no state; every member forwards its arguments unchanged to the static
    /// TokenSubstitution class. Results and exceptions are whatever that class produces, so
    /// behaviour changes belong there, not here.
    /// </summary>
    public class TokenSubstitutionWrapper : ITokenSubstitutionWrapper
    {
        /// <param name="path">Path to the Xml document to load</param>
        public XDocument LoadXDoc(string path)
        {
            // Loading goes through TokenSubstitution rather than XDocument.Load, so whatever it
            // does while loading applies here too.
            return TokenSubstitution.LoadXDoc(path);
        }

        /// <param name="path">Path to the Xml document to load</param>
        /// <param name="options">Load options</param>
        public XDocument LoadXDoc(string path, LoadOptions options)
        {
            return TokenSubstitution.LoadXDoc(path, options);
        }

        /// <param name="xDoc">The XmlDocument to load the content into</param>
        /// <param name="path">Path to the file to load</param>
        public void LoadXml(XmlDocument xDoc, string path)
        {
            // Fills the caller's XmlDocument in place; nothing is returned.
            TokenSubstitution.LoadXml(xDoc, path);
        }

        /// <param name="xDoc">The XmlDocument to load the content into</param>
        /// <param name="path">Path to the file to load</param>
        /// <param name="settings">XmlReaderSettings to use while reading the xml file</param>
        public void LoadXml(XmlDocument xDoc, string path, XmlReaderSettings settings)
        {
            TokenSubstitution.LoadXml(xDoc, path, settings);
        }

        /// <param name="textIn">Input text, with tokens</param>
        /// <param name="textOut">Output text, with tokens expanded</param>
        public void Parse(
            TextReader textIn,
            TextWriter textOut,
            TokenSubstitutionSequence sequence)
        {
            // The reader and writer remain owned by the caller; this method neither creates nor
            // disposes them.
            TokenSubstitution.Parse(textIn, textOut, sequence);
        }

        public string Parse(string textIn)
        {
            return TokenSubstitution.Parse(textIn);
        }

        public string ParseWithDeferrals(string textIn)
        {
            // Deferred tokens stay in the returned text for a later pass.
            return TokenSubstitution.ParseWithDeferrals(textIn);
        }
    }
}
