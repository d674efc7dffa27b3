/*
 * Describes where a field's selectable values come from: either a query string kept in ValueSwql,
 * or a list of name and value items built at construction. The list can come from an enum type,
 * from names alone, or from names with a parallel array of bytes, shorts, ints, longs, doubles,
 * DateTimes or strings. Each array constructor checks its arguments, converts the values with
 * FieldValue.ToFieldValueList and passes both to PopulateValues, which pairs them by position.
 */
using ValteMex.Orion.LogMgmt.Contract.Models;
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.LogSourceFields
{
    public class FieldValueSource : IFieldValueSource
    {
        public FieldValueSource()
        {
        }

        public FieldValueSource(string valueSwql)
        {
            ValueSwql = valueSwql;
        }

        /// <summary>
        /// Throws for a null or non-enum type; names and values both come back in the enum's value
        /// order, so item i pairs name i with value i.
        /// </summary>
        public FieldValueSource(Type enumType, bool useNamesAsValues)
        {
            if (enumType == null)
            {
                throw new ArgumentNullException(nameof(enumType));
            }
            if (!enumType.IsEnum)
            {
                throw new ArgumentException($"{nameof(enumType)} must be an enum");
            }

            var names = enumType.GetEnumNames();
            // With useNamesAsValues each value is the name as text; otherwise the enum values
            // become Numeric values. When the enum's underlying type is not int the cast yields
            // null, ToFieldValueList returns null, and PopulateValues falls back to the names.
            var values = useNamesAsValues ? FieldValue.ToFieldValueList(names) : FieldValue.ToFieldValueList(enumType.GetEnumValues() as int[]);
            PopulateValues(names, values);
        }

        public FieldValueSource(string[] names)
        {
            if (names == null)
            {
                throw new ArgumentNullException(nameof(names));
            }

            // Without values, each item's value is a text FieldValue equal to its name.
            PopulateValues(names);
        }

        public FieldValueSource(string[] names, byte[] values)
        {
            if (names == null)
            {
                throw new ArgumentNullException(nameof(names));
            }
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            // Here and in each typed constructor below, a values array shorter than names makes
            // PopulateValues throw ArgumentOutOfRangeException, while extra values are ignored.
            PopulateValues(names, FieldValue.ToFieldValueList(values));
        }

        public FieldValueSource(string[] names, short[] values)
        {
            if (names == null)
            {
                throw new ArgumentNullException(nameof(names));
            }
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            PopulateValues(names, FieldValue.ToFieldValueList(values));
        }

        public FieldValueSource(string[] names, int[] values)
        {
            if (names == null)
            {
                throw new ArgumentNullException(nameof(names));
            }
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            PopulateValues(names, FieldValue.ToFieldValueList(values));
        }

        public FieldValueSource(string[] names, long[] values)
        {
            if (names == null)
            {
                throw new ArgumentNullException(nameof(names));
            }
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            PopulateValues(names, FieldValue.ToFieldValueList(values));
        }

        public FieldValueSource(string[] names, double[] values)
        {
            if (names == null)
            {
                throw new ArgumentNullException(nameof(names));
            }
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            PopulateValues(names, FieldValue.ToFieldValueList(values));
        }

        public FieldValueSource(string[] names, DateTime[] values)
        {
            if (names == null)
            {
                throw new ArgumentNullException(nameof(names));
            }
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            PopulateValues(names, FieldValue.ToFieldValueList(values));
        }

        public FieldValueSource(string[] names, string[] values)
        {
            if (names == null)
            {
                throw new ArgumentNullException(nameof(names));
            }
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            PopulateValues(names, FieldValue.ToFieldValueList(values));
        }

        private void PopulateValues(string[] names, IList<FieldValue> values = null)
        {
            // Replaces any previous list.
            Values = new List<IFieldValueSourceItem>();

            var index = 0;
            foreach (var name in names)
            {
                // values[index] pairs by position; for a null element of names, the fallback
                // stores a FieldValue with null text.
                Values.Add(new FieldValueSourceItem
                {
                    Name = name,
                    Value = values != null ? values[index] : new FieldValue(name)
                });

                index++;
            }
        }

        /// <summary>
        /// Set only by the string constructor; in that case, and with the parameterless
        /// constructor, Values stays null.
        /// </summary>
        public string ValueSwql { get; set; }

        public IList<IFieldValueSourceItem> Values { get; set; }
    }
}
