/*
 * Hands out sequential ids: GetNext returns the current value and then advances it with the
 * supplied increment function, so the start value is the first id returned.
 */
using System;

namespace ValteMex.NTM.Client.Visio {

    internal class IdGenerator {

        public static IdGenerator<ulong> CreateForUlong(ulong start) {
            // Example: start 5 yields 5, 6, 7.
            return new IdGenerator<ulong>(start, a => a + 1);
        }
    }


    internal class IdGenerator<T> {

        private T Current { get; set; }


        private Func<T, T> increment;


        public IdGenerator(T startId, Func<T, T> increment) {
            Current = startId;
            this.increment = increment;
        }


        public T GetNext() {
            var id = Current;
            Current = this.increment.Invoke(Current);
            return id;
        }
    }
}
