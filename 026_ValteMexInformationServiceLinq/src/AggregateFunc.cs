namespace ValteMex.InformationService.Linq
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Linq.Expressions;
    using ValteMex.InformationService.Linq.Core;

	/// <summary>
	/// Class for aggregate queries
	/// </summary>
	public class AggregateFunc
	{

        /// <summary>
        /// Aggregate function Avg()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double Avg(double? value)
        {
            // The body never runs for a real aggregate; the call only marks a spot in the
            // expression tree, and the query provider turns it into the service's aggregate. The 0
            // returned here is a placeholder of the right type.
            return 0D;
        }

        /// <summary>
        /// Aggregate function Avg()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double Avg(int? value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Avg()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double Avg(short? value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Avg()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double Avg(decimal? value)
        {
            return 0D;
        }

        /// <summary>
        /// Aggregate function Avg()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double Avg(float? value)
        {
            return 0D;
        }

        /// <summary>
        /// Aggregate function Avg()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double Avg(long? value)
        {
            return 0D;
        }

        /// <summary>
        /// Aggregate function Sum()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Sum(int? value)
        {
            // Sum keeps the input's own type, so the overload picked sets the result type the
            // caller sees; a sum of int values comes back as int.
            return 0;
        }

        /// <summary>
        /// Aggregate function Sum()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public decimal Sum(decimal? value)
        {
            return Decimal.Zero;
        }

        /// <summary>
        /// Aggregate function Sum()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public float Sum(float? value)
        {
            return 0F;
        }

        /// <summary>
        /// Aggregate function Sum()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public short Sum(short? value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Sum()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public long Sum(long? value)
        {
            return 0L;
        }

        /// <summary>
        /// Aggregate function Sum()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double Sum(double? value)
        {
            return 0D;
        }

        /// <summary>
        /// Aggregate function Count()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Count(int? value)
        {
            // Count always returns int, whatever the argument type; the argument only names the
            // column being counted.
            return 0;
        }

        /// <summary>
        /// Aggregate function Count()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Count(long? value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Count()
        ///  </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Count(decimal? value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Count()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Count(float? value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Count()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Count(double? value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Count()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Count(short? value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Count()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Count(string value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Count()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Count(DateTime? value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Min()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Min(int? value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Min()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public decimal Min(decimal? value)
        {
            return Decimal.Zero;
        }

        /// <summary>
        /// Aggregate function Min()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public float Min(float? value)
        {
            return 0F;
        }

        /// <summary>
        /// Aggregate function Min()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public short Min(short? value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Min()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public long Min(long? value)
        {
            return 0L;
        }

        /// <summary>
        /// Aggregate function Min()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double Min(double? value)
        {
            return 0D;
        }

        /// <summary>
        /// Aggregate function Min()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string Min(string value)
        {
            // Min and Max on strings and dates exist so those columns can be aggregated too; null
            // and default(DateTime) are only type placeholders.
            return null;
        }

        /// <summary>
        /// Aggregate function Min()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DateTime Min(DateTime? value)
        {
            return default(DateTime);
        }

        /// <summary>
        /// Aggregate function Max()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Max(int? value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Max()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public decimal Max(decimal? value)
        {
            return Decimal.Zero;
        }

        /// <summary>
        /// Aggregate function Max()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public float Max(float? value)
        {
            return 0F;
        }

        /// <summary>
        /// Aggregate function Max()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public short Max(short? value)
        {
            return 0;
        }

        /// <summary>
        /// Aggregate function Max()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public long Max(long? value)
        {
            return 0L;
        }

        /// <summary>
        /// Aggregate function Max()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double Max(double? value)
        {
            return 0D;
        }

        /// <summary>
        /// Aggregate function Max()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string Max(string value)
        {
            return null;
        }

        /// <summary>
        /// Aggregate function Max()
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DateTime Max(DateTime? value)
        {
            return default(DateTime);
        }
	}
}
