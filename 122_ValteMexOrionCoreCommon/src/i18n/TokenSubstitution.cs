using System.IO;
using System.Xml.Linq;
using System.Xml;
using ValteMex.Internationalization.Registrar;
using ValteMex.Internationalization.Tokens;
using ValteMex.Orion.Core.Common.i18n.Registrar;

namespace ValteMex.Orion.Core.Common.i18n {

    /// <summary>
    /// Entry point to the the token substitution back for Standard Orion
    /// </summary>
    public class TokenSubstitution : TokenSubstitutionBase {

        /// <summary>
        /// Parse tokens in an TextReader and copy to a TextWriter
        /// </summary>
        /// <param name="textIn">input TextReader which contains the tokens</param>
        /// <param name="textOut">output TextWriter which will contains the de-tokenized results</param>
        public static void Parse(TextReader textIn, TextWriter textOut, TokenSubstitutionSequence sequence) {
            // Resolves tokens against the shared resource manager registrar using the caller's
            // sequence.
            Parse(ResourceManagerRegistrar.Instance, sequence, textIn, textOut);
        }

        /// <summary>
        /// Parse tokens in an input string and return it
        /// </summary>
        /// <param name="textIn">string</param>
        /// <returns>string</returns>
        public static string Parse(string textIn) {
            // Uses the default sequence, unlike the other entry points here, which use
            // WithDeferrals.
            return Parse(ResourceManagerRegistrar.Instance, TokenSubstitutionSequence.Default, textIn);
        }

        /// <summary>
        /// Parse tokens in an input string and return it
        /// </summary>
        /// <param name="textIn">string</param>
        /// <returns>string</returns>
        public static string ParseWithDeferrals(string textIn) {
			// Same as Parse(string) but with the WithDeferrals sequence; this is what the plugin
			// XML loader uses for labels and help text.
			return Parse(ResourceManagerRegistrar.Instance, TokenSubstitutionSequence.WithDeferrals, textIn);
        }

        #region XML Parsing
        /// <summary>
        /// Reads XML and performs token substitutions before loading into document
        /// </summary>
        /// <param name="xDoc">XML Document to load (ref type so it gets updated)</param>
        /// <param name="path">File name to load</param>
        public static void LoadXml(XmlDocument xDoc,
                                    string path) {
            // Tokens are replaced in the file text before the XML is parsed into xDoc.
            LoadXml(ResourceManagerRegistrar.Instance,
                TokenSubstitutionSequence.WithDeferrals,
                xDoc,
                path);
        }

        /// <summary>
        /// Reads XML and performs token substitutions before loading into document
        /// </summary>
        /// <param name="path">File name to load</param>
        /// <returns>an XDocument that has had its tokens replaced.</returns>
        public static XDocument LoadXDoc(string path) {
            // Substitution happens before parsing, so a replacement value that breaks XML markup
            // makes the load fail.
            return LoadXDoc(ResourceManagerRegistrar.Instance,
                TokenSubstitutionSequence.WithDeferrals,
                path);
        }

        /// <summary>
        /// Reads XML and performs token substitutions before loading into document
        /// </summary>
        public static XDocument LoadXDoc(string path, LoadOptions options) {
            // Same as LoadXDoc(path), with options passed through to the XDocument load.
            return LoadXDoc(ResourceManagerRegistrar.Instance,
                TokenSubstitutionSequence.WithDeferrals,
                path, options);
        }

        /// <summary>
        /// Reads XML and performs token substitutions before loading into document
        /// </summary>
        /// <param name="xDoc">XML Document to load (ref type so it gets updated)</param>
        /// <param name="path">File name to load</param>
        public static void LoadXml(XmlDocument xDoc,
                                    string path,
                                    XmlReaderSettings settings) {
            // Same as LoadXml(xDoc, path), with reader settings applied while parsing the
            // substituted text.
            LoadXml(ResourceManagerRegistrar.Instance,
                TokenSubstitutionSequence.WithDeferrals,
                xDoc,
                path,
                settings);
        }
        #endregion
    }
}
