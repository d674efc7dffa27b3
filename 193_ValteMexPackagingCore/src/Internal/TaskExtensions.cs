/*
 * Runs one action per item on the thread pool and blocks until all finish; actionFactory is called
 * on the calling thread while the tasks are created, and task failures surface together as an
 * AggregateException from Task.WaitAll.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Packaging.Core.Internal
{
    public static class TaskExtensions
    {
        public static void RunAll<T>(this IEnumerable<T> self, System.Func<T, System.Action> actionFactory)
        {
            self.RunAll(actionFactory, CancellationToken.None);
        }

        public static void RunAll<T>(this IEnumerable<T> self, System.Func<T, System.Action> actionFactory, CancellationToken token)
        {
            Task.WaitAll(self.Select(t => Task.Run(actionFactory(t), token)).ToArray(), token);
        }
    }
}
