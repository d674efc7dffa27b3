/*
 * Static shortcuts over TokenSubstitutionBase that always supply ResourceManagerRegistrar.Instance
 * as the string source. The reader/writer Parse passes the caller's sequence through, and the
 * string Parse fixes it to DisallowDeferrals. ParseWithDeferrals and every XML loader fix it to
 * AllowDeferrals.
 */
using System;

using ValteMex.Internationalization.Tokens;
using ValteMex.Internationalization.Exceptions;
using System.IO;

using ValteMex.Orion.Core.Common.i18n.Registrar;
using ValteMex.Internationalization.Registrar;
using System.Xml.Linq;

namespace ValteMex.Orion.Core.Common.i18n
{
    public class TokenSubstitution : TokenSubstitutionBase
    {
        public static void Parse(TextReader textIn, TextWriter textOut, TokenSubstitutionSequence sequence)
        {
            // The argument order differs from the base call: the registrar and the sequence come
            // first, then the reader and the writer.
            Parse(ResourceManagerRegistrar.Instance, sequence, textIn, textOut);
        }

        public static string Parse(string textIn)
        {
            // InteropServices.ParseData uses this overload, so text parsed there never allows
            // deferrals.
            return Parse(ResourceManagerRegistrar.Instance, TokenSubstitutionSequence.DisallowDeferrals, textIn);
        }

        public static string ParseWithDeferrals(string textIn)
        {
            return Parse(ResourceManagerRegistrar.Instance, TokenSubstitutionSequence.AllowDeferrals, textIn);
        }

        public static void LoadXml(System.Xml.XmlDocument xDoc, String path)
        {
            LoadXml(ResourceManagerRegistrar.Instance, TokenSubstitutionSequence.AllowDeferrals, xDoc, path);
        }

        public static XDocument LoadXDoc(string path)
        {
            return LoadXDoc(ResourceManagerRegistrar.Instance, TokenSubstitutionSequence.AllowDeferrals, path);
        }

        public static XDocument LoadXDoc(string path, LoadOptions options)
        {
            return LoadXDoc(ResourceManagerRegistrar.Instance, TokenSubstitutionSequence.AllowDeferrals, path, options);
        }

        public static void LoadXml(System.Xml.XmlDocument xDoc, String path, System.Xml.XmlReaderSettings settings)
        {
            LoadXml(ResourceManagerRegistrar.Instance, TokenSubstitutionSequence.AllowDeferrals, xDoc, path, settings);
        }
    }
}
