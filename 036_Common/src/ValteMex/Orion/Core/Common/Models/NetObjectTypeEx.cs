namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// Defines properties of SWIS ValteMex.Infrastructure.NetObjects.NetObjectTypeEx class
	/// </summary>
	public class NetObjectTypeEx
	{
		/// <summary>
		/// Gets the name of the SWIS entity
		/// </summary>
		public string EntityType { get; private set; }

		/// <summary>
		/// Gets the name of the NetObject
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the prefix of the the NetObject ID
		/// </summary>
		public string Prefix { get; private set; }

		/// <summary>
		/// Gets the name of the property that serves as the sorce of the NetObject ID
		/// </summary>
		public string KeyProperty { get; private set; }

		/// <summary>
		/// Gets the name of the property that serve as the source of the NetObject name
		/// </summary>
		public string NameProperty { get; private set; }

		/// <summary>
		/// Gets the index of KeyProperty
		/// </summary>
		public int KeyPropertyIndex { get; private set; }

		/// <summary>
		/// Gets direction in which the entity can be converted into a netobject and visa versa
		/// </summary>
		public NetObjectTypeCanConvert CanConvert { get; private set; }

		/// <summary>
		/// Constructor for NetObjectTypeEx
		/// </summary>
		/// <param name="entityType">The name of the SWIS entity</param>
		/// <param name="name">The name of the NetObject</param>
		/// <param name="prefix">The prefix of the the NetObject ID</param>
		/// <param name="keyProperty">The name of the property that serves as the sorce of the 
		///                           NetObject ID</param>
		/// <param name="nameProperty">The name of the property that serve as the source of the 
		///                            NetObject name</param>
		/// <param name="canConvert">Provides a value indicating weather the NetObject can be converted to the SWIS entity, 
		///                          to the NetObject from the SWIS entity, or bidirectionally</param>
		/// <param name="keyPropertyIndex">index of KeyProperty</param>
		public NetObjectTypeEx(string entityType, string name, string prefix, string keyProperty, string nameProperty,
			int canConvert, int keyPropertyIndex)
			: this(entityType, name, prefix, keyProperty, nameProperty, (NetObjectTypeCanConvert)canConvert, keyPropertyIndex)
		{
		}

		/// <summary>
		/// Constructor for NetObjectTypeEx
		/// </summary>
		/// <param name="entityType">The name of the SWIS entity</param>
		/// <param name="name">The name of the NetObject</param>
		/// <param name="prefix">The prefix of the the NetObject ID</param>
		/// <param name="keyProperty">The name of the property that serves as the sorce of the NetObject ID</param>
		/// <param name="nameProperty">The name of the property that serve as the source of the NetObject name</param>
		/// <param name="canConvert">Provides a value indicating weather the NetObject can be converted to the SWIS entity, 
		/// to the NetObject from the SWIS entity, or bidirectionally</param>
		/// <param name="keyPropertyIndex">index of KeyProperty</param>
		public NetObjectTypeEx(string entityType, string name, string prefix, string keyProperty, string nameProperty,
			NetObjectTypeCanConvert canConvert, int keyPropertyIndex)
		{
			// Values are stored without checks; none of the arguments are validated here.
			EntityType = entityType;
			Name = name;
			Prefix = prefix;
			KeyProperty = keyProperty;
			NameProperty = nameProperty;
			// The int overload casts without range checks, so a number outside 0 to 2 is kept as
			// an undefined enum value.
			CanConvert = canConvert;
			KeyPropertyIndex = keyPropertyIndex;
		}
	}

}
