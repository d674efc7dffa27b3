/*
 * Replaces tokens of the form @{R=id;K=key;...} in a character stream with localized strings from
 * an IResourceStringRegistrar, copying all other text through unchanged. Parse reads the input in
 * fixed blocks, finds '@' followed by '{', gathers the token text with LocateEndOfToken across
 * block boundaries, and ParseToken turns it into a case-insensitive key/value dictionary through a
 * small state machine of identifier, unquoted and quoted value parsers. WriteToken fetches the
 * string, fills in numbered format arguments and applies any requested encodings. Tokens that fail
 * to parse, or that ask to be decoded later, are written verbatim. The XML helpers run a whole
 * file through this substitution before handing the result to XmlDocument or XDocument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;
using System.Security;
using ValteMex.Internationalization.Exceptions;
using System.Xml;
using System.Xml.Linq;
using ValteMex.Internationalization.Registrar;

namespace ValteMex.Internationalization.Tokens
{
    /// <summary>
    /// Holds the token grammar and substitution logic as static members; derived types reach Parse
    /// and the XML loaders through protected access.
    /// </summary>
    public class TokenSubstitutionBase
    {
        #region TokenElements
        /// <summary>
        /// Token keys: R names the registered resource-manager id, K the resource key, E a comma
        /// list of encodings, and D with the value "late" marks a token to be left for a later
        /// pass.
        /// </summary>
        public const String ResourceFile = "R";
        public const String ResourceKey = "K";
        public const String ValueEncoding = "E";
        public const String DecodeTime = "D";
        public const String DecodeTimeLate = "late";
        #endregion

        /// <summary>
        /// Type suffixes for numbered arguments written as "ordinal:spec", such as "1:i32=42"; an
        /// argument without a suffix is a string.
        /// </summary>
        public const string FormatSpecDateTime = "d";
        public const string FormatSpecString = "s";
        public const string FormatSpecInt32 = "i32";
        public const string FormatSpecLong = "i64";
        public const string FormatSpecUint32 = "u32";
        public const string FormatSpecUlong = "u64";
        public const string FormatSpecFloat = "f32";
        public const string FormatSpecDouble = "f64";

        /// <summary>
        /// Identifier and Data are the states that pick the next sub-parser; Success and Failure
        /// end ParseToken.
        /// </summary>
        private enum ParseStage
        {
            Identifier,
            Data,
            Success,
            Failure
        }

        protected const int blocksize = 4096;
        
        /// <summary>
        /// Token syntax characters: '@' then '{' opens a token, '}' closes it, '=' separates a key
        /// from its value, ';' separates pairs, and inside a quoted value '\' starts an escape.
        /// </summary>
        private const char signal = '@', open = '{', close = '}', escape = '\\', quote = '"',
            repeat = ';', datastart = '=';

        /// <summary>
        /// Only the text from the start up to the first closing '}' is checked, so trailing
        /// characters after a valid token do not change the result.
        /// </summary>
        public static bool IsFullToken(string value)
        {
            return ParseToken(value) != null;
        }

        /// <summary>
        /// Accumulates key characters until '=' (go parse a value) or '}' (token ends). A trailing
        /// key without '=' before '}' is dropped, so "@{R=a;K=b;x}" still parses.
        /// </summary>
        private static ParseStage ParseIdentifier(IEnumerator<char> charFeed, StringBuilder accumulator)
        {
            while(charFeed.MoveNext())
            {
                char c = charFeed.Current;
                
                if (c == close)
                {
                    return ParseStage.Success;
                }
                else if (c == repeat)
                {
                    // A ';' inside a key, as in "@{R;K=b}", fails the whole token, as does running
                    // out of input.
                    break;
                }
                else if (c == datastart)
                {
                    return ParseStage.Data;
                }
                
                accumulator.Append(c);
            }
            return ParseStage.Failure;
        }

        /// <summary>
        /// Continues an unquoted value whose first character ParseData already took; ';' hands back
        /// to key parsing and '}' ends the token.
        /// </summary>
        private static ParseStage ParseDataUnquoted(IEnumerator<char> charFeed, StringBuilder accumulator)
        {
            while (charFeed.MoveNext())
            {
                char c = charFeed.Current;
                
                if (c == repeat)
                {
                    return ParseStage.Identifier;
                }
                else if (c == close)
                {
                    return ParseStage.Success;
                }

                accumulator.Append(c);
                
                // An unquoted '{' or '@' fails the token, so such characters need a quoted value.
                if (c == open || c == signal)
                {
                    break;
                }
            }
            return ParseStage.Failure;
        }

        /// <summary>
        /// Reads up to the given number of characters and parses them as a hex number, returning -1
        /// if they are not hex or the input ends first with nothing read; for example \x41 reads
        /// "41" and yields 65.
        /// </summary>
        private static long GetHex(IEnumerator<char> charFeed, int digits)
        {
            string sequence = "";
            for (; digits > 0 && charFeed.MoveNext(); digits--)
            {
                sequence += charFeed.Current.ToString();
            }
            uint value;
            if(uint.TryParse(sequence, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return -1;
        }

        /// <summary>
        /// Reads a value after its opening quote, decoding escapes, until a closing quote.
        /// </summary>
        private static ParseStage ParseDataQuoted(IEnumerator<char> charFeed, StringBuilder accumulator)
        {
            while (charFeed.MoveNext())
            {
                char c = charFeed.Current;

                // A closing quote must be followed at once by '}' or ';'; any other character,
                // such as a space, fails the token.
                if (c == quote)
                {
                    if (!charFeed.MoveNext())
                    {
                        break;
                    }
                    c = charFeed.Current;
                    if (c == close)
                    {
                        return ParseStage.Success;
                    }
                    else if (c == repeat)
                    {
                        return ParseStage.Identifier;
                    }
                    
                    break;
                }
                else if (c == escape)
                {
                    if (!charFeed.MoveNext()) 
                    {
                        break;
                    }

                    switch (charFeed.Current) 
                    {
                        case '\'': c = '\''; break;
			            case '\\': c = '\\'; break;
			            case '"' : c = '"';  break;
			            case '0' : c = '\0'; break;
			            case 'r' : c = '\r'; break;
			            case 'n' : c = '\n'; break;
			            case 't' : c = '\t'; break;
			            case 'b' : c = '\b'; break;
			            case 'f' : c = '\f'; break;			            
			            case 'u':
			            case 'x' : 
			                var order = GetHex(charFeed, (charFeed.Current == 'x') ? 2 : 4);
			                if (order<0) {return ParseStage.Failure;}
			                c = (char)order; break;  
			            
			            // An unrecognised escape keeps the escaped character itself, so \q yields
			            // q.
			            default:
			                        c = charFeed.Current;  break;  
                    }
                }

                accumulator.Append(c);
            }
            return ParseStage.Failure;
        }
        /// <summary>
        /// The first value character decides the mode: a quote starts a quoted value, anything else
        /// is kept as data. So an unquoted value is never empty: in "@{R=;K=x}" the value of R is
        /// ";K=x" and K is missing.
        /// </summary>
        private static ParseStage ParseData(IEnumerator<char> charFeed, StringBuilder accumulator)
        {
            while (charFeed.MoveNext())
            {
                char c = charFeed.Current;
                
                if (c == quote)
                {
                    return ParseDataQuoted(charFeed, accumulator);
                }
                
                accumulator.Append(c);
                return ParseDataUnquoted(charFeed, accumulator);
            }
            return ParseStage.Failure;
        }

        /// <summary>
        /// Returns null for any malformed token and for a token lacking R or K; value must not be
        /// null.
        /// </summary>
        public static Dictionary<String, String> ParseToken(String value)
        {
            if (!value.StartsWith(signal + "" + open))
            {
                return null;
            }

            var returnHolder = new Dictionary<String, String>(StringComparer.OrdinalIgnoreCase);
            // Skip(2) steps past the "@{" checked above.
            using (var enumerator = value.AsEnumerable().Skip(2).GetEnumerator())
            {
                var parseStage = ParseStage.Identifier;
                var accumulator = new StringBuilder();
                string keyHolder = "";
                while (parseStage != ParseStage.Success)
                {
                    if (parseStage == ParseStage.Identifier)
                    {
                        parseStage = ParseIdentifier(enumerator, accumulator);
                        if (parseStage == ParseStage.Data)
                        {
                            // Keys are trimmed but values are not, so in "@{ R = a ;K=b}" the key
                            // is "R" and its value is " a ".
                            keyHolder = accumulator.ToString().Trim();
                        }

                        accumulator.Length = 0;
                    }

                    if (parseStage == ParseStage.Data)
                    {
                        parseStage = ParseData(enumerator, accumulator);
                        if (parseStage != ParseStage.Failure)
                        {
                            // A repeated key overwrites the earlier value, comparing keys without
                            // case.
                            returnHolder[keyHolder] = accumulator.ToString();
                        }

                        accumulator.Length = 0;
                    }

                    if (parseStage == ParseStage.Failure)
                    {
                        return null;
                    }
                }
            }

            // R and K are required because WriteToken reads both without checking.
            if (!returnHolder.ContainsKey(ResourceFile) || !returnHolder.ContainsKey(ResourceKey))
            {
                return null;
            }

            return returnHolder;
        }

        /// <summary>
        /// Copies characters into tokenHolder until an unquoted } closes the token, pulling more
        /// blocks from textIn when the current one runs out. An unquoted @ after the first one ends
        /// the token early and is pushed back, so the next scan starts at it. As in ParseToken, a
        /// quote opens a quoted value only as the value's first character, and a backslash escapes
        /// the next character only inside quotes.
        /// </summary>
        private static void LocateEndOfToken(char[] block, ref int pos, ref int read, StringBuilder tokenHolder, TextReader textIn)
        {
            // quoteState tracks whether we are inside a quoted value, escaped whether the previous
            // character was a backslash inside quotes, isFirst whether the opening '@' is still
            // unseen, and inValue whether an '=' has been passed in the current pair.
            bool quoteState = false, escaped = false, isFirst = true, inValue = false;
            int valueStart = -1;
            do
            {
                // The block is refilled from the start once used up; the characters already read
                // are kept in tokenHolder, so only pos and read change for the caller. The outer
                // loop stops after processing a short read, which means the input has ended,
                // leaving tokenHolder with an unclosed token.
                if (pos == read)
                {
                    pos = 0;
                    read = textIn.ReadBlock(block, 0, block.Length);
                }

                while (pos < read)
                {
                    char c = block[pos++];
                    tokenHolder.Append(c);

                    if (escaped)
                    {
                        escaped = false;
                        continue;
                    }

                    switch (c)
                    {
                        case signal:
                            if (isFirst)
                            {
                                isFirst = false;
                                continue;
                            }

                            // Example: in "@{R=a@{R=b;K=c}" the second '@' stops the scan, "@{R=a"
                            // is returned unparseable and written as is, and the next scan starts
                            // at the second token.
                            if (!quoteState)
                            {
                                pos--;
                                tokenHolder.Length--;
                                return;
                            }

                            break;
                        case close:
                            if (!quoteState)
                            {
                                return;
                            }

                            break;
                        case escape:
                            escaped = quoteState;
                            break;
                        case datastart:
                            // Records where the value's text begins; inValue keeps a later '=' in
                            // the same value from moving this mark.
                            if (!quoteState && !inValue)
                            {
                                inValue = true;
                                valueStart = tokenHolder.Length;
                            }
                            break;
                        case repeat:
                            if (!quoteState)
                            {
                                inValue = false;
                            }
                            break;
                        case quote:
                            // valueStart + 1 is tokenHolder's length just after appending the
                            // first value character, so only a quote in that position opens
                            // quoting, matching ParseData.
                            if (quoteState || tokenHolder.Length == valueStart + 1)
                            {
                                quoteState = !quoteState;
                            }
                            break;
                    }
                }
            } while (read == block.Length);
        }

        /// <summary>
        /// Returns the index of the first '@' at or after pos and before read, or -1.
        /// </summary>
        private static int LocateSignal(char[] block, int pos, int read)
        {
            for (; pos < read; pos++)
            {
                if (block[pos] == signal)
                {
                    return pos;
                }
            }
            return -1;
        }

        /// <summary>
        /// Turns digit-led keys into String.Format arguments. For "0=Bob;1:i32=3" the arguments are
        /// "Bob" and the integer 3, ordered by the number before ':'.
        /// </summary>
        private static Object[] TokenFormatArgs(Dictionary<String, String> values)
        {
            var ordered = values.Where(x => x.Key.Length > 0 && Char.IsDigit(x.Key[0])).Select(x =>
            {
                var split = x.Key.Split(':');
                var ord = Int32.Parse(split[0]);
                var spec = split.Length > 1 ? split[1] : FormatSpecString;
                return new { ord, spec, val = x.Value };
            }).OrderBy(x => x.ord);

            // exec receives the position in the sorted list and the ordinal from the key; they
            // must match, so ordinals have to run 0, 1, 2 without gaps or repeats. "0" and "2"
            // alone fail at position 1, and "1" with "1:i32" fails because both sort to ordinal 1.
            Func<Int32, Int32, String, String, Object> exec = (ord, ord2, spec, value) =>
            {
                if (ord != ord2)
                {
                    throw new TokenSubstException(TokenSubstException.Reason.InvalidStringFormatOrdinal, ord2, values[ResourceKey], values[ResourceFile]);
                }
                try
                {
                    // Spec names are matched with their exact case, so "I32" falls through to the
                    // unknown-spec error below, and values are parsed with the invariant culture.
                    switch (spec)
                    {
                        case FormatSpecDateTime: return DateTime.Parse(value, CultureInfo.InvariantCulture);
                        case FormatSpecString: return value;
                        case FormatSpecInt32: return Int32.Parse(value, CultureInfo.InvariantCulture);
                        case FormatSpecLong: return Int64.Parse(value, CultureInfo.InvariantCulture);
                        case FormatSpecUint32: return UInt32.Parse(value, CultureInfo.InvariantCulture);
                        case FormatSpecUlong: return UInt64.Parse(value, CultureInfo.InvariantCulture);
                        case FormatSpecFloat: return Single.Parse(value, CultureInfo.InvariantCulture);
                        case FormatSpecDouble: return Double.Parse(value, CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception x)
                {
                    throw new TokenSubstException(TokenSubstException.Reason.InvalidDataForOrdSpec, x, value, spec, ord, values[ResourceKey], values[ResourceFile]);
                }
                throw new TokenSubstException(TokenSubstException.Reason.InvalidStringFormatOrdSpec, spec, ord, values[ResourceKey], values[ResourceFile]);
            };

            // ToArray runs exec for every argument here, so any ordinal or data error is thrown
            // before formatting.
            return ordered.Select((x, index) => exec(index, x.ord, x.spec, x.val)).ToArray();
        }


        /// <summary>
        /// Writes the resolved, formatted and encoded string for one parsed token.
        /// </summary>
        private static void WriteToken(Dictionary<string, string> values, IResourceStringRegistrar resMgr, TextWriter textOut)
        {
            // The registrar throws for an unknown id; a null result means the id exists but has no
            // such key.
            var returnString = resMgr.GetResourceString(values[ResourceFile], values[ResourceKey]);
            if (returnString == null)
            {
                throw new TokenSubstException(TokenSubstException.Reason.ResourceKeyNotFound, values[ResourceKey], values[ResourceFile]);
            }

            string valueEnc;
            // String.Format runs only when the token has numbered arguments, so braces in a
            // resource string without arguments are written literally.
            if (values.Keys.Any(x => x.Length > 0 && Char.IsDigit(x[0]))){
                var args = TokenFormatArgs(values);
                returnString = String.Format(returnString, args);
            }

            if (!values.TryGetValue(ValueEncoding, out valueEnc))
            {
                textOut.Write(returnString);
                return;
            }
            // Encodings run left to right, each on the previous result, so "html,js" escapes
            // markup first and then quotes. Names are lower-cased but not trimmed, so "html, js"
            // fails on " js"; empty entries from doubled commas are skipped.
            var opeartions = valueEnc.Split(',');
            foreach (var operation in opeartions)
            {
                var lowerized = operation.ToLowerInvariant();

                switch (lowerized)
                {
                    case "":
                        continue;
                    case "xml":
                    case "html":
                        // "xml" and "html" share SecurityElement.Escape, which replaces the five
                        // XML special characters with entities.
                        returnString = SecurityElement.Escape(returnString);
                        continue;
                    case "sql":
                        // Doubles single quotes, so "It's" becomes "It''s".
                        returnString = returnString.Replace("'", "''");
                        continue;
                    case "js":
                        // Puts a backslash before quotes and backslashes and writes CR and LF as
                        // \r and \n; other control characters pass through unchanged.
                        var jsStr = new StringBuilder();
                        for(int i=0; i<returnString.Length; i++) {
                            var c = returnString[i];
                            if (c == '\'' || c == '"' || c == '\\') {jsStr.Append('\\');}
                            if (c == '\n')      {jsStr.Append("\\n");}
                            else if (c == '\r') {jsStr.Append("\\r");}
                            else                {jsStr.Append(c);}
                        }
                        returnString = jsStr.ToString();
                        continue;
                }

                // Reached only when no case above continued the loop, that is for an unknown
                // encoding name.
                throw new TokenSubstException(TokenSubstException.Reason.UnknownEncodingMethod, operation, values[ResourceKey], values[ResourceFile]);
            }

            textOut.Write(returnString);
        }

        /// <summary>
        /// Copies textIn to textOut, substituting tokens. read is the count of valid characters in
        /// block; partial is how many characters, at most the single '@', were carried to the start
        /// of block from the previous read.
        /// </summary>
        protected static void Parse(IResourceStringRegistrar resMgr, TokenSubstitutionSequence sequence, TextReader textIn, TextWriter textOut)
        {
            char[] block = new char[blocksize];
            int read, partial = 0;
            var tokenHolder = new StringBuilder();
            // The next read fills block after the carried character, so a trailing '@' is joined
            // with the text that follows it.
            while ((read = textIn.ReadBlock(block, partial, blocksize - partial)) > 0)
            {
                read += partial;
                partial = 0;
                int pos = 0, sig;
                do
                {
                    sig = LocateSignal(block, pos, read);
                    if (sig < 0)
                    {
                        //no signal
                        textOut.Write(block, pos, read - pos);
                        break;
                    }
                    else
                    {
                        if (sig != pos)
                        {
                            //signal not at block start, out text before
                            textOut.Write(block, pos, sig - pos);
                            pos = sig;
                        }
                        // A final '@' cannot be judged without the next character, so it is moved
                        // to block[0] and carried into the next read.
                        if (pos == read - 1)
                        {
                            //signal sign is the last character of the block
                            block[0] = signal;
                            partial = 1;
                            break;
                        }

                        // An '@' not followed by '{' is ordinary text; scanning resumes after it.
                        if (block[sig + 1] != open)
                        {
                            //next characted is not token opening sign
                            textOut.Write(signal);
                            pos = sig + 1;
                            continue;
                        }
                    }

                    // LocateEndOfToken may refill block, so pos and read afterwards refer to the
                    // new block contents.
                    LocateEndOfToken(block, ref pos, ref read, tokenHolder, textIn);
                    // The input ended inside the token, so the gathered text is written as it is;
                    // the next LocateSignal pass then sees no data and ends the loop.
                    if (read == 0)
                    {
                        //no other block, write all
                        textOut.Write(tokenHolder.ToString());
                        tokenHolder.Length = 0;
                        continue;
                    }

                    var token = tokenHolder.ToString();
                    Dictionary<string, string> values = ParseToken(token);
                    string deferred;
                    // A token that does not parse, or that says D=late when deferrals are allowed,
                    // is written back unchanged so a later pass can handle it.
                    if (values == null || 
                        sequence == TokenSubstitutionSequence.AllowDeferrals && values.TryGetValue(DecodeTime, out deferred) && deferred.Equals(DecodeTimeLate, StringComparison.OrdinalIgnoreCase)
                        ) //Ignored token
                    {
                        textOut.Write(token);
                    }
                    else
                    {
                        WriteToken(values, resMgr, textOut);
                    }
                    tokenHolder.Length = 0;
                } while (pos >= 0);


                // A short read means the input has ended; a full block means there may be more to
                // read.
                if (read != blocksize)
                {
                    break;
                }
            }
            
            // Flushes a carried '@' that never got a following read, for instance when the input
            // ends with '@'.
            if (partial>0)
            {
                textOut.Write(block, 0, partial);
            }
        }

        /// <summary>
        /// Runs the stream Parse over an in-memory string and returns the substituted text.
        /// </summary>
        protected static String Parse(IResourceStringRegistrar resMgr, TokenSubstitutionSequence sequence, String textIn)
        {
            using (var sIn = new StringReader(textIn))
            using (var sOut = new StringWriter())
            {
                Parse(resMgr, sequence, sIn, sOut);
                return sOut.ToString();
            }
        }

        /// <summary>
        /// Substitution runs on the raw file text before XML parsing, so substituted strings become
        /// part of the markup unless an encoding such as E=xml escapes them. File.OpenText reads
        /// the file as UTF-8.
        /// </summary>
        protected static void LoadXml(IResourceStringRegistrar resMgr, TokenSubstitutionSequence sequence, XmlDocument xDoc, String path)
        {
             using (var fs = File.OpenText(path))
	         using (var sOut = new StringWriter())
             {
                 Parse(resMgr, sequence, fs, sOut);
		         using (var sIn = new StringReader(sOut.ToString()))
		         {
                      xDoc.Load(sIn);
		         }
             }
        }

        /// <summary>
        /// Same as above, but the substituted text is read through an XmlReader built with the
        /// given settings.
        /// </summary>
        protected static void LoadXml(IResourceStringRegistrar resMgr, TokenSubstitutionSequence sequence, XmlDocument xDoc, String path, XmlReaderSettings settings)
        {
             using (var fs = File.OpenText(path))
	         using (var sOut = new StringWriter())
             {
                 Parse(resMgr, sequence, fs, sOut);
		         using (var sIn = new StringReader(sOut.ToString()))
		         using (var reader = XmlReader.Create(sIn, settings))
		         {
                      xDoc.Load(reader);
		         }
             }
        }

        /// <summary>
        /// Uses LoadOptions.None, so insignificant whitespace and line information are not kept.
        /// </summary>
        protected static XDocument LoadXDoc(IResourceStringRegistrar resMgr, TokenSubstitutionSequence sequence, String path)
        {
            return LoadXDoc(resMgr, sequence, path, LoadOptions.None);
        }

        /// <summary>
        /// Substitutes tokens in the file text, then parses the result into a new XDocument with
        /// the given options.
        /// </summary>
        protected static XDocument LoadXDoc(IResourceStringRegistrar resMgr, TokenSubstitutionSequence sequence, String path, LoadOptions options)
        {
            using (var fs = File.OpenText(path))
            using (var sOut = new StringWriter())
            {
                Parse(resMgr, sequence, fs, sOut);

                using (var sIn = new StringReader(sOut.ToString()))
                {
                    return XDocument.Load(sIn, options);
                }
            }
        }
    }
}
