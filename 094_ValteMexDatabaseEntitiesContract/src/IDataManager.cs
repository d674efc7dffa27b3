using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Database.Entities.Contracts
{
	/// <summary>
	/// Row-level operations on entity tables: upsert, wait for pending acknowledgements, delete,
	/// and read rows, views and sequence values.
	/// </summary>
	public interface IDataManager
	{
		/// <summary>
		/// Upserts values (multiple rows) for given type of data into a given entity (database table). Tables could be directly modified as an alternative to this operation, but it comes with the benefit of being predictable and even surviving schema changes.
		/// </summary>
		/// <remarks>
		/// As of 16.09.2020, the operation is processed synchronously, but the developer does not have to know this a priori. New implementations could be async and we would not change docs on this method.
		/// </remarks>
		/// <param name="tableName">The name of the (stable) entity into which the <paramref name="data"/> is to be upserted.</param>
		/// <param name="data">Data to be inserted. It's needed in one object, because for primitive types you can say T can be anything (.NET) really like object[] or dynamic. Only POCO objects are really supported, see remarks.</param>
		/// <param name="callbackAction">Since some/most operations are queued and processed by our backend, a proper acknowledgement usually comes only later. In the context of the lifetime of the parent service, ask and usually expect ONE time.</param>
		/// <param name="cancellation"></param>
		/// <exception cref="System.ArgumentException"> In case you are doing something clearly off, like key missing or different type, out of range etc.
		/// <para>Sadly, the backend does not check all values, not even the most basic ones, but again, we don't want to check all the time, let's start optimistic, and see ;)</para>
		/// </exception>
		/// <remarks>
		/// Typed upsert builds a dynamic SQL statement based on all properties annotated with <see cref="Attributes.DbEntityPartitionColumnAttribute"/> and <see cref="Attributes.DbEntityKeyColumnAttribute"/> using equality between columns (if nullable) and <paramref name="data"/>.localPropertyName = SqlColumn -> SQlNulls are compared successfully, therefore null supersedes the dynamic update when not set in <paramref name="data"> object </paramref>.
		/// </remarks>
		Task UpsertDataAsync<T>(string tableName, IEnumerable<T> data, System.Action<IEnumerable<T>> callbackAction = null, CancellationToken cancellation = default);

		/// <summary>
		/// Upserts values (multiple rows) for given type of data into a given entity (database table). Tables could be directly modified as an alternative to this operation, but it comes with the benefit of being predictable and even surviving schema changes.
		/// <para/>
		/// As of 16.09.2020, the operation is processed synchronously, but the developer does not have to know this a priori. New implementations could be async and we would not change docs on this method.
		/// </summary>
		/// <param name="tableName">The name of the (stable) entity into which the <paramref name="data"/> is to be upserted.</param>
		/// <param name="data">Data to be inserted. It's needed in one object, because for primitive types you can say T can be anything (.NET) really like object[] or dynamic. Only POCO objects are really supported, see remarks.</param>
		/// <param name="callbackAction">Since some/most operations are queued and processed by our backend, a proper acknowledgement usually comes only later. In the context of the lifetime of the parent service, ask and usually expect ONE time.</param>
		/// <param name="cancellation">Might be stopped throwing TaskCanceledException. Once the task is started processing in background, upsert operation won't be cancelled.</param>
		/// <exception cref="System.ArgumentException"> In case you are doing something clearly off, like key missing or different type, out of range etc.
		/// <para>Sadly, the backend does not check all values, not even the most basic ones, but again, we don't want to check all the time, let's start optimistic, and see ;)</para>
		/// </exception>
		/// <remarks>
		/// Raw upsert builds a dynamic SQL statement based on properties from <paramref name="data"/> using equality between columns and <paramref name="data"/>.property = SqlColumn -> SQlNulls are compared successfully, therefore null supersedes the dynamic update when set in <paramref name="data"> dictionary </paramref>.
		/// </remarks>
		Task UpsertRawDataAsync(string tableName, IEnumerable<IDictionary<string, object>> data, System.Action<IEnumerable<IDictionary<string, object>>> callbackAction = null, CancellationToken cancellation = default);

		/// <summary>
		/// Allow to wait until all the pending upsert operations (since this particular instance of DM has been created) are acknowledged. 
		/// </summary>
		/// <remarks>
		/// This allows for a simpler client design in case it's needed.
		/// Fully async. SIC / May be cancelled through the parent SchemaManager Context, might improve later.
		/// </remarks>
		Task FlushUpsertAsync();

		/// <summary>
		/// Blocking form of FlushUpsertAsync: returns once the upserts pending since this instance
		/// was created are acknowledged.
		/// </summary>
		void FlushUpsert();

		/// <summary>
		/// Blocking form of UpsertDataAsync; the callback may still fire later, once the backend
		/// acknowledges the batch.
		/// </summary>
		void UpsertData<T>(string tableName, IEnumerable<T> data, System.Action<IEnumerable<T>> callbackAction = null);

		/// <summary>
		/// Deletes N rows from a given table <br />
		/// Warning: Dont use this for Inventory tables directly! It wont result in partnership being deleted!
		/// </summary>
		/// <returns>Number of deleted rows.</returns>
		Task<int> DeleteDataAsync(string tableName, IDictionary<string, object> keys, CancellationToken cancellation = default);

		/// <summary>
		/// Deletes N rows from a given table <br />
		/// Warning: Dont use this for Inventory tables directly! It wont result in relationship being deleted!
		/// </summary>
		/// <returns>Number of deleted rows.</returns>
		int DeleteData(string tableName, IDictionary<string, object> keys);

		/// <summary>
		/// Reads rows into new T instances; the selector holds column and value pairs to filter on,
		/// and viewOverride replaces the default view.
		/// </summary>
		IEnumerable<T> SelectData<T>(IEnumerable<KeyValuePair<string, object>> selector = null, string viewOverride = null) where T : new();

		/// <summary>
		/// Asynchronous form of the typed SelectData, taking the same selector and view override.
		/// </summary>
		Task<IEnumerable<T>> SelectDataAsync<T>(IEnumerable<KeyValuePair<string, object>> selector = null, string viewOverride = null) where T : new();

		/// <summary>
		/// Untyped read: returns one dictionary per row holding only the named columns of the given
		/// view.
		/// </summary>
		Task<IEnumerable<IDictionary<string, object>>> SelectDataAsync(string viewName, IEnumerable<string> columns, IEnumerable<KeyValuePair<string, object>> selector = null);

		/// <summary>
		/// Blocking form of the untyped view read, with the same column list and selector.
		/// </summary>
		IEnumerable<IDictionary<string, object>> SelectData(string viewName, IEnumerable<string> columns, IEnumerable<KeyValuePair<string, object>> selector = null);

		/// <summary>
		/// Takes the next value of a database sequence and converts it to T, which must be a
		/// convertible value type.
		/// </summary>
		Task<T> SelectSequenceNextValueAsync<T>(string sequenceName) where T : struct, System.IConvertible;

		/// <summary>
		/// Reserves amount consecutive sequence values in one call rather than one round trip per
		/// value.
		/// </summary>
		Task<IEnumerable<T>> SelectSequenceNextRangeAsync<T>(string sequenceName, int amount) where T : struct, System.IConvertible;

		/// <summary>
		/// Blocking form of SelectSequenceNextValueAsync.
		/// </summary>
		T SelectSequenceNextValue<T>(string sequenceName) where T : struct, System.IConvertible;

		/// <summary>
		/// Blocking form of SelectSequenceNextRangeAsync; amount is the number of values returned.
		/// </summary>
		IEnumerable<T> SelectSequenceNextRange<T>(string sequenceName, int amount) where T : struct, System.IConvertible;
	}
}
