/*
 * Supplies a key and checks whether a given key string is valid.
 */
namespace ValteMex.Orion.Core.Common.Security
{
	public interface IValidationKey
	{
		string GetKey();

		bool IsValid(string key);
	}
}
