/*
 * Passes the provider's result to the handler when one is given, then returns the provider; Throw
 * rethrows whatever it receives.
 */
namespace NCrontab
{
    static class ErrorHandling
    {
        public static readonly ExceptionHandler Throw = e => { throw e; };

        internal static ExceptionProvider OnError(ExceptionProvider provider, ExceptionHandler handler)
        {
            if (handler != null)
                handler(provider());

            return provider;
        }
    }
}
