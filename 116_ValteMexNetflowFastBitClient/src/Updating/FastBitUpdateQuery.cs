/*
 * Collects column updates for one update request, tagged with a fresh Guid, a type id, a product
 * id and details. Each UpdateColumn call appends one entry of table name, where text and a
 * one-element array of column, value and operator. Entries are never merged, even for the same
 * table and where text. Description is worked out on every read, from the supplied delegate or
 * from a fallback when none was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Netflow.FastBit.Contract;
using ValteMex.Netflow.FastBit.Client.Querying;

namespace ValteMex.Netflow.FastBit.Client.Updating {
    public class FastBitUpdateQuery {
        public FastBitUpdateQuery(int updateTypeId, Guid productId, string details, Func<FastBitUpdateQuery, string> generateDescription) {
            Id = Guid.NewGuid();
            conditions = new List<Tuple<string, string, Tuple<string, object, FastbitUpdateOperator>[]>>();
            UpdateTypeId = updateTypeId;
            ProductId = productId;
            Details = details;
            this.generateDescription = generateDescription;
        }
        private readonly Func<FastBitUpdateQuery, string> generateDescription;
        private List<Tuple<string, string, Tuple<string, object, FastbitUpdateOperator>[]>> conditions;

        public Guid Id { get; private set; }
        public int UpdateTypeId { get; private set; }
        public Guid ProductId { get; private set; }
        public string Details { get; private set; }
        /// <summary>
        /// Without a delegate, type 3 with details x gives "Update type: Unknown (3), Details: x".
        /// </summary>
        public string Description {
            get {
                if (this.generateDescription == null) {
                    return string.Format(
                        "Update type: Unknown ({0}), Details: {1}",
                        this.UpdateTypeId, this.Details);
                }
                return this.generateDescription(this);
            }
        }
        public Tuple<string, string, Tuple<string, object, FastbitUpdateOperator>[]>[] Conditions {
            // Returns a new array each time, so changing it doesn't change the stored entries.
            get { return conditions.ToArray(); }
        }

        public void UpdateColumn(string tableName, string column, object value,
                                 FastbitUpdateOperator updateOperator, string whereCondition) {
            if (string.IsNullOrEmpty(tableName)) {
                throw new ArgumentNullException("tableName");
            }
            if (string.IsNullOrEmpty(column)) {
                throw new ArgumentNullException("column");
            }
            if (value == null) {
                throw new ArgumentNullException("value");
            }
            // Only null is rejected here; an empty where text is stored as is, while table and
            // column must be non-empty.
            if (whereCondition == null) {
                throw new ArgumentNullException("whereCondition");
            }
            conditions.Add(new Tuple<string, string, Tuple<string, object, FastbitUpdateOperator>[]>(
                tableName, whereCondition, new Tuple<string, object, FastbitUpdateOperator>[] {
                    new Tuple<string, object, FastbitUpdateOperator>(column, value, updateOperator)
                }));
        }

        public void UpdateColumn(string tableName, string column, object value,
                                 FastbitUpdateOperator updateOperator, FastBitWhereClause whereCondition) {

            // Stores the clause text as it is now; later changes to the clause don't reach this
            // entry.
            UpdateColumn(tableName, column, value, updateOperator, whereCondition.ToString());
        }
    }
}
