namespace ValteMex.Orion.FluentSqlClientProxy
{
	using System;

	internal class FluentSqlClientTransaction : IFluentSqlClientTransaction
	{
		private readonly ISqlClientWrapper sqlClientWrapper;

		public FluentSqlClientTransaction(ISqlClientWrapper sqlClientWrapper)
		{
			this.sqlClientWrapper = sqlClientWrapper;
		}

		/// <summary>
		/// Executed passed action in transaction.
		/// </summary>
		/// <param name="action">Action which will be executed in database transaction.</param>
		/// <exception cref="ArgumentNullException">In case action is null.</exception>
		/// <exception cref="Exception">In case any exception was raised.</exception>
		public void Execute(Action<IFluentSqlClient> action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			// Commit, rollback and retry of the whole action are up to the wrapper; an action that
			// gets retried can run more than once.
			sqlClientWrapper.ExecuteInTransaction(action);
		}
	}
}
