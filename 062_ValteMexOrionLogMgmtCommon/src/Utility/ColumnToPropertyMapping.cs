/*
 * Collects overrides of two kinds for DataMapper: renames that send a column to a differently
 * named property, and value providers that compute a property from the whole row. Both kinds share
 * mappedProperties, so each property can be claimed only once in total. All names are compared
 * through DataMapperBase.Comparer, which ignores case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Reflection;

namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    public class ColumnToPropertyMapping<T> where T : class
    {
        private readonly HashSet<string> mappedProperties = new HashSet<string>(DataMapperBase.Comparer);

        /// <summary>
        /// Keyed by column name; adding the same column again points it at the new property, while
        /// the earlier property stays claimed.
        /// </summary>
        private readonly Dictionary<string, string> renameMapping = new Dictionary<string, string>(DataMapperBase.Comparer);

        private readonly Dictionary<string, Delegate> providerMapping = new Dictionary<string, Delegate>(DataMapperBase.Comparer);

        internal IReadOnlyDictionary<string, string> RenameMappings => renameMapping;

        internal IReadOnlyDictionary<string, Delegate> ProviderMapping => providerMapping;

        public void Add<TProperty>(string columnName, Expression<Func<T, TProperty>> propertyExpression)
        {
            if (string.IsNullOrWhiteSpace(columnName))
            {
                throw new ArgumentNullException(nameof(columnName));
            }

            string propertyName = ValidatePropertyExpression(propertyExpression);

            // Case is ignored, so claiming "Name" after "name" throws.
            if (!mappedProperties.Add(propertyName))
            {
                throw new InvalidOperationException("The property " + propertyName + " is already mapped.");
            }

            renameMapping[columnName] = propertyName;
        }

        public void Add<TProperty>(Expression<Func<T, TProperty>> propertyExpression, Func<DataRow, TProperty> valueProvider)
        {
            if (valueProvider == null)
            {
                throw new ArgumentNullException(nameof(valueProvider));
            }

            string propertyName = ValidatePropertyExpression(propertyExpression);

            if (!mappedProperties.Add(propertyName))
            {
                throw new InvalidOperationException("The property " + propertyName + " is already mapped.");
            }

            providerMapping[propertyName] = valueProvider;
        }

        private static string ValidatePropertyExpression<TProperty>(Expression<Func<T, TProperty>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException(nameof(propertyExpression));
            }

            // Only a direct property access on T passes: x => x.Id works, but x => x.Owner.Id, a
            // field, a property inherited from a base class, or a value-type property boxed into
            // object all fail the check.
            PropertyInfo propertyInfo = (propertyExpression.Body as MemberExpression)?.Member as PropertyInfo;
            if (propertyInfo == null || propertyInfo.DeclaringType != typeof(T))
            {
                throw new ArgumentException("A valid property on type " + typeof(T).FullName + " must be specified.", nameof(propertyExpression));
            }

            return propertyInfo.Name;
        }
    }
}
