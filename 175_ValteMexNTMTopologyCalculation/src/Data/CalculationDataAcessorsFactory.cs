using System;
using ValteMex.NTM.Data;
using ValteMex.NTM.Topology.Calculation.Data;

namespace ValteMex.NTM.Topology.Calculation.Data
{
    /// <summary>
    /// Calculation data accessors factory.
    /// </summary>
    internal class CalculationDataAcessorsFactory : DataAccessorsFactoryBase
    {
        /// <summary>
        /// Gets the data accessor by type.
        /// </summary>
        /// <typeparam name="T">Type of data accessors.</typeparam>
        /// <returns>Data accessors.</returns>
        public override T GetDataAccessor<T>()
        {
            // Only ICalculationDataAccessor is supported. Any other type throws instead of
            // returning null.
            if (typeof(T) != typeof(ICalculationDataAccessor))
            {
                throw new ArgumentException("T");
            }

            // A new accessor is created over the shared store on every call. The store must be a
            // CalculationInMemoryStorage, or the constructor throws.
            return new CalculationDataAccessor(store) as T;
        }
    }
}
