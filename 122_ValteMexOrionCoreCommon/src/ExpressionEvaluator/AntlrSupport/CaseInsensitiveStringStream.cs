/*
 * ANTLR character stream whose lookahead returns each character lowercased with the invariant
 * culture, so matching ignores case while the stored characters keep their case.
 */
using Antlr.Runtime;

namespace ValteMex.Orion.Core.Common.ExpressionEvaluator.AntlrSupport
{
    public class CaseInsensitiveStringStream : ANTLRStringStream
    {
        public CaseInsensitiveStringStream(char[] data, int numberOfActualCharsInArray) : base(data, numberOfActualCharsInArray) {}

        public CaseInsensitiveStringStream() {}

        public CaseInsensitiveStringStream(string input) : base(input) {}

        override public int LA(int i)
        {
            if (i == 0)
            {
                return 0; // undefined
            }
            if (i < 0)
            {
                i++; // e.g., translate LA(-1) to use offset 0
            }

            // With p = 3 and n = 5, LA(2) reads data[4]; LA(3) would reach index 5 and yields end
            // of file.
            if ((p + i - 1) >= n)
            {
                return CharStreamConstants.EndOfFile;
            }
            return char.ToLowerInvariant(data[p + i - 1]);
        }
    }
}
