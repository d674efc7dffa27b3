/*
 * Test batcher that never flushes on its own, so items accumulate until Flush is called; by
 * default the callback runs asynchronously.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Batching;

namespace ValteMex.Orion.Core.Common.Tests.Batching
{
    public class FakeBatcher<T> : Batcher<T>
    {
        public FakeBatcher(Action<IList<T>> onFlush, bool async = true) : base(onFlush, async)
        { }

        protected override void FlushQueueByCondition(T item)
        {}
    }
}
