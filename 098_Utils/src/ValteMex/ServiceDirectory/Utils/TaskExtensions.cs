/*
 * Lets a task run unawaited: the async void method awaits it, passes any exception to the optional
 * handler and discards whatever the handler throws, so no exception escapes.
 */
namespace ValteMex.ServiceDirectory.Utils
{
    using System;
    using System.Threading.Tasks;

    public static class TaskExtensions
    {
        public static async void Forget(this Task task, Action<Exception> exceptionHandler = null)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                try
                {
                    exceptionHandler?.Invoke(ex);
                }
                catch
                {
                    // We can't really do anything in this case
                }
            }
        }
    }
}
