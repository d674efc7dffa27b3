/*
 * Turns a user-supplied encoding, given as either a numeric code page or a name, into an Encoding,
 * falling back to UTF-8 and logging a warning when the lookup fails.
 */
namespace ValteMex.Orion.LogMgmt.Common.Encodings
{
    using System.Text;

    using ValteMex.Logging;

    public class EncodingProvider : IEncodingProvider
    {
        private static readonly Log Log = new Log();

        public Encoding GetEncoding(string encoding)
        {
            int codePage;
            Encoding decoding;

            // Text such as 1252 is treated as a code page, and anything else, such as utf-16, as a
            // name.
            if (int.TryParse(encoding, out codePage))
            {
                try
                {
                    decoding = Encoding.GetEncoding(codePage);
                }
                catch
                {
                    Log.Warn($"The user specified code page with the numeric code '{codePage}' was not found -- falling back to UTF8");
                    decoding = Encoding.UTF8;
                }
            }
            else
            {
                try
                {
                    // A null argument also ends here, and the exception it raises is caught, so it
                    // falls back to UTF-8.
                    decoding = Encoding.GetEncoding(encoding);
                }
                catch
                {
                    Log.Warn($"The user specified code page with the name '{encoding}' " + @"was not found -- falling back to UTF8");
                    decoding = Encoding.UTF8;
                }
            }

            return decoding;
        }
    }
}
