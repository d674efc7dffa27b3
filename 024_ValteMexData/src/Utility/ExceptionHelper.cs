/*
 * Two argument guards that take the parameter name first and throw when the value is missing.
 */
using System;

namespace ValteMex.Data.Utility
{
    internal static class ExceptionHelper
    {
        public static void CheckNotNull(string name, object param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        public static void CheckNotEmptyNull(string name, String param)
        {
            // Null and "" both raise ArgumentException here, not ArgumentNullException, with the
            // name in both the message and ParamName.
            if (String.IsNullOrEmpty(param))
            {
                String message = String.Format("Parameter '{0}' cannot be null or empty.", name);
                throw new ArgumentException(message, name);
            }
        }
    }
}
