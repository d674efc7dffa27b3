namespace ValteMex.NTM.Common
{
	/// <summary>
	/// Pairs a key with a display value; ToString shows only the value, for binding to lists.
	/// </summary>
	public class I18nKeyValue<T> : System.Tuple<string, T>
	{
		public I18nKeyValue(string item1, T item2) : base(item1, item2)
		{
		}

		public override string ToString()
		{
			// Throws if Item2 is null.
			return Item2.ToString();
		}
	}
}
