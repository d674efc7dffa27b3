/*
 * Pairs a credential property's reflection info with its encryption flag.
 */
using System.Reflection;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
	public class CredentialPropertyMetaData
	{
		#region public properties

		public bool IsEncrypted { get; set; }
		public PropertyInfo Property { get; set; }

		#endregion
	}
}
