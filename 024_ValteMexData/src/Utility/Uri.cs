/*
 * Models a swis URI as host, port, endpoint, entity type, a key-value filter and an optional chain
 * of navigation segments, each with its own filter, and converts between that model and text.
 * SwisUri.ToUri writes the parts as slash-separated segments with comma-separated, escaped filter
 * pairs. SwisUriParser reads text one character at a time through a state machine whose handlers
 * fill a single SwisUri instance. Parsed navigation segments are appended to the tail of the
 * chain, and the filter being filled switches from the primary filter to each new segment's
 * filter. GetParents and the Clone methods copy filters and values, so derived URIs share no
 * mutable filter objects with their source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValueType = ValteMex.Data.SWQL.ValueType;

namespace ValteMex.Data.Utility
{
    public partial class SwisUri
    {
        /// <summary>
        /// Used by ToUri as the scheme; the parser checks input against its own equal constant,
        /// ignoring case.
        /// </summary>
        public const string UriScheme = "swis";

        public string Host { get; set; }

        public int Port { get; set; }

        public string Endpoint { get; set; }

        public string EntityType { get; set; }

        /// <summary>
        /// Only the constructor or a clone sets this, so the filter is never null and callers add
        /// pairs to it without null checks.
        /// </summary>
        public SwisUriFilter Filter { get; private set; }

        /// <summary>
        /// Head of a singly linked chain through SwisUriNavigation.Navigation; null means the URI
        /// addresses the entity type itself.
        /// </summary>
        public SwisUriNavigation Navigation { get; set; }

        private static readonly UriComparer uriStringComparer = new UriComparer();

        /// <summary>
        /// One shared comparer that treats two strings as equal when
        /// UriEqualsFunctionExpression.UriEquals returns 1, for code that keys or sorts on URI
        /// text.
        /// </summary>
        internal static IUriStringComparer UriStringComparer
        {
            get { return uriStringComparer; }
        }

        public SwisUri()
        {
            // Endpoint starts empty rather than null so ToUri can concatenate it directly.
            Endpoint = string.Empty;
            Filter = new SwisUriFilter();
        }

        public Uri ToUri()
        {
            // Endpoint 'ep', EntityType 'Nodes', filter NodeID=1 and one navigation 'Interfaces'
            // with an empty filter give 'ep/Nodes/NodeID=1/Interfaces/'; navigation segments
            // supply their own leading slash.
            var path = Endpoint + "/" + EntityType +
                        "/" + Filter?.ToString() +
                        Navigation?.ToString();

            var uriBuilder = new UriBuilder(UriScheme, Host, Port, path);
            return uriBuilder.Uri;
        }

        public override string ToString()
        {
            return ToUri().ToString();
        }

        /// <summary>
        /// Throws ArgumentNullException for null and ArgumentException for malformed text; a
        /// non-numeric port surfaces as the exception from int.Parse.
        /// </summary>
        public static SwisUri Parse(string uri)
        {
            return SwisUriParser.Parse(uri);
        }

        /// <summary>
        /// Catches every exception from parsing, including the null-argument case, so any failure
        /// returns false with a null result.
        /// </summary>
        public static bool TryParse(string uri, out SwisUri swisUri)
        {
            try
            {
                swisUri = SwisUriParser.Parse(uri);
                return true;
            }
            catch
            {
                swisUri = null;
                return false;
            }
        }

        /// <summary>
        /// Enumerate parent URIs of uri navigation.
        /// </summary>
        public IEnumerable<SwisUri> GetParents()
        {
            // A URI without navigation has no parents, so nothing is yielded.
            if (Navigation == null)
                yield break;

            var depth = GetNavigationDepth();
            // Yields the nearest parent first: for a chain A/B/C the depth is 3, giving clones
            // truncated to A/B, then A, then depth 0, which clones no navigation and addresses the
            // primary entity.
            while (depth > 0)
            {
                depth--;
                // Filter is cloned so editing a parent's filters cannot change this URI; the
                // private Filter setter is reachable because the initializer runs inside SwisUri.
                yield return new SwisUri
                {
                    Host = Host,
                    Port = Port,
                    Endpoint = Endpoint,
                    EntityType = EntityType,
                    Filter = (SwisUriFilter)Filter.Clone(),
                    Navigation = (SwisUriNavigation)Navigation.CloneUpToDepth(depth)
                };
            }
        }

        /// <summary>
        /// Counts segments by following Navigation links from the head; returns zero when there is
        /// no navigation.
        /// </summary>
        private int GetNavigationDepth()
        {
            var cnt = 0;
            for (var nav = Navigation; nav != null; nav = nav.Navigation)
                cnt++;

            return cnt;
        }

        /// <summary>
        /// Every generic and non-generic interface method routes to the one Compare, so all paths
        /// apply the same URI equality.
        /// </summary>
        class UriComparer : IUriStringComparer, IComparer<string>, IComparer, IEqualityComparer<string>, IEqualityComparer<object>, IEqualityComparer
        {
            private readonly IComparer<string> stringComparer = Comparer<string>.Default;

            int IComparer.Compare(object x, object y)
            {
                // Non-string arguments become null through the as cast, so they are ordered and
                // compared as null.
                return Compare(x as string, y as string);
            }

            public int Compare(string left, string right)
            {
                // Nulls bypass UriEquals and use the default string ordering, where null sorts
                // before any string and two nulls are equal.
                if (left == null || right == null)
                    return stringComparer.Compare(left, right);
                // Strings that UriEquals deems the same URI compare as 0 even when their text
                // differs; otherwise ordering falls back to the default string comparer.
                if (UriEqualsFunctionExpression.UriEquals(left, right) == 1)
                    return 0;
                return stringComparer.Compare(left, right);
            }

            bool IEqualityComparer<object>.Equals(object x, object y)
            {
                return Compare(x as string, y as string) == 0;
            }

            int IEqualityComparer<object>.GetHashCode(object obj)
            {
                return GetHashCode(obj as string);
            }

            bool IEqualityComparer.Equals(object x, object y)
            {
                return Compare(x as string, y as string) == 0;
            }

            int IEqualityComparer.GetHashCode(object obj)
            {
                return GetHashCode(obj as string);
            }

            public bool Equals(string x, string y)
            {
                return Compare(x, y) == 0;
            }

            /// <summary>
            /// For hash-based lookups to find URI-equal strings, this hash must agree with
            /// UriEquals, since Equals is defined through it.
            /// </summary>
            public int GetHashCode(string obj)
            {
                return UriEqualsFunctionExpression.UriGetHashCode(obj);
            }
        }
    }

    /// <summary>
    /// Maps property names to values; as a Dictionary it rejects duplicate names on Add, which the
    /// parser checks first so it can report its own error.
    /// </summary>
    public class SwisUriFilter : Dictionary<string, SwisUriFilterValue>, ICloneable
    {
        public override string ToString()
        {
            // Writes pairs as Key=Value joined by commas, escaping only the value, e.g. NodeID 1
            // and Name 'a b' give 'NodeID=1,Name=a%20b'; the parser unescapes values when reading.
            // Pair order follows the dictionary's enumeration.
            return string.Join(",", this.Select(x => x.Key + "=" + Uri.EscapeDataString(x.Value.Value)).ToArray());
        }

        /// <summary>
        /// Deep copy: each value is cloned, so editing the clone's values leaves the source intact.
        /// </summary>
        public object Clone()
        {
            var clone = new SwisUriFilter();
            foreach (var item in this)
                clone[item.Key] = (SwisUriFilterValue)item.Value.Clone();

            return clone;
        }
    }

    /// <summary>
    /// Holds a filter value as text; Type defaults to String and is carried through cloning, but
    /// the IConvertible conversions below read only Value and ignore Type.
    /// </summary>
    public class SwisUriFilterValue : IConvertible, ICloneable
    {
        public SwisUriFilterValue()
        {
            Type = ValueType.String;
        }

        public string Value { get; set; }

        public ValueType Type { get; set; }

        public override string ToString()
        {
            return Value;
        }

        public object Clone()
        {
            return new SwisUriFilterValue { Value = this.Value, Type = this.Type };
        }

        /// <summary>
        /// Reports Object rather than String even though every conversion works on the string
        /// Value.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        /// <summary>
        /// Each conversion parses Value with the given provider as Convert does for strings, so
        /// Value '42' gives ToInt32 42, and a null Value gets Convert's result for a null string.
        /// </summary>
        public bool ToBoolean(IFormatProvider provider)
        {
            return Convert.ToBoolean(Value, provider);
        }

        public char ToChar(IFormatProvider provider)
        {
            return Convert.ToChar(Value, provider);
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(Value, provider);
        }

        public byte ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(Value, provider);
        }

        public short ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(Value, provider);
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(Value, provider);
        }

        public int ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(Value, provider);
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(Value, provider);
        }

        public long ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(Value, provider);
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(Value, provider);
        }

        public float ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(Value, provider);
        }

        public double ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(Value, provider);
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(Value, provider);
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            return Convert.ToDateTime(Value, provider);
        }

        public string ToString(IFormatProvider provider)
        {
            return Value;
        }

        /// <summary>
        /// Delegates to Convert.ChangeType on the raw string, so the target type must be reachable
        /// from string.
        /// </summary>
        public object ToType(Type conversionType, IFormatProvider provider)
        {
            return Convert.ChangeType(Value, conversionType, provider);
        }
    }

    /// <summary>
    /// One navigation segment: a property name, its filter and the next segment; together the
    /// segments form the path after the primary filter.
    /// </summary>
    public class SwisUriNavigation : ICloneable
    {
        public string NavigationProperty { get; set; }

        public SwisUriFilter Filter { get; private set; }

        public SwisUriNavigation Navigation { get; set; }

        public SwisUriNavigation()
        {
            Filter = new SwisUriFilter();
        }

        public override string ToString()
        {
            // Always emits a slash before and after the name, e.g. 'Interfaces' with InterfaceID=2
            // gives '/Interfaces/InterfaceID=2', followed by any deeper segments.
            return "/" + NavigationProperty + "/" +
                   Filter?.ToString() +
                   Navigation?.ToString();
        }

        public object Clone()
        {
            // A depth of Int32.MaxValue copies the entire chain.
            return CloneUpToDepth(Int32.MaxValue);
        }

        public object CloneUpToDepth(int depth)
        {
            // Depth counts this node as 1: depth 1 copies only this segment with no child, and
            // depth 0 or less returns null.
            if (depth <= 0)
                return null;

            return new SwisUriNavigation
            {
                NavigationProperty = NavigationProperty,
                Filter = (SwisUriFilter)Filter.Clone(),
                Navigation = (SwisUriNavigation)Navigation?.CloneUpToDepth(depth - 1)
            };
        }
    }

    /// <summary>
    /// Single-use parser: every field holds the state of one parse, so Parse creates a new instance
    /// per call.
    /// </summary>
    internal class SwisUriParser
    {
        private enum ParserState
        {
            Scheme,
            Host,
            Port,
            Endpoint,
            EntityType,
            FilterPropertyName,
            FilterPropertyValue,
            NavigationPropertyName,
            End
        }

        private const string UriScheme = "swis";
       
        /// <summary>
        /// Stored as the port when the host is ended by a slash instead of a colon.
        /// </summary>
        private const int PortNotSpecified = 0;
        /// <summary>
        /// Starts at Scheme, the enum's default value.
        /// </summary>
        private ParserState currentState;
        private string uri;
        /// <summary>
        /// Index of the character being handled; handlers compare it to uri.Length - 1 to detect
        /// the final character, and ParsingError reports it.
        /// </summary>
        private int i;
        /// <summary>
        /// Accumulates the current token; TransitionToState clears it unless told otherwise.
        /// </summary>
        private System.Text.StringBuilder sb = new System.Text.StringBuilder();
        private SwisUri swisUri = new SwisUri();
        /// <summary>
        /// The filter receiving pairs: the primary filter after the entity type, then each new
        /// navigation segment's filter.
        /// </summary>
        private SwisUriFilter currentFilter;
        /// <summary>
        /// Tail of the navigation chain built so far; null while still in the primary part.
        /// </summary>
        private SwisUriNavigation currentSwisNavigation;
        /// <summary>
        /// Set by a handler so the same character runs again in the state it switched to.
        /// </summary>
        private bool iterateAgain;
        /// <summary>
        /// Counts slashes seen in Host state; the first two belong to the '//' after the scheme,
        /// and a third ends a host that has no port.
        /// </summary>
        private int portSlashCount;
        private string filterPropertyName;
        private string filterPropertyValue;
        /// <summary>
        /// True between an opening quote and its closing quote in a filter value.
        /// </summary>
        private bool inQuotedString;
        /// <summary>
        /// Set on the first quote of a doubled pair so the second is consumed without being
        /// appended.
        /// </summary>
        private bool skipNextQuote;

        private SwisUriParser(string uri)
        {
            if (uri == null)
                throw new ArgumentNullException("uri");

            this.uri = uri;
        }

        public static SwisUri Parse(string uri)
        {
            if (uri == null)
                throw new ArgumentNullException("uri");

            var instance = new SwisUriParser(uri);
            return instance.ParseInternal();
        }

        /// <summary>
        /// Runs every character through the handler for the current state, repeating while a
        /// handler asks to reprocess it. End is only entered while handling the final character, so
        /// the End case is not expected to be reached inside the loop.
        /// </summary>
        public SwisUri ParseInternal()
        {
            for (i = 0; i < uri.Length; i++)
            {
                var c = uri[i];
                do
                {
                    iterateAgain = false;

                    switch (currentState)
                    {
                        case ParserState.Scheme:
                            HandleScheme(c);
                            break;
                        case ParserState.Host:
                            HandleHost(c);
                            break;
                        case ParserState.Port:
                            HandlePort(c);
                            break;
                        case ParserState.Endpoint:
                            HandleEndpoint(c);
                            break;
                        case ParserState.EntityType:
                            HandleEntityType(c);
                            break;
                        case ParserState.FilterPropertyName:
                            HandleFilterPropertyName(c);
                            break;
                        case ParserState.FilterPropertyValue:
                            HandleFilterPropertyValue(c);
                            break;
                        case ParserState.NavigationPropertyName:
                            HandleNavigationPropertyName(c);
                            break;
                        case ParserState.End:
                            throw new InvalidOperationException("Not expecting to execute the END state");
                    }
                } while (iterateAgain);
            }

            if (currentState != ParserState.End)
                ParsingError(string.Format("Incomplete uri. Parser did not finish in End state, but instead was left in {0} state", currentState));

            return swisUri;
        }

        /// <summary>
        /// A slash closes the name, and when that slash is the last character the URI ends with
        /// this segment and an empty filter; otherwise the last character is appended before
        /// closing so it belongs to the name.
        /// </summary>
        private void HandleNavigationPropertyName(char c)
        {
            if (c == '/')
            {
                HandleNavigationPropertyName(i == uri.Length - 1);
            }
            else
            {
                sb.Append(c);
                if (i == uri.Length - 1)
                    HandleNavigationPropertyName(true);
            }
        }

        /// <summary>
        /// Values may be wrapped in quotes, which are dropped; inside them commas and slashes are
        /// literal and a doubled quote stands for one quote, so '"a""/b"' yields a"/b. A quote that
        /// is not first in the value is literal, and every finished value is unescaped, quoted or
        /// not.
        /// </summary>
        private void HandleFilterPropertyValue(char c)
        {
            // is it either a quote-containing string or one without quotes?
            if (c == '"')
            {
                // Inside quotes the checks run in order: a quote at the very end finishes the
                // value; a quote before a slash or comma closes quoting so the next character ends
                // the value below; a pending skipNextQuote consumes the second of a doubled quote;
                // a quote before another quote starts such a pair; any other quote is an error.
                if (inQuotedString)
                {
                    // check for end
                    if (i == uri.Length - 1)
                    {
                        filterPropertyValue = System.Uri.UnescapeDataString(sb.ToString());
                        currentFilter.Add(filterPropertyName, new SwisUriFilterValue { Value = filterPropertyValue });
                        inQuotedString = false;
                        TransitionToState(ParserState.End);
                    }
                    else if (!skipNextQuote && (uri[i + 1] == '/' || uri[i + 1] == ','))
                    {
                        // quoted string ends here...
                        inQuotedString = false;
                    }
                    else if (skipNextQuote)
                    {
                        skipNextQuote = false;
                    }
                    else if (uri[i + 1] == '"')
                    {
                        // The first quote of the pair is kept and the flag makes the second one
                        // vanish, so a doubled quote adds one quote to the value.
                        skipNextQuote = true;
                        sb.Append(c);
                    }
                    else
                    {
                        ParsingError(string.Format("Encountered unexpected end-quote in quoted property value {0}", sb.ToString()));
                    }
                }
                else
                {
                    // is this even a start of the quoted string?
                    if (sb.Length == 0)
                    {
                        // Only a quote at the start of the value opens quoting; the quote itself
                        // is not kept.
                        inQuotedString = true;
                    }
                    // is it part of quoted string? cuz all bets are off in that case...
                    else
                    {
                        sb.Append(c);
                    }
                }
            }
            else
            {
                // Outside quotes a comma starts the next filter name and a slash starts a
                // navigation name; inside quotes both are kept as text.
                if (c == ',')
                {
                    if (inQuotedString)
                    {
                        sb.Append(c);
                    }
                    else
                    {
                        filterPropertyValue = System.Uri.UnescapeDataString(sb.ToString());
                        currentFilter.Add(filterPropertyName, new SwisUriFilterValue { Value = filterPropertyValue });
                        inQuotedString = false;
                        TransitionToState(ParserState.FilterPropertyName);
                    }
                }
                else if (c == '/')
                {
                    if (inQuotedString)
                    {
                        sb.Append(c);
                    }
                    else
                    {
                        filterPropertyValue = System.Uri.UnescapeDataString(sb.ToString());
                        currentFilter.Add(filterPropertyName, new SwisUriFilterValue { Value = filterPropertyValue });
                        inQuotedString = false;
                        TransitionToState(ParserState.NavigationPropertyName);
                    }
                }
                else
                {
                    // The end of the URI also ends an unquoted value, so the last character is
                    // appended first.
                    sb.Append(c);
                    if (i == uri.Length - 1)
                    {
                        filterPropertyValue = System.Uri.UnescapeDataString(sb.ToString());
                        currentFilter.Add(filterPropertyName, new SwisUriFilterValue { Value = filterPropertyValue });
                        inQuotedString = false;
                        TransitionToState(ParserState.End);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a property name up to '='; empty and duplicate names are errors.
        /// </summary>
        private void HandleFilterPropertyName(char c)
        {
            if (c == '=')
            {
                if (sb.Length == 0)
                    ParsingError("Filter property name is empty.");

                filterPropertyName = sb.ToString();

                if (currentFilter.ContainsKey(filterPropertyName))
                    ParsingError(string.Format("Filter property name [{0}] already specified.", filterPropertyName));

                TransitionToState(ParserState.FilterPropertyValue);
            }
            else if ((c == '/') || (i == uri.Length - 1))
            {
                // A slash or the final character here means this segment has no filter, which is
                // allowed only after a navigation; the primary entity must have at least one pair.
                if (currentSwisNavigation == null)
                    ParsingError("Filter property name not specified for primary filter.");

                // The buffer is kept and the character rerun, so the text read so far becomes the
                // next navigation name: in 'NodeID=1/Interfaces/Ports' the final 's' is appended
                // in navigation state and 'Ports' becomes a segment.
                iterateAgain = true;
                TransitionToState(ParserState.NavigationPropertyName, false);
            }
            else
            {
                sb.Append(c);
            }
        }

        /// <summary>
        /// The entity type must be followed by a slash and a filter; text that ends inside the
        /// entity type is an error.
        /// </summary>
        private void HandleEntityType(char c)
        {
            if (c == '/')
            {
                swisUri.EntityType = sb.ToString();
                // Pairs read next go into the primary filter.
                currentFilter = swisUri.Filter;
                TransitionToState(ParserState.FilterPropertyName);
            }
            else
            {
                if (i == uri.Length - 1)
                {
                    ParsingError("Missing filter for primary entity type.");
                    return;
                }

                sb.Append(c);
            }
        }

        private void HandleEndpoint(char c)
        {
            if (c == '/')
            {
                swisUri.Endpoint = sb.ToString();
                TransitionToState(ParserState.EntityType);
            }
            else
            {
                sb.Append(c);
            }
        }

        /// <summary>
        /// The digits are only checked by int.Parse when the closing slash arrives; a port never
        /// followed by a slash leaves the parse incomplete.
        /// </summary>
        private void HandlePort(char c)
        {
            if (c == '/')
            {
                if (sb.Length == 0)
                    ParsingError("Port number is empty.");

                swisUri.Port = int.Parse(sb.ToString());
                TransitionToState(ParserState.Endpoint);
            }
            else
            {
                sb.Append(c);
            }
        }

        private void HandleHost(char c)
        {
            if (c == '/')
            {
                if (++portSlashCount > 2)
                {
                    if (sb.Length == 0)
                        ParsingError("Host name is empty");

                    // The host is lowercased on both the slash and the colon paths.
                    swisUri.Host = sb.ToString().ToLower();
                    swisUri.Port = PortNotSpecified;
                    sb.Length = 0;
                    currentState = ParserState.Endpoint;
                }
                else if (sb.Length > 0)
                {
                    ParsingError("Invalid delimiter between scheme and host part of the uri.");
                }
            }
            else if (c == ':')
            {
                swisUri.Host = sb.ToString().ToLower();
                TransitionToState(ParserState.Port);
            }
            else
            {
                sb.Append(c);
            }
        }

        /// <summary>
        /// The scheme text is compared ignoring case, so 'SWIS:' is accepted.
        /// </summary>
        private void HandleScheme(char c)
        {
            if (c == ':')
            {
                var scheme = sb.ToString();
                if (!UriScheme.Equals(scheme, StringComparison.OrdinalIgnoreCase))
                    ParsingError("Invalid scheme.");

                sb.Length = 0;
                currentState = ParserState.Host;
            }
            else
            {
                sb.Append(c);
            }
        }

        /// <summary>
        /// Always throws, so processing stops at the error, with the current index in the message.
        /// </summary>
        private void ParsingError(string message)
        {
            throw new ArgumentException(string.Format("Invalid SWIS uri at character {0}: {1}", i, message), "uri");
        }

        private void TransitionToState(ParserState targetState)
        {
            TransitionToState(targetState, true);
        }

        /// <summary>
        /// Passing false keeps the buffer so the next state can reuse the token read so far.
        /// </summary>
        private void TransitionToState(ParserState targetState, bool resetBuffer)
        {
            if (resetBuffer)
                sb.Length = 0;

            currentState = targetState;
        }

        /// <summary>
        /// Appends a segment named by the buffer to the chain tail, or sets it as the head, then
        /// points currentFilter at its filter so the following pairs belong to it.
        /// </summary>
        private void HandleNavigationPropertyName(bool endOfUri)
        {
            var nextNavigation = new SwisUriNavigation { NavigationProperty = sb.ToString() };

            if (currentSwisNavigation != null)
            {
                currentSwisNavigation.Navigation = nextNavigation;
            }
            else
            {
                swisUri.Navigation = nextNavigation;
            }

            currentSwisNavigation = nextNavigation;
            currentFilter = currentSwisNavigation.Filter;

            // Ends when the name's terminator was the last character; otherwise the segment's
            // filter is expected next.
            if (endOfUri)
            {
                TransitionToState(ParserState.End);
            }
            else
            {
                TransitionToState(ParserState.FilterPropertyName);
            }
        }
    }
}
