/*
 * Builds the query model objects that module providers return, and normalizes every input the same
 * way. Name-like strings are trimmed, and SQL text is passed through
 * DatabaseFunctions.CleanSQLParam. A null input stays null instead of being cleaned or trimmed, so
 * a missing argument never throws here.
 */
namespace ValteMex.Orion.Core.Common.ModuleQueries
{
    using System.Collections.Generic;

    using Orion.Common;
    using ValteMex.Data.SQL;
    using Orion.Core.Common.Models;

    public class QueryFactory : IQueryFactory
    {
        /// <summary>
        /// Only the query text is cleaned as SQL. The display name and element type are just
        /// trimmed, so " Nodes " becomes "Nodes".
        /// </summary>
        public ElementCountQuery CreateElementCountQuery(
            string elementType, string query, string elementDisplayName = null)
        {
            return new ElementCountQuery
            {
                Query = query != null ? DatabaseFunctions.CleanSQLParam(query) : null,
                ElementDisplayName = elementDisplayName?.Trim(),
                ElementType = elementType?.Trim()
            };
        }

        /// <summary>
        /// Returns a placeholder with an empty query and a fixed element type literal.
        /// ElementDisplayName is left at its default.
        /// </summary>
        public ElementCountQuery CreateEmptyQueryElement()
        {
            return new ElementCountQuery
            {
                Query = string.Empty,
                ElementType = "ElementType"
            };
        }

        /// <summary>
        /// The type and prefix are trimmed, and both query texts are cleaned. A null
        /// activeObjectInfoQueryDefinition leaves that property null.
        /// </summary>
        public AlertQueryDefinition CreateAlertQueryDefinition(
            string alertType,
            string alertObjectPrefix,
            string triggeredAlertsQueryDefinition,
            string activeObjectInfoQueryDefinition = null,
            IReadOnlyList<UniteWithParrentObjectCondition> uniteWithParrentObjectConditions = null)
        {
            var alertQueryDefinition = new AlertQueryDefinition
            {
                AlertType = alertType?.Trim(),
                AlertObjectPrefix = alertObjectPrefix?.Trim(),
                TriggeredAlertsQueryDefinition = triggeredAlertsQueryDefinition != null 
                    ? DatabaseFunctions.CleanSQLParam(triggeredAlertsQueryDefinition) 
                    : null,
                ActiveObjectInfoQueryDefinition = activeObjectInfoQueryDefinition != null
                    ? DatabaseFunctions.CleanSQLParam(activeObjectInfoQueryDefinition)
                    : null,
            };

            // The conditions are assigned only when supplied, so otherwise the property keeps
            // whatever value AlertQueryDefinition gives it on creation.
            if (uniteWithParrentObjectConditions != null)
            {
                alertQueryDefinition.UniteWithParrentObjectConditions = uniteWithParrentObjectConditions;
            }

            return alertQueryDefinition;
        }

        /// <summary>
        /// Trims the parent object and cleans the condition as SQL, with the same null pass-through
        /// as the other factory methods.
        /// </summary>
        public UniteWithParrentObjectCondition CreateUniteWithParentObjectCondition(
            string parentObject,
            string condition)
        {
            return new UniteWithParrentObjectCondition
            {
                ParentObject = parentObject?.Trim(),
                Condition = condition != null ? DatabaseFunctions.CleanSQLParam(condition) : null
            };
        }

        /// <summary>
        /// Cleans the query text and passes a null input through as null.
        /// </summary>
        public string CreateValidateUpdateNotification(string query)
        {
            return query != null ? DatabaseFunctions.CleanSQLParam(query) : null;
        }
    }
}
