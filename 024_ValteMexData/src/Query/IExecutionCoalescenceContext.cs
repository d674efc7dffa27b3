/*
 * Decides, per type argument, whether this execution may coalesce with a running context.
 */
using JetBrains.Annotations;

namespace ValteMex.Data.Query
{
    public interface IExecutionCoalescenceContext
    {
        bool CanCoalesceWith<T>([NotNull] IExecutionCoalescenceContext runningContext);
    }
}
