namespace ValteMex.Data.SWQL.AntlrSupport
{
    /// <summary>
    /// An ANTLR string stream whose lookahead reports every character in lower case. A lexer can
    /// therefore match keywords in any casing, while the stored buffer itself is left unchanged.
    /// </summary>
    public class CaseInsensitiveStringStream : Antlr.Runtime.ANTLRStringStream
    {
        public CaseInsensitiveStringStream(char[] data, int numberOfActualCharsInArray)
            : base(data, numberOfActualCharsInArray)
        {
        }

        public CaseInsensitiveStringStream()
        {
        }

        public CaseInsensitiveStringStream(string input)
            : base(input)
        {
        }

        /// <summary>
        /// Follows the base class's lookahead rules over the buffer: i = 1 is the current character
        /// and negative values look back. The only change is that each character read is
        /// lowercased.
        /// </summary>
        public override int LA(int i)
        {
            if (i == 0)
            {
                return 0; // undefined
            }
            if (i < 0)
            {
                i++; // e.g., translate LA(-1) to use offset i=0; then data[p+0-1]
            }

            // Reading at or past the end of the buffer returns -1, the end-of-input marker.
            if ((p + i - 1) >= n)
            {
                return -1;
            }
            return char.ToLowerInvariant(data[p + i - 1]);
        }
    }
}
