/*
 * Pairs a string key with a value, and ToString returns only the value's text.
 */
namespace ValteMex.NTM.Common
{
	public class I18nKeyValue<T> : System.Tuple<string, T>
	{
		public I18nKeyValue(string key, T value) : base(key, value)
		{
		}

		public override string ToString()
		{
			return Item2.ToString();
		}
	}
}
