namespace ValteMex.ReleaseManagement.Model
{
    internal static class Extensions
    {
        /// <summary>
        ///     Adds single double quotation marks surrounding an argument. If the value is already
        ///     surrounded by double quotation marks then it is not altered.
        /// </summary>
        /// <param name="value">A value to surround with double quotation marks</param>
        /// <param name="quote">A quote char to use</param>
        /// <returns>A value surrounded by double quotation marks.</returns>
        public static string Quoted(this string value, char quote = '"')
        {
            // Null passes through unchanged rather than becoming a pair of quotes.
            if (value == null)
            {
                return null;
            }

            // Length above 1 keeps a single quote character from counting as already quoted; "\""
            // becomes "\"\"\"".
            if (value.Length > 1 && value[0] == quote && value[value.Length - 1] == quote)
            {
                return value;
            }

            return $"{quote}{value}{quote}";
        }
    }
}
