/*
 * Copies the four contact fields into a new UserDetailsData; a null input comes back as null.
 */
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Extensions
{
	internal static class ModelExtensions
	{
		public static UserDetailsData Clone(this UserDetailsData data) {
			if (data == null)
				return data;
			return new UserDetailsData()
			{
				Email = data.Email,
				LastName = data.LastName,
				FirstName = data.FirstName,
				Phone = data.Phone
			};
		}
	}
}
