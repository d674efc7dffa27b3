/*
 * Checks an element's events attribute by collecting every character that is neither whitespace
 * nor a recognized event letter. When any such character remains, it adds one schema error listing
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Data.Utility;
using ValteMex.Data.Entity.Resources;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class EventsValidator
    {
        /// <summary>
        ///     Validates the "events" attribute of an element. Only the event letters
        ///     C, D and U (in either case) are recognized; whitespace is ignored.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool Validate(ParserContext context, XElement element)
        {
            // ReSharper disable once PossibleNullReferenceException
            var eventAttribute = element.ExplicitAttribute("events");

            // A missing or empty attribute is valid and adds no error.
            if (string.IsNullOrEmpty(eventAttribute))
            {
                return true;
            }

            char[] eventString;
            ParseOperations(eventAttribute, out eventString);

            // ParseOperations leaves the array null when every character was recognized, so null
            // and empty both mean valid. For example, "CU x!" gives x and !, and the message reads
            // Event 'x!' not known.
            if (eventString != null && eventString.Length > 0)
            {
                context.AddError(ErrorCode.UnknownEvent, SchemaErrorSeverity.Error,
                    $"Event '{new string(eventString)}' not known.");
                return false;
            }

            return true;
        }

        private static void ParseOperations(string operation, out char[] unrecognized)
        {
            List<char> result = null;

            foreach (var c in operation.Where(c => !char.IsWhiteSpace(c)))
            {
                switch (c)
                {
                    case 'C':
                    case 'c':
                    case 'D':
                    case 'd':
                    case 'U':
                    case 'u':
                        break;
                    default:
                        if (result == null)
                        {
                            // Allocated only at the first unknown character, with the input length
                            // as an upper bound on how many can be added. Duplicates are kept, in
                            // input order.
                            result = new List<char>(operation.Length);
                        }

                        result.Add(c);
                        break;
                }
            }

            unrecognized = result?.ToArray();
        }
    }
}
