/*
 * Contract for collecting items and flushing them as a batch, optionally returning a task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValteMex.Orion.Core.Common.Batching
{
    public interface IBatcher<T>
    {
        void Add(T item);
	    void Add(IList<T> item);
	    Task Flush();
    }
}
