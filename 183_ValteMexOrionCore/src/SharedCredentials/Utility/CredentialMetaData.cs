/*
 * Finds, by reflection, the properties of a credential type that carry CredentialPropertyAttribute
 * and records for each whether it is encrypted, then reads those properties' values from
 * instances. The constructor scans the type once, covering public and non-public instance
 * properties. A marked property that lacks a public getter or setter makes construction throw
 * CredentialTypeInvalidException. Entries are kept in a SortedList keyed by property name, so
 * enumeration runs in name order rather than declaration order.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

using ValteMex.Orion.Core.SharedCredentials.Exceptions;

using ValteMex.Logging;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
	internal class CredentialMetaData
	{
		#region Constructors

		public CredentialMetaData(Type credentialType)
		{
			_type = credentialType;

			FindCredentialProperties(credentialType);
		}

		#endregion

		#region Management Methods

		private void FindCredentialProperties(Type credentialType)
		{
			foreach (var propertyInfo in
				credentialType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic))
			{
				// Unmarked properties are skipped, so they never reach the stored list.
				DetermineIfCredentialProperty(propertyInfo);
			}
		}

		private void DetermineIfCredentialProperty(PropertyInfo propertyInfo)
		{
			_log.VerboseFormat("Determining if {0} is credential property",propertyInfo.Name);

			var credentialPropertyAttribute = ValidCredentialProperty(propertyInfo);

			if (credentialPropertyAttribute == null)
			{
				return;
			}

			// GetGetMethod and GetSetMethod with no arguments return only public accessors, so a
			// marked property with a private setter, or a non-public marked property, fails here.
			if (propertyInfo.GetGetMethod() == null || propertyInfo.GetSetMethod() == null)
			{
				var errorMessage = string.Format(
					"The {0} credential property on the {1} class does not have a public getter and/or setter.",
					propertyInfo.Name, propertyInfo.DeclaringType.FullName);

				_log.Error(errorMessage);

				throw new CredentialTypeInvalidException(errorMessage);
			}

			// SortedList.Add throws ArgumentException if the same property name is met twice.
			_properties.Add(propertyInfo.Name, new CredentialPropertyMetaData
			                                       {
			                                           IsEncrypted = credentialPropertyAttribute.Encrypted,
			                                           Property = propertyInfo
			                                       });
		}

		private CredentialPropertyAttribute ValidCredentialProperty(PropertyInfo propertyInfo)
		{
			// Passing inherit as true means an attribute placed on an overridden base property
			// also counts for the override.
			var customAttributes = Attribute.GetCustomAttributes(propertyInfo, typeof (CredentialPropertyAttribute), true);

			if (customAttributes == null || customAttributes.Length == 0)
			{
				_log.VerboseFormat("Property didn't contain any attributes. Type = {0}, Class Type = {1}, {2}",
				                   propertyInfo.PropertyType.FullName, propertyInfo.DeclaringType.FullName,
				                   propertyInfo.DeclaringType.Assembly.Location);

				return null;
			}

			// When several attributes are present, only the first one's Encrypted flag is used.
			return customAttributes.First() as CredentialPropertyAttribute;
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Calls the callback once for each marked property, in name order, with the property name,
		/// its encrypted flag and its raw value.
		/// </summary>
		public void EnumerateCredentialPropertyValues<TCredential>(TCredential credential, 
			Action<string, bool, object> enumeratedPropertyValue) 
			where TCredential : Credential, new()
		{
			foreach (var property in CredentialProperties)
			{
				// The value is read as it is, so any encryption or decryption is left to the
				// callback.
				var value = property.Value.Property.GetValue(credential, null);
				_log.VerboseFormat("Enumerated credential property: {0} {1}", new object[]
			                                                    {
			                                                        property.Key,
			                                                        (property.Value.IsEncrypted ? "(Encrypted)" : string.Empty)
			                                                    });
				enumeratedPropertyValue(property.Key, property.Value.IsEncrypted, value);
			}
		}

		#endregion

		#region Properties

		public Type Type
		{
			get { return _type;} 
		}

		public ICollection<KeyValuePair<string, CredentialPropertyMetaData>> CredentialProperties
		{
			get { return _properties; }
		}

		#endregion

		#region Fields

		private static readonly Log _log = new Log();
		private readonly Type _type;
		private readonly SortedList<string, CredentialPropertyMetaData> _properties = new SortedList<string, CredentialPropertyMetaData>();

		#endregion
	}
}
