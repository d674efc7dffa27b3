/*
 * Hands callers a data storage only inside a delegate, either plain or transactional, with
 * overloads that pass the delegate's result back to the caller.
 */
using System;

namespace ValteMex.HighAvailability.Contract
{
    abstract public class DataStorageFactoryBase
    {
        abstract public void Execute(Action<DataStorageBase> action);
        abstract public void ExecuteInTransaction(Action<TransactionalDataStorageBase> action);
        abstract public TResult Execute<TResult>(Func<DataStorageBase, TResult> function);
        abstract public TResult ExecuteInTransaction<TResult>(Func<TransactionalDataStorageBase, TResult> function);

        protected DataStorageFactoryBase()
        {

        }
    }
}
