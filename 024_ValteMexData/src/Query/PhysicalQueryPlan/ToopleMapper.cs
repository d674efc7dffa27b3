/*
 * Presents a row laid out by referenced properties over a wrapped tuple laid out by distinct
 * properties. The constructor dedupes the properties into PropertySet and maps each mapper index
 * to its slot there. Values are read and written through WrappedToople via that map. Names, types
 * and field count come from metadata built from the full referenced list. WrappedToople must be
 * set before any value access and can be replaced to point the mapper at another row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class ToopleMapper : IToople
    {
        /// <summary>
        /// Distinct properties in first-seen order; the wrapped tuple's fields are addressed by
        /// these positions.
        /// </summary>
        private readonly List<IProperty> _propertySet = new List<IProperty>();
        private readonly PropertyRef[] _referencedProperties;
        /// <summary>
        /// Mapper index to PropertySet index; several entries share a slot when a property is
        /// referenced more than once.
        /// </summary>
        private readonly int[] _propRefIndexToPropertyIndexMapping;
        private readonly Toople _tempToople;
        public ToopleMapper(PropertyRef[] referencedProperties)
        {
            _referencedProperties = referencedProperties;

            // Example: references A, B, A give PropertySet A, B and mapping 0, 1, 0.
            var seen = new Dictionary<IProperty, int>();
            _propRefIndexToPropertyIndexMapping = _referencedProperties.Select((propertyRef, i) =>
            {
                int index;
                if (!seen.TryGetValue(propertyRef.Property, out index))
                {
                    index = _propertySet.Count;
                    _propertySet.Add(propertyRef.Property);
                    seen[propertyRef.Property] = index;
                }
                return index;
            }).ToArray();

            var fields = FieldMetadataFactory.Create(referencedProperties);
            // Holds metadata only and answers names, types and FieldCount by mapper index, so
            // FieldCount is 3 in the example while the wrapped tuple needs 2 fields.
            _tempToople = new ReadOnlyToople(new ToopleMetadata(fields));
        }

        /// <summary>
        /// Must follow PropertySet order, since mapped indexes address it; while unset, every value
        /// access throws NullReferenceException.
        /// </summary>
        internal IToople WrappedToople { get; set; }

        public IList<IProperty> PropertySet { get { return _propertySet; } }

        public void SetValue(int i, object value)
        {
            int index = GetToopleIndex(i);
            // With shared slots, setting mapper field 2 in the example also changes what field 0
            // reads.
            WrappedToople[index] = value;
        }

        private int GetToopleIndex(int i)
        {
            return _propRefIndexToPropertyIndexMapping[i];
        }

        /// <summary>
        /// Clone returns the same object, so both build a ReadOnlyToople from the metadata tuple
        /// and this mapper.
        /// </summary>
        public IToople Copy()
        {
            return new ReadOnlyToople(_tempToople, this);
        }

        public void CopyValuesFrom(IToople tuple)
        {
            if (tuple == null)
                throw new ArgumentNullException(nameof(tuple));
            // Sizes are compared against the mapper's field count; for a duplicated property the
            // last of its values written wins.
            if (tuple.FieldCount != this.FieldCount)
                throw new ArgumentException("Tuple data size does not match existing tuple", nameof(tuple));

            for (int i = 0; i < this.FieldCount; i++)
            {
                this.SetValue(i, tuple[i]);
            }
        }

        public void ResetValues()
        {
            WrappedToople.ResetValues();
        }

        public object GetValue(int i)
        {
            int index = GetToopleIndex(i);
            return WrappedToople.GetValue(index);
        }

        public int GetValues(object[] values)
        {
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            // Copies at most the shorter of FieldCount and the array length and returns that
            // number.
            int num = Math.Min(this.FieldCount, values.Length);
            for (int i = 0; i < num; i++)
            {
                values[i] = this.GetValue(i);
            }

            return num;
        }

        public bool GetBoolean(int i)
        {
            // The typed getters unbox, so the stored value must have exactly that type; DBNull
            // throws InvalidCastException.
            return (bool) GetValue(i);
        }

        public byte GetByte(int i)
        {
            return (byte) GetValue(i);
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            int index = GetToopleIndex(i);
            // Offset-based reads are delegated with the mapped index.
            return WrappedToople.GetBytes(index, fieldOffset, buffer, bufferoffset, length);
        }

        public char GetChar(int i)
        {
            return (char) GetValue(i);
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            int index = GetToopleIndex(i);
            return WrappedToople.GetChars(index, fieldoffset, buffer, bufferoffset, length);
        }

        public IDataReader GetData(int i)
        {
            int index = GetToopleIndex(i);
            return WrappedToople.GetData(index);
        }

        public bool IsDBNull(int i)
        {
            int index = GetToopleIndex(i);
            return WrappedToople.IsDBNull(index);
        }

        public int FieldCount
        {
            // Taken from the metadata, so it counts duplicates and can exceed the wrapped tuple's
            // field count.
            get { return _tempToople.FieldCount; }
        }

        object IDataRecord.this[int i]
        {
            get
            {
                var index = GetToopleIndex(i);
                return WrappedToople[index];
            }
        }

        /// <summary>
        /// The ordinal is a mapper index and is mapped to the wrapped tuple index,
        /// like the int indexer.
        /// </summary>
        object IDataRecord.this[string name] { get { return WrappedToople[GetToopleIndex(GetOrdinal(name))]; } }

        public string GetDataTypeName(int i)
        {
            // Metadata lookups use the mapper index directly, because the metadata tuple is laid
            // out like the referenced list.
            return _tempToople.GetDataTypeName(i);
        }

        public DateTime GetDateTime(int i)
        {
            return (DateTime) GetValue(i);
        }

        public decimal GetDecimal(int i)
        {
            return (decimal) GetValue(i);
        }

        public double GetDouble(int i)
        {
            return (double) GetValue(i);
        }

        public Type GetFieldType(int i)
        {
            return _tempToople.GetFieldType(i);
        }

        public virtual TypeInformation GetTypeInformation(int i)
        {
            return _tempToople.GetTypeInformation(i);
        }

        object IToople.this[int i]
        {
            get { return GetValue(i); }
            set { SetValue(i, value); }
        }

        public float GetFloat(int i)
        {
            return (float) GetValue(i);
        }

        public Guid GetGuid(int i)
        {
            return (Guid) GetValue(i);
        }

        public short GetInt16(int i)
        {
            return (short) GetValue(i);
        }

        public int GetInt32(int i)
        {
            return (int) GetValue(i);
        }

        public long GetInt64(int i)
        {
            return (long) GetValue(i);
        }

        public virtual string GetName(int i)
        {
            return _tempToople.GetName(i);
        }

        public virtual int GetOrdinal(string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));

            // The returned ordinal is a mapper index, so it is valid for the other accessors of
            // this class.
            return _tempToople.GetOrdinal(name);
        }

        public string GetString(int i)
        {
            return (string) GetValue(i);
        }

        public object Clone()
        {
            return Copy();
        }

        /// <summary>
        /// Compares field by field through mapper indexes, so a duplicated property is compared
        /// once per reference.
        /// </summary>
        public bool Equals(IToople other)
        {
            if (other == null)
                return false;
            if (this.FieldCount != other.FieldCount)
                return false;

            for (int i = 0; i < this.FieldCount; i++)
            {
                object thisValue = GetValue(i);
                // Null matches only null; DBNull is an ordinary value and goes through Equals.
                if (thisValue == null)
                {
                    if (other[i] != null)
                        return false;
                }
                else
                {
                    if (thisValue.GetType().IsArray)
                    {
                        // Array values, as used for parameter arrays, are compared element by
                        // element after a cast to object[].
                        object[] thisArray = (object[])thisValue;
                        object[] otherArray = other[i] as object[];
                        if (otherArray == null)
                            return false;
                        if (thisArray.Length != otherArray.Length)
                            return false;
                        for (int j = 0; j < thisArray.Length; j++)
                        {
                            if (thisArray[j] == null)
                            {
                                if (otherArray[j] != null)
                                    return false;
                            }
                            else
                            {
                                if (!thisArray[j].Equals(otherArray[j]))
                                    return false;
                            }
                        }
                    }
                    else
                    {
                        if (!thisValue.Equals(other[i]))
                            return false;
                    }
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Example with two fields 5 and null: 34, plus 5 makes 39, times 23 makes 897, and the
            // null field multiplies that to 20631.
            int hash = FieldCount*17;
            // adds each tuple count in sequential order
            for (int i = 0; i < FieldCount; i++)
            {
                object o = GetValue(i);
                if (o != null)
                {
                    // Array elements are mixed in one by one, each followed by a multiply,
                    // matching the element-wise comparison in Equals.
                    if (o.GetType().IsArray) // For parameter array support.
                    {
                        object[] array = (object[])o;
                        for (int j = 0; j < array.Length; j++)
                        {
                            if (array[j] != null)
                                hash += array[j].GetHashCode();
                            // Null elements still multiply, so an element's position affects the
                            // hash.
                            hash *= 23;
                        }
                    }
                    else
                    {
                        hash += o.GetHashCode();
                        hash *= 23;
                    }
                }
                else
                {
                    hash *= 23;
                }
            }
            return hash;
        }
    }
}
