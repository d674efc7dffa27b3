/*
 * Guard methods that throw an argument exception naming the parameter when a value is null, or
 * when a string is null or empty.
 */
using System;

namespace ValteMex.Data.Utility
{
    public static class ExceptionHelper    
    {
        public static void CheckNotNull(string name, object param) 
        {
            if (param == null)
                throw new ArgumentNullException(name);
        }

        public static void CheckNotEmptyNull(string name, string param)
        {
            // Whitespace-only strings pass; only null or zero-length ones throw.
            if (String.IsNullOrEmpty(param))
            {
                string message = String.Format("Parameter '{0}' cannot be null or empty.", name);
                throw new ArgumentException(message, name);
            }
        }
    }

}
