using System;

namespace ValteMex.Orion.Topology.Framework.Engine
{
    /// <summary>
    /// A value that may be absent: a feature a node may lack, a node a provider may not create.
    /// </summary>
    public struct Maybe<T>
    {
        private readonly T value;

        internal Maybe(T value, bool hasValue)
        {
            this.value = value;
            HasValue = hasValue;
        }

        public static Maybe<T> None
        {
            get { return new Maybe<T>(default(T), false); }
        }

        public static Maybe<T> Some(T value)
        {
            return Maybe.Some(value);
        }

        public bool HasValue { get; }

        public bool IsNone
        {
            get { return !HasValue; }
        }

        public T Value
        {
            get
            {
                if (!HasValue)
                {
                    throw new InvalidOperationException("Maybe has no value.");
                }

                return value;
            }
        }

        public Maybe<TResult> Select<TResult>(Func<T, TResult> selector)
        {
            return HasValue ? Maybe.Some(selector(value)) : Maybe<TResult>.None;
        }

        public T GetValueOrDefault()
        {
            return value;
        }

        public override string ToString()
        {
            return HasValue ? "Some(" + value + ")" : "None";
        }
    }

    public static class Maybe
    {
        /// <summary>
        /// A null value gives None.
        /// </summary>
        public static Maybe<T> Some<T>(T value)
        {
            return value == null ? Maybe<T>.None : new Maybe<T>(value, true);
        }

        public static Maybe<T> None<T>()
        {
            return Maybe<T>.None;
        }
    }
}
