/*
 * Contract for reading named columns from an object by column index.
 */
namespace ValteMex.Orion.Core.Common.Data
{
    public abstract class PropertyAccessorBase<T>
    {
        public abstract string[] Columns { get; }
        public abstract object GetValue(T obj, int index);
    }
}
