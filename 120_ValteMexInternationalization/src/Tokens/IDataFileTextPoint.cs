namespace ValteMex.Internationalization.Tokens
{
	public interface IDataFileTextPoint
	{
		/// <summary>
		/// dataFile line number at which data describes the substituted value
		/// </summary>
		int AtLine { get; }

		/// <summary>
		/// dataFile line position in "at lineno" where the datafile containing %&lt;key&gt;% in its value lies
		/// </summary>
		int AtLinePos { get; }

		/// <summary>
		/// replacement value at this resource file in region of 'key'
		/// </summary>
		string ReplaceWith { get; }

		/// <summary>
		/// index in a text where a datafile stops ... i.e. &lt;/str&gt;
		/// </summary>
		/// <param name="content">full content of a datafile containing the token/key</param>
		/// <returns>position in content after '\n' where the resource file ends</returns>
		int ItemStopsAt(string content);
	}
}
