/*
 * Runs an action up to maxTries times and stops at the first success. Each failure before the last
 * goes to onRetry. The final failure goes to onLastAttempt, or is rethrown when no handler is
 * given.
 */
using System;

namespace ValteMex.Administration.Utils
{
    public static class ActionHelper
    {
        public static void RetryOnFault(Action action, int maxTries, Action<Exception> onRetry,
            Action<Exception> onLastAttempt = null)
        {
            // If maxTries is zero or less the loop never runs, so the action is never invoked and
            // nothing is thrown.
            for (var tries = 1; tries <= maxTries; ++tries)
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception ex)
                {
                    if (tries == maxTries)
                    {
                        if (onLastAttempt == null)
                        {
                            throw;
                        }

                        onLastAttempt(ex);
                        return;
                    }

                    onRetry(ex);
                }
            }
        }
    }
}
