/*
 * Builds query model objects: element count queries, an empty one, alert query definitions with
 * optional parent-object conditions, those conditions themselves, and validate update notification
 * strings.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries
{
    public interface IQueryFactory
    {
        ElementCountQuery CreateElementCountQuery(string elementType, string query, string elementDisplayName = null);

        ElementCountQuery CreateEmptyQueryElement();

        /// <summary>
        /// Only the first three arguments are required; the optional ones default to null, so
        /// implementations receive null, not empty values, when callers omit them.
        /// </summary>
        AlertQueryDefinition CreateAlertQueryDefinition(
            string alertType,
            string alertObjectPrefix,
            string triggeredAlertsQueryDefinition,
            string activeObjectInfoQueryDefinition = null,
            IReadOnlyList<UniteWithParrentObjectCondition> uniteWithParrentObjectConditions = null);

        UniteWithParrentObjectCondition CreateUniteWithParentObjectCondition(string parentObject, string condition);

        string CreateValidateUpdateNotification(string query);
    }
}
