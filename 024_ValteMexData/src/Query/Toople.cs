/*
 * Builds and holds fixed-width rows of values described by field metadata. ToopleFactory turns
 * metadata, properties or property references into a ToopleMetadata, and each Toople keeps one
 * value slot per field, read through IDataRecord-style getters by index or by name. Copy produces
 * a ReadOnlyToople snapshot that refuses SetValue and caches its hash. Equality and hashing look
 * only at the values, comparing arrays element by element, never at field names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Entity.SchemaModel;
using IPropertyReference = ValteMex.Data.SWQL.IPropertyReference;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query
{
    /// <summary>
    /// Factory methods for toople creation
    /// </summary>
    public sealed class ToopleFactory : IToopleFactory
    {
        internal static IToople MakeToople(ToopleMetadata metadata)
        {
            if (metadata == null)
            {
                throw new ArgumentNullException(nameof(metadata));
            }
            return new Toople(metadata);
        }

        /// <summary>
        /// Every field receives the same object reference, so a mutable value ends up shared among
        /// all fields.
        /// </summary>
        internal static IToople MakeToople(ToopleMetadata metadata, object value)
        {
            var toople = MakeToople(metadata);
            for (var i = 0; i < toople.FieldCount; ++i)
            {
                toople[i] = value;
            }
            return toople;
        }

        internal static IToople MakeToople(IEnumerable<FieldMetadata> metadata)
        {
            if (metadata == null)
            {
                throw new ArgumentNullException(nameof(metadata));
            }
            return MakeToople(new ToopleMetadata(metadata));
        }

        /// <summary>
        /// Unlike the other overloads this one needs a factory instance; the row's fields come from
        /// the reference's properties.
        /// </summary>
        internal IToople MakeToople(IEntityReference entityReference)
        {
            return MakeToople(entityReference.Properties);
        }

        internal static IToople MakeToople(IEnumerable<IPropertyReference> properties)
        {
            return new Toople(new ToopleMetadata(FieldMetadataFactory.Create(properties)));
        }

        internal static IToople MakeToople(IEnumerable<IProperty> properties)
        {
            return new Toople(new ToopleMetadata(FieldMetadataFactory.Create(properties)));
        }

        /// <summary>
        /// These interface members forward to the static overloads; the provider-aware one passes
        /// the provider on to FieldMetadataFactory.
        /// </summary>
        IToople IToopleFactory.MakeToople(IEnumerable<FieldMetadata> metadata)
        {
            return MakeToople(new ToopleMetadata(metadata));
        }

        IToople IToopleFactory.MakeToople(IEnumerable<IPropertyReference> properties)
        {
            return MakeToople(properties);
        }

        IToople IToopleFactory.MakeToople(IEnumerable<IProperty> properties)
        {
            return MakeToople(properties);
        }

        IToople IToopleFactory.MakeToople(IDataProvider provider, IEnumerable<IProperty> properties)
        {
            return new Toople(new ToopleMetadata(FieldMetadataFactory.Create(provider, properties)));
        }
    }

    internal class ToopleMetadata
    {
        /// <summary>
        /// Shared zero-field metadata.
        /// </summary>
        public static readonly ToopleMetadata Empty = new ToopleMetadata(new FieldMetadata[0]);

        public ToopleMetadata(IEnumerable<FieldMetadata> metadata)
        {
            if (metadata == null)
            {
                throw new ArgumentNullException(nameof(metadata));
            }

            // An array argument is kept as the same array, so later changes to it show up in this
            // metadata.
            Fields = metadata as FieldMetadata[] ?? metadata.ToArray();
            // GroupBy keeps source order, so for duplicate names the earliest field wins the name
            // lookup; later same-named fields are reachable only by index.
            FieldMap = Fields.GroupBy(m => m.Name).ToDictionary(g => g.Key, g => g.First());
        }

        public IReadOnlyList<FieldMetadata> Fields { get; }

        public IReadOnlyDictionary<string, FieldMetadata> FieldMap { get; }
    }

    internal class Toople : IToople, IDataRecord, ICloneable, IEquatable<IToople>
    {
        private readonly ToopleMetadata metadata;
        private readonly object[] values;

        public Toople(ToopleMetadata toopleMetadata)
        {
            metadata = toopleMetadata ?? throw new ArgumentNullException(nameof(toopleMetadata));
            // Slots start as null, not DBNull, so IsDBNull stays false until ResetValues or a
            // setter stores DBNull.Value.
            values = new object[metadata.Fields.Count];
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        protected Toople(ToopleMetadata toopleMetadata, IToople data)
        {
            // Reads one value per field of the given metadata from data by index, so data needs at
            // least that many fields; the values are copied by reference.
            metadata = toopleMetadata;
            values = new object[toopleMetadata.Fields.Count];
            for (var i = 0; i < values.Length; i++)
            {
                values[i] = data.GetValue(i);
            }
        }

        public ToopleMetadata Metadata => metadata;

        /// <summary>
        /// Goes through SetValue so overrides apply; on a ReadOnlyToople with any fields this
        /// throws NotSupportedException.
        /// </summary>
        public void CopyValuesFrom(IToople tuple)
        {
            if (tuple == null)
            {
                throw new ArgumentNullException(nameof(tuple));
            }
            if (tuple.FieldCount != values.Length)
            {
                throw new ArgumentException(@"Tuple data size does not match existing tuple", nameof(tuple));
            }

            for (int i = 0; i < values.Length; i++)
            {
                SetValue(i, tuple[i]);
            }
        }

        #region IDataRecord Members

        public int FieldCount => values.Length;

        /// <summary>
        /// These getters unbox directly, so the stored object must be exactly that type: a boxed
        /// int read with GetInt64 throws InvalidCastException, and so does DBNull.
        /// </summary>
        public bool GetBoolean(int i) => (Boolean)GetValue(i);

        public byte GetByte(int i) => (Byte)GetValue(i);

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public char GetChar(int i) => (Char)GetValue(i);

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public IDataReader GetData(int i)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public string GetDataTypeName(int i)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public DateTime GetDateTime(int i) => (DateTime)GetValue(i);

        public decimal GetDecimal(int i) => (decimal)GetValue(i);

        public double GetDouble(int i) => (Double)GetValue(i);

        /// <summary>
        /// The type comes from the metadata, not from the stored value.
        /// </summary>
        public Type GetFieldType(int i) => metadata.Fields[i].FieldType.ClrType;

        public TypeInformation GetTypeInformation(int i) => metadata.Fields[i].FieldType;

        public float GetFloat(int i) => (float)GetValue(i);

        public Guid GetGuid(int i) => (Guid)GetValue(i);

        public short GetInt16(int i) => (short)GetValue(i);

        public int GetInt32(int i) => (int)GetValue(i);

        public long GetInt64(int i) => (long)GetValue(i);

        public string GetName(int i) => metadata.Fields[i].Name;

        public int GetOrdinal(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Returns the metadata's own Ordinal for the first field with that name.
            if (metadata.FieldMap.TryGetValue(name, out FieldMetadata fieldMetadata))
            {
                return fieldMetadata.Ordinal;
            }

            throw new ArgumentException($"field {name} not found", nameof(name));
        }

        public string GetString(int i) => (String)GetValue(i);

        public virtual object GetValue(int i) => values[i];

        public virtual void SetValue(int i, object value) => values[i] = value;

        public int GetValues(object[] outValues)
        {
            if (outValues == null)
            {
                throw new ArgumentNullException(nameof(outValues));
            }
            // Copies as many values as both arrays can hold and returns that count.
            int itemsCopied = Math.Min(values.Length, outValues.Length);

            for (int i = 0; i < itemsCopied; ++i)
            {
                outValues[i] = GetValue(i);
            }
            return itemsCopied;
        }

        /// <summary>
        /// Compares against the DBNull singleton; a null slot is not DBNull.
        /// </summary>
        public bool IsDBNull(int i) => DBNull.Value == GetValue(i);

        object IDataRecord.this[string name] => GetValue(GetOrdinal(name));

        public object this[int i]
        {
            get { return GetValue(i); }
            set { SetValue(i, value); }
        }

        public void ResetValues()
        {
            for (int i = 0; i < values.Length; ++i)
                SetValue(i, DBNull.Value);
        }

        #endregion

        #region ICloneable Members

        public object Clone() => Copy();

        /// <summary>
        /// Snapshots the current values into a ReadOnlyToople that shares this metadata.
        /// </summary>
        public virtual IToople Copy() => new ReadOnlyToople(this);

        #endregion

        #region IEquatable Members

        public override bool Equals(object obj) => Equals(obj as IToople);

        /// <summary>
        /// Compares field count and values only; names and metadata are ignored. An array field
        /// matches when the other field is an array of equal length with equal elements,
        /// multi-dimensional arrays being flattened by Cast; arrays nested inside compare by their
        /// own Equals.
        /// </summary>
        public virtual bool Equals(IToople other)
        {
            if (other == null)
            {
                return false;
            }

            if (FieldCount != other.FieldCount)
            {
                return false;
            }

            for (int i = 0; i < FieldCount; ++i)
            {
                object field = GetValue(i);
                if (field == null)
                {
                    if (other[i] != null)
                    {
                        return false;
                    }
                }
                else
                if (field.GetType().IsArray)
                {
                    object[] array1 = ((Array)field).Cast<object>().ToArray();
                    object[] array2 = (other[i] as Array)?.Cast<object>().ToArray();

                    if (array2 == null)
                    {
                        return false;
                    }

                    if (array1.Length != array2.Length)
                    {
                        return false;
                    }

                    for (int k = 0; k < array1.Length; ++k)
                    {
                        if (array1[k] == null)
                        {
                            if (array2[k] != null)
                            {
                                return false;
                            }
                        }
                        else
                        if (!array1[k].Equals(array2[k]))
                        {
                            return false;
                        }
                    }
                }
                else
                if (!field.Equals(other[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked, so overflow wraps. Each null field multiplies by 23, any other value
                // adds its hash then multiplies by 23, and each array element does the same, in
                // line with Equals. For one field holding the int 5: 1*17 = 17, 17+5 = 22, 22*23 =
                // 506.
                int hash = FieldCount * 17;

                for (int i = 0; i < values.Length; ++i)
                {
                    object field = GetValue(i);
                    if (field == null)
                    {
                        hash *= 23;
                    }
                    else
                    {
                        if (field.GetType().IsArray)
                        {
                            object[] elements = ((Array)field).Cast<object>().ToArray();
                            for (int k = 0; k < elements.Length; ++k)
                            {
                                if (elements[k] != null)
                                {
                                    hash += elements[k].GetHashCode();
                                }
                                hash *= 23;
                            }
                        }
                        else
                        {
                            hash += field.GetHashCode();
                            hash *= 23;
                        }
                    }
                }

                return hash;
            }
        }

        #endregion

        #region Object Overrides

        /// <summary>
        /// A null value appends nothing, so values {1, null, "a"} print as [1, , a].
        /// </summary>
        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("[");
            bool firstValue = true;
            foreach (var value in values)
            {
                if (!firstValue)
                {
                    strBuilder.Append(", ");
                }
                strBuilder.Append(value);

                firstValue = false;
            }
            strBuilder.Append("]");
            return strBuilder.ToString();
        }

        #endregion
    }

    /// <summary>
    /// SetValue throws here, so values are filled only through the base constructor or through
    /// base.SetValue inside a constructor.
    /// </summary>
    internal sealed class ReadOnlyToople : Toople
    {
        internal ReadOnlyToople(Toople tuple)
            : base(tuple.Metadata, tuple) { }

        /// <summary>
        /// The values stay null, since nothing can set them afterwards.
        /// </summary>
        internal ReadOnlyToople(ToopleMetadata metadata)
            : base(metadata) { }

        internal ReadOnlyToople(ToopleMetadata metadata, IToople copy)
            : this(metadata)
        {
            // base.SetValue bypasses this class's throwing override.
            for (int i = 0; i < FieldCount; ++i)
                base.SetValue(i, copy.GetValue(i));
        }

        /// <summary>
        /// The field layout comes from template and the values from data.
        /// </summary>
        internal ReadOnlyToople(Toople template, IToople data)
            : base(template.Metadata, data)
        { }

        private static IEnumerable<FieldMetadata> GetMetadata(IToople copy)
        {
            var fieldMetadata = new FieldMetadata[copy.FieldCount];
            for (var i = 0; i < fieldMetadata.Length; ++i)
            {
                fieldMetadata[i] = new FieldMetadata(i, copy.GetName(i), copy.GetTypeInformation(i));
            }
            return fieldMetadata;
        }

        /// <summary>
        /// Computed on first use and then reused, which holds because the values cannot change
        /// after construction.
        /// </summary>
        private int? HashCode;
        public override int GetHashCode()
        {
            return HashCode
                ?? (HashCode = base.GetHashCode()).Value;
        }

        public override void SetValue(int i, object value)
        {
            throw new NotSupportedException("SetValue");
        }

        /// <summary>
        /// The instance is already read-only, so it serves as its own copy.
        /// </summary>
        public override IToople Copy() => this;
    }
}
