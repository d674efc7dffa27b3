using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ValteMex.Internationalization.Extensions;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Data.Transform
{
    /// <summary>
    /// Data Transformer that will attempt a simple enumeration cast based
    /// on the enumType defined in the \DataTransformer\Config element.
    /// </summary>
    public class EnumDataTransformer : IDataTransformer
    {
        private Type enumeratedType;

        /// <summary>
        /// Initialize the DataTransformer.
        /// </summary>
        /// <param name="transformer">Transformer as specified in the .OrionReport file</param>
        /// <exception cref="InvalidOperationException">
        /// Configuration missing <see cref="DataTransformer.Config"/>.
        /// Configuration missing <see cref="DataTransformer.Config"/>/EnumType.
        /// </exception>
        /// <exception cref="NotSupportedException">
        /// Cannot find assembly for supplied <see cref="DataTransformer.Config"/>/EnumType.
        /// Cannot find Enum type for supplied <see cref="DataTransformer.Config"/>/EnumType.
        /// Target type is not an Enum.
        /// </exception>
        public void Init(DataTransformer transformer)
        {
            // Config is required, because the enum type is read from its EnumType attribute.
            if (transformer.Config == null)
                throw new InvalidOperationException(
                                $"Data Transformer '{transformer.TransformId}' requires a Config XML Element");

            // expecting type information:
            // \DataTransformer\Config[EnumType]
            var attr = transformer.Config.Attributes().FirstOrDefault(x => x.Name.LocalName == "EnumType");
            string enumType = (attr != null) ? attr.Value : null;

            if (string.IsNullOrEmpty(enumType))
                throw new InvalidOperationException(
                    $"Data Transformer '{transformer.TransformId}' requires a Config/EnumType value");

            // Code reference for .NET Types are in two part format: namespace.classname, assembly
            // as per http://msdn.microsoft.com/en-us/library/w3f99sx1(v=VS.110).aspx
            // grab the assembly first:
            var refs = enumType.Split(',');
            // Only the two-part "type, assembly" form is accepted; an assembly-qualified name with
            // version parts fails here.
            if (refs.Length != 2)
                throw new NotSupportedException(
                    $"EnumType '{enumType}' must be in two part format: namespace.classname, assembly");
            Assembly asm;
            try
            {
                asm = Assembly.Load(refs[1].Trim());
            }
            catch (Exception ex)
            {
                throw new NotSupportedException(
                    $"Assembly reference '{refs[1]}' for Enum Data Transformer type couldn't be loaded",
                    ex);
            }

            // This local shadows the field; the field is set only after the enum check passes.
            Type enumeratedType = null;
            try
            {
                // GetType returns null for an unknown type without throwing, so the null check
                // below covers that case.
                enumeratedType = asm.GetType(refs[0].Trim());
            }
            catch (Exception ex)
            {
                throw new NotSupportedException(
                    $"Class reference '{refs[0]}' for Enum Data Transformer type couldn't be loaded",
                    ex);
            }
            if (enumeratedType == null || !enumeratedType.IsEnum)
                throw new NotSupportedException(
                    $"Class reference '{refs[0]}' for Enum Data Transformer is not an enum");
            this.enumeratedType = enumeratedType;
        }

        /// <summary>
        /// Transform input data using Enumeration
        /// </summary>
        /// <param name="queriedValues">values from SQL Query</param>
        /// <param name="ordinals">ordinal in values</param>
        /// <returns></returns>
        public object Transform(object[] queriedValues, int[] ordinals)
        {
            // A null ordinals array means column 0.
            int ord = (ordinals == null) ? 0 : ordinals[0];
            var ob = queriedValues[ord];
            // Null and DBNull give an empty label rather than an error.
            if (ob == DBNull.Value || ob == null) return string.Empty;
            Type observedType = ob.GetType();
            // Types are matched exactly; for example a long or byte column throws even when its
            // value fits the enum.
            if (observedType == typeof(int))
            {
                return TransformFromInt(ob);
            }
            else if (observedType == typeof(short))
            {
                return TransformFromShort(ob);
            }
            else if (observedType == typeof(string))
            {
                return TransformFromString(ob);
            }
            else
                throw new NotSupportedException(
                    $"Enum Data Transformer does not support converting from values of type '{observedType.FullName}'");
        }

        private string TransformFromInt(object queriedValue)
        {
            if (queriedValue == DBNull.Value || queriedValue == null) return string.Empty;
            var val = (int)queriedValue;
            // ToObject accepts values with no matching enum member, which then print as their
            // number.
            var enumeratedValue = (Enum)Enum.ToObject(enumeratedType, val);
            // When no localized label is found, the enum's own name is used.
            return enumeratedValue.LocalizedLabel() ?? enumeratedValue.ToString();
        }

        private string TransformFromShort(object queriedValue)
        {
            if (queriedValue == DBNull.Value || queriedValue == null) return string.Empty;
            var val = (short)queriedValue;
            var enumeratedValue = (Enum)Enum.ToObject(enumeratedType, val);
            return enumeratedValue.LocalizedLabel() ?? enumeratedValue.ToString();
        }

        private string TransformFromString(object queriedValue)
        {
            if (queriedValue == DBNull.Value || queriedValue == null) return string.Empty;
            var val = (string)queriedValue;
            // Parse is case-sensitive and throws on names that are not members; numeric strings
            // are accepted.
            var enumeratedValue = (Enum)Enum.Parse(enumeratedType, val);
            return enumeratedValue.LocalizedLabel() ?? enumeratedValue.ToString();
        }

        /// <summary>
        /// Build function to transform with minimal overhead.
        /// </summary>
        /// <param name="valueTypes">types of the transform inputs</param>
        /// <param name="ordinals">columns for the transform inputs</param>
        /// <returns></returns>
        public Func<object[], object> GetTransformDelegate(Type[] valueTypes, int[] ordinals)
        {
            // The delegate picks its conversion once from the declared column type, so each row
            // skips the type check.
            int ord = (ordinals == null) ? 0 : ordinals[0];
            Type observedType = valueTypes[0];
            if (observedType == typeof(int))
            {
                return (x) => TransformFromInt(x[ord]);
            }
            else if (observedType == typeof(short))
            {
                return (x) => TransformFromShort(x[ord]);
            }
            else if (observedType == typeof(string))
            {
                return (x) => TransformFromString(x[ord]);
            }
            else
                throw new NotSupportedException(
                    $"Enum Data Transformer does not support converting from values of type '{observedType.FullName}'");
        }

        /// <summary>
        /// Output type of the Enum Transformer is string
        /// </summary>
        /// <returns></returns>
        public Type GetOuputType()
        {
            return typeof (string);
        }

        /// <summary>
        /// No additional properties required by enum transform.
        /// </summary>
        /// <returns></returns>
        public FieldRef[] GetRequiredProperties()
        {
            // Null means no extra fields are needed.
            return null;
        }

        /// <summary>
        /// Aggregation is not supported, return null to indicate this.
        /// </summary>
        /// <param name="valueType"></param>
        /// <param name="ordinals"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public IDataAggregator GetAggregator(Type[] valueType, int[] ordinals, Aggregate mode)
        {
            // Null tells callers this transform cannot be aggregated.
            return null;
        }
    }
}
