/*
 * Base for the data accessors. Initialize must be called with a DefaultStorage, which sets the
 * connection provider and SqlHelper; derived members then call InitValidator to throw until that
 * has happened. The two static helpers convert between DBNull and null or default values for
 * readers and parameters.
 */
#region

using System;
using System.Data.Common;
using ValteMex.NTM.Data.Storages;

#endregion

namespace ValteMex.NTM.Data.DAL
{
    public abstract class DirectDatabaseAccessorBase
    {
        protected ConnectionProviderBase provider;
        protected SqlHelper sqlHelper;

        protected bool IsInitialized { get; private set; }

        protected void InitValidator()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("initialize");
            }
        }

        public virtual void Initialize(StoreBase store)
        {
            // Any other StoreBase subtype throws here, before any field is set.
            if (!(store is DefaultStorage))
            {
                throw new ArgumentException("store");
            }
            provider = ((DefaultStorage)store).Connection;
            sqlHelper = new SqlHelper(provider);
            IsInitialized = true;
        }

        protected static T ValueOrDefault<T>(DbDataReader reader, int index, T defaultValue = default(T))
        {
            // The cast is an unboxing, so T must match the column's stored type exactly. For
            // example, a value stored as Int64 and read with T as int throws InvalidCastException.
            return reader.IsDBNull(index) ? defaultValue : (T)reader.GetValue(index);
        }

        protected static object GetValueOrDBNull<T>(T item) where T : class
        {
            return item == null ? DBNull.Value : item;
        }
    }
}
