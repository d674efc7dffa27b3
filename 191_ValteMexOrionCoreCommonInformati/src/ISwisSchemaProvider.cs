/*
 * Read-only queries over a SWIS schema: entities by full name, links between a parent and a target
 * entity along an optional navigation path, a link by navigation property name, and all relations
 * from a parent. Each TryGet method reports success as a bool and returns its result in an out
 * parameter.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.InformationService
{
	public interface ISwisSchemaProvider
	{
		/// <summary>
		/// A caller can keep the stamp from GetTimeStamp and later hand it to IsStale.
		/// </summary>
		long GetTimeStamp();
		bool IsStale(long timeStamp);

		IEnumerable<SwisEntity> GetEntities();
		SwisEntity GetEntity(string entityFullName);
		bool TryGetEntity(string entityFullName, out SwisEntity entity);

		SwisEntityLink GetEntityLink(string parent, string target, string navigationPath);
		bool TryGetEntityLink(string parent, string target, string navigationPath, out SwisEntityLink link);
		IEnumerable<SwisEntityLink> GetEntityLinks(string parentEntityFullName, string entityFullName, string navigationPath = null, Func<SwisEntityLink, BreakSearchResult> breakSearch = null);

		bool TryGetLink(string entityFullName, string navigationPropertyName, out SwisLink link);

		IEnumerable<SwisEntityLink> GetRelations(string parentEntityFullName, string navigationPath = null,
			Func<SwisEntityLink, BreakSearchResult> breakSearch = null);
	}
}
