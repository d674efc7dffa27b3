/*
 * A row record that extends IDataRecord with a writable indexer, cloning, copying and resetting of
 * values.
 */
using System;
using System.Data;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query
{
    public interface IToople : IDataRecord, ICloneable, IEquatable<IToople>
    {
        new object this[int i] { get; set; }
        TypeInformation GetTypeInformation(int i);
        IToople Copy();
        void CopyValuesFrom(IToople tuple);
        void ResetValues();
    }
}
