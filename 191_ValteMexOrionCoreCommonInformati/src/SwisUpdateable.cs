/*
 * Holds a value built from a schema provider and, through Updateable, rebuilds it with the factory
 * when the provider reports the stored timestamp stale, otherwise keeping the current value.
 */
using System;

namespace ValteMex.Orion.Core.Common.InformationService
{
	public class SwisUpdateable<T>
	{
		public SwisUpdateable(ISwisSchemaProvider provider, Func<ISwisSchemaProvider, TimeStamped<T>> valueFactory)
		{
			if(provider == null) throw new ArgumentNullException("provider");
			if(valueFactory == null) throw new ArgumentNullException("valueFactory");

			Func<TimeStamped<T>, TimeStamped<T>> updateValue =
				currentValue => provider.IsStale(currentValue.TimeStamp) ? valueFactory(provider) : currentValue;

			value = new Updateable<TimeStamped<T>>(() => valueFactory(provider), updateValue);
		}

		public T Value { get { return value.Value.Value; } }

		/// <summary>
		/// A null wrapper converts to default(T) rather than throwing.
		/// </summary>
		public static implicit operator T (SwisUpdateable<T> updateable)
		{
			return updateable != null ? updateable.Value : default(T);
		}

		private readonly Updateable<TimeStamped<T>> value;
	}
}
