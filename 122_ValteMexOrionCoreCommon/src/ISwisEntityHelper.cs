namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Reads entity properties through the information service (SwisEntityHelper).
	/// </summary>
	public interface ISwisEntityHelper
	{
		T? GetPropertyByUri<T>(string entity, string uri, string property) where T : struct;

		string GetKeyPropertyForEntity(string entity);
	}
}
