namespace ValteMex.Packaging.Contract
{
    using System;

    /// <summary>
    /// Abstract OPTION/MAYBE/NOTHINGNESS-EVEN-MAYBE value.
    /// </summary>
    /// <typeparam name="T">A value in question.</typeparam>
    public static class Maybe
    {
        /// <summary>
        /// Wraps the value as-is. A null value still gives HasValue true.
        /// </summary>
        public static Maybe<T> Some<T>(T value)
        {
            return Maybe<T>.Some(value);
        }

        public static Maybe<T> None<T>()
        {
            return Maybe<T>.None;
        }

        /// <summary>
        /// For reference types, null becomes None. Use this instead of Some when the input may be
        /// null.
        /// </summary>
        public static Maybe<T> FromInstance<T>(T input) where T : class
        {
            if (input == null)
                return Maybe<T>.None;
            else
                return Maybe<T>.Some(input);
        }
    }

    /// <summary>
    /// The private constructor means only the nested MaybeValue and MaybeNull can derive from this,
    /// so every instance is either a value or None.
    /// </summary>
    public abstract class Maybe<T> : IEquatable<Maybe<T>>
    {
        private class MaybeValue<T1> : Maybe<T1>
        {
            private readonly T1 value;

            public override bool HasValue
            {
                get
                {
                    return true;
                }
            }

            public override T1 Value
            {
                get
                {
                    return this.value;
                }
            }

            public MaybeValue(T1 value)
            {
                this.value = value;
            }

            public override string ToString()
            {
                // Some can hold null, so this guards the ToString call.
                if (this.value == null)
                    return "null";
                else
                    return this.value.ToString();
            }
        }

        private class MaybeNull<T1> : Maybe<T1>
        {
            public override bool HasValue
            {
                get
                {
                    return false;
                }
            }

            public override T1 Value
            {
                get
                {
                    // Reading Value on None throws. Check HasValue or use GetValueOrDefault.
                    throw new InvalidOperationException();
                }
            }

            public override string ToString()
            {
                return "None";
            }
        }

        /// <summary>
        /// One shared None per T, so every None of the same T is the same reference.
        /// </summary>
        private static readonly Maybe<T> none = new MaybeNull<T>();

        private Maybe()
        {
        }

        /// <summary>
        /// Wraps value in some Maybe monad.
        /// </summary>
        /// <param name="value">Value to wrap</param>
        /// <returns>Maybe containing the value</returns>
        /// <remarks>The factory function is necessary if we don't want to construct different classes from outside.</remarks>
        public static Maybe<T> Some(T value)
        {
            return new MaybeValue<T>(value);
        }

        /// <summary>
        /// This maybe does not contain a value.
        /// </summary>
        /// <remarks>The factory function is necessary if we don't want to construct different classes from outside.</remarks>
        public static Maybe<T> None
        {
            get
            {
                return none;
            }
        }

        /// <summary>
        /// This maybe does not contain a value.
        /// </summary>
        public bool IsNone
        {
            get
            {
                return !HasValue;
            }
        }

        /// <summary>
        /// Does this hold a value (=do not contain an error)?
        /// </summary>
        public abstract bool HasValue { get; }

        /// <summary>
        /// Value inside this monad; throws when there is none.
        /// </summary>
        public abstract T Value { get; }

        /// <summary>
        /// Returns defaultValue when null or current Value otherwise.
        /// </summary>
        /// <param name="defaultValue">Default value to return when this doesn't have a value.</param>
        /// <returns>Default value or current one.</returns> 
        public T GetValueOrDefault(T defaultValue)
        {
            if (this.HasValue)
                return this.Value;
            else
                return defaultValue;
        }

        /// <summary>
        /// Are both values contained in this maybe equals?
        /// </summary>
        /// <param name="other">Other maybe to compare.</param>
        /// <returns>TRUE if equal</returns>
        public bool Equals(Maybe<T> other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two Nones are equal regardless of instance.
            if (this.IsNone && other.IsNone)
            {
                return true;
            }

            if (!(this.HasValue && other.HasValue))
            {
                return false;
            }

            // This throws NullReferenceException when this Maybe is Some(null) and the other holds
            // a value.
            return this.Value.Equals(other.Value);
        }

        /// <summary>
        /// Checks that provided object is same kind and both values contained in this maybe are equal.
        /// </summary>
        /// <param name="obj">Other maybe to compare.</param>
        /// <returns>TRUE if equal</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            Maybe<T> other = obj as Maybe<T>;
            return other != null && this.Equals(other);
        }

        public override int GetHashCode()
        {
            if (this.IsNone)
            {
                // Every None hashes to 0.
                return 0;
            }
            else
            {
                // Throws NullReferenceException for Some(null).
                return this.Value.GetHashCode();
            }
        }
    }
}
