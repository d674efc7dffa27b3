/*
 * Compares two objects property by property through reflection, using the public properties of the
 * first object's type. The result is true when all checked values match. Equals checks every
 * property except those named in a skip list, while EqualsIncluding checks only the named ones.
 * Both stop at the first mismatch.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace ValteMex.NTM.Common.Helpers
{
    public static class ComparisonHelper
    {
        public static bool Equals(object etalon, object current, List<string> ignoreProperties)
        {
            bool isUnequal = false;

            // Properties come from etalon's runtime type, so current must be that type or derived
            // from it, or GetValue throws.
            var propertiesToCompare = etalon.GetType().GetProperties();
            foreach (PropertyInfo propertyInfo in propertiesToCompare)
            {
                if (ignoreProperties != null && ignoreProperties.Contains(propertyInfo.Name))
                    continue;

                object etalonProperty = propertyInfo.GetValue(etalon, null);
                object currentProperty = propertyInfo.GetValue(current, null);
                // Two nulls count as equal, and a null against a non-null counts as unequal. Byte
                // arrays compare element by element; any other value compares by its ToString
                // text.
                if (etalonProperty != null && currentProperty != null)
                {
                    if (propertyInfo.PropertyType == typeof(byte[]))
                    {
                        isUnequal = !((byte[])etalonProperty).SequenceEqual((byte[])currentProperty);
                    }
                    else
                    {
                        if (!etalonProperty.ToString().Equals(currentProperty.ToString()))
                            isUnequal = true;
                    }
                }
                else if (etalonProperty != null || currentProperty != null)
                    isUnequal = true;

                // The byte[] branch assigns isUnequal directly rather than only setting it to
                // true. Breaking here is what keeps a mismatch from being overwritten by a later
                // match.
                if (isUnequal)
                    break;
            }

            return !isUnequal;
        }

        public static bool EqualsIncluding(object etalon, object current, List<string> propertiesToCompare)
        {
            bool isUnequal = false;

            var allProperties = etalon.GetType().GetProperties();
            foreach (PropertyInfo propertyInfo in allProperties)
            {
                // A null list compares every property, while an empty list compares none and
                // returns true. Names that are not on the type are ignored.
                if (propertiesToCompare != null && !propertiesToCompare.Contains(propertyInfo.Name))
                    continue;

                object etalonProperty = propertyInfo.GetValue(etalon, null);
                object currentProperty = propertyInfo.GetValue(current, null);
                if (etalonProperty != null && currentProperty != null)
                {
                    if (propertyInfo.PropertyType == typeof(byte[]))
                    {
                        isUnequal = !((byte[])etalonProperty).SequenceEqual((byte[])currentProperty);
                    }
                    else
                    {
                        if (!etalonProperty.ToString().Equals(currentProperty.ToString()))
                            isUnequal = true;
                    }
                }
                else if (etalonProperty != null || currentProperty != null)
                    isUnequal = true;

                if (isUnequal)
                    break;
            }

            return !isUnequal;
        }
    }
}
