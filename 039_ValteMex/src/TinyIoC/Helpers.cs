/*
 * Holds supporting pieces for the TinyIoC container. The first is a dictionary guarded by a
 * reader-writer lock, which disposes the values it replaces and, when it is itself disposed, the
 * values it still holds. There is also an assembly extension that returns whatever types can be
 * loaded instead of throwing, and an exception whose message lists duplicate implementations found
 * for a type. The last is a string-to-object dictionary of named parameter overloads with a shared
 * empty default. None of these pieces calls another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

#region TinyIoC

namespace TinyIoC
{
    // Helpers - used across the library

    #region SafeDictionary

    internal class SafeDictionary<TKey, TValue> : IDisposable
    {
        /// <summary>
        /// Many readers may hold the lock at once; every write and the final disposal take it
        /// exclusively.
        /// </summary>
        private readonly ReaderWriterLockSlim _padlock = new ReaderWriterLockSlim();
        private readonly Dictionary<TKey, TValue> _Dictionary = new Dictionary<TKey, TValue>();

        /// <summary>
        /// Indexer property.
        /// </summary>
        /// <param name="key">Key to get/set items by.</param>
        /// <returns>Instance matching key.</returns>
        public TValue this[TKey key]
        {
            set
            {
                this._padlock.EnterWriteLock();
                try
                {
                    // A replaced value that implements IDisposable is disposed before the new
                    // value is stored, so the dictionary ends the lifetime of what it overwrites.
                    if (_Dictionary.TryGetValue(key, out TValue existing) && existing is IDisposable)
                        ((IDisposable)existing).Dispose();

                    _Dictionary[key] = value;
                }
                finally
                {
                    this._padlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Try to get a value by key.
        /// </summary>
        /// <param name="key">Key to find object by.</param>
        /// <param name="value">Output instance assuming it is found.</param>
        /// <returns>True if success, false otherwise.</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            this._padlock.EnterReadLock();
            try
            {
                return _Dictionary.TryGetValue(key, out value);
            }
            finally
            {
                this._padlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Remove an item from the dictionary by key.
        /// </summary>
        /// <param name="key">Key to remove item by.</param>
        /// <returns>True if item was removed, false otherwise.</returns>
        public bool Remove(TKey key)
        {
            this._padlock.EnterWriteLock();
            try
            {
                // Remove and Clear do not dispose the values they drop; only the indexer setter
                // and Dispose do that.
                return _Dictionary.Remove(key);
            }
            finally
            {
                this._padlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Clear all items in the dictionary.
        /// </summary>
        public void Clear()
        {
            this._padlock.EnterWriteLock();
            try
            {
                _Dictionary.Clear();
            }
            finally
            {
                this._padlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Gets all the keys in the dictionary.
        /// </summary>
        public IEnumerable<TKey> Keys
        {
            get
            {
                this._padlock.EnterReadLock();
                try
                {
                    // A copy of the keys is returned, so callers can enumerate it after the read
                    // lock is released, even while other threads write.
                    return new List<TKey>(_Dictionary.Keys);
                }
                finally
                {
                    this._padlock.ExitReadLock();
                }
            }
        }
        public void Dispose()
        {
            this._padlock.EnterWriteLock();
            try
            {
                // Every disposable value is disposed under the write lock, but the entries
                // themselves stay in the dictionary.
                foreach (var disposable in _Dictionary.Values.Where(item => item is IDisposable)
                        .Select(item => item as IDisposable))
                    disposable.Dispose();
            }
            finally
            {
                this._padlock.ExitWriteLock();
            }

            GC.SuppressFinalize(this);
        }
    }

    #endregion

    #region AssemblyExtensions

    internal static class AssemblyExtensions
    {
        // taken from https://stackoverflow.com/a/15091744
        public static Type[] SafeGetTypes(this Assembly assembly)
        {
            try
            {
                // If an assembly cannot be fully loaded, this returns an empty array or the types
                // that did load, rather than throwing.
                return assembly.GetTypes();
            }
            catch (System.IO.FileNotFoundException)
            {
                return new Type[] { };
            }
            catch (NotSupportedException)
            {
                // This happens with reflection only assemblies
                return new Type[] { };
            }
            catch (ReflectionTypeLoadException ex)
            {
                // ReflectionTypeLoadException.Types holds null for each type that failed to load,
                // so those entries are filtered out.
                return ex.Types.Where(t => t != null).ToArray();
            }
        }
    }

    #endregion

    #region TinyIoCAutoRegistrationException

    internal class TinyIoCAutoRegistrationException : Exception
    {
        /// <summary>
        /// Filled with the requested type and a comma-separated list of the found types' full
        /// names, for example "Duplicate implementation of type IFoo found (A.Foo,B.Foo)."
        /// </summary>
        private const string ERROR_TEXT = "Duplicate implementation of type {0} found ({1}).";

        public TinyIoCAutoRegistrationException(Type registerType, IEnumerable<Type> types)
            : base(String.Format(ERROR_TEXT, registerType, GetTypesString(types)))
        {
        }

        public TinyIoCAutoRegistrationException(Type registerType, IEnumerable<Type> types, Exception innerException)
            : base(String.Format(ERROR_TEXT, registerType, GetTypesString(types)), innerException)
        {
        }

        private static string GetTypesString(IEnumerable<Type> types)
        {
            var typeNames = from type in types
                            select type.FullName;

            return string.Join(",", typeNames.ToArray());
        }
    }

    #endregion

    #region NamedParameterOverloads

    internal sealed class NamedParameterOverloads : Dictionary<string, object>
    {
        public static NamedParameterOverloads FromIDictionary(IDictionary<string, object> data)
        {
            // An existing NamedParameterOverloads is returned as the same instance, and any other
            // dictionary is copied into a new one. Null reaches the Dictionary copy constructor,
            // which throws ArgumentNullException.
            return data as NamedParameterOverloads ?? new NamedParameterOverloads(data);
        }

        public NamedParameterOverloads()
        {
        }

        public NamedParameterOverloads(IDictionary<string, object> data)
            : base(data)
        {
        }

        /// <summary>
        /// Default is one shared, mutable instance, so any entries added to it would be seen by
        /// every later user of Default.
        /// </summary>
        private static readonly NamedParameterOverloads _Default = new NamedParameterOverloads();

        public static NamedParameterOverloads Default
        {
            get
            {
                return _Default;
            }
        }
    }

    #endregion
}

#endregion
