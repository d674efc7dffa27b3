/*
 * Holds the settings for limiting an entity query: the chosen fields, a row limit, sort entries
 * and an optional key field.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Reporting.Models.Selection
{
    public class EntitiesLimit
    {
        /// <summary>
        /// The three backing fields start non-empty, and their setters reject null, so the getters
        /// never return null.
        /// </summary>
        private List<QField> fields = new List<QField>();
        private Limit limit = new Limit();
        private List<SortEntry> sorting = new List<SortEntry>();

        public List<QField> Fields
        {
            get { return fields; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                fields = value;
            }
        }

        public Limit Limit
        {
            get { return limit; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                limit = value;
            }
        }

        public List<SortEntry> Sorting
        {
            get { return sorting; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                sorting = value;
            }
        }

        /// <summary>
        /// Unlike the other members, KeyField has no null check and may be null.
        /// </summary>
        public QField KeyField { get; set; }
    }
}
