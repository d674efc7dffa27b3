namespace ValteMex.Internationalization.Registrar
{
	using System;
	using System.Collections.Generic;
	using System.Linq.Expressions;

	public interface IResourceStringRegistrar
	{
		void Clean();

		/// <summary>
		/// Associates a resolver with an id that later lookups by ResourceManagerId use.
		/// </summary>
		void Register(string ResourceManagerId, IResourceStringResolver ResourceStringResolver);

		bool ContainsId(string ResourceManagerId);

		string GetResourceString(string ResourceManagerId, string ResourceKey);

		/// <summary>Retrievies all resource manager IDs</summary>
		/// <remarks>
		/// Acquired all registered resource manager IDs in registrar.
		/// </remarks>
		/// <returns>Array holding all registered resource manager IDs. (Empty array if no resource manager is found)</returns>
		string[] GetAllResourceManagerIds();

		string CleanResxKey(string prefix, string suffix);

		/// <summary>
		/// Ids listed in ResMgrIdsSearchLast are meant to be consulted after all other registered
		/// managers.
		/// </summary>
		string SearchAll(string key, IEnumerable<string> ResMgrIdsSearchLast);

		/// <summary>
		/// Resolves a resource string from an expression naming a string property instead of an
		/// explicit id and key.
		/// </summary>
		string GetResourceString(Expression<Func<string>> property);
	}
}
