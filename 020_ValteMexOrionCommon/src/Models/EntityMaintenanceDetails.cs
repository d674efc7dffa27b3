/*
 * Pairs an entity name with a stale date; both values are set only by the constructor and are
 * read-only from outside.
 */
using System;

namespace ValteMex.Orion.Common.Models
{
    public class EntityMaintenanceDetails
    {
        public string EntityName { get; private set; }
        public DateTime StaleDate { get; private set; }

        public EntityMaintenanceDetails(string entityName, DateTime staleDate)
        {
            EntityName = entityName;
            StaleDate = staleDate;
        }
    }
}
