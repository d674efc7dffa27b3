using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Interfaces;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Swis;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Helper methods for .NetObject handling 
	/// </summary>
	public static class NetObjectHelper
	{
		/// <summary>
		/// Prefixes for .NetObjects
		/// </summary>
		public const string Node = "N:";
		/// <summary>
		/// Prefixes include the trailing colon; the Substring lengths below depend on these exact
		/// lengths.
		/// </summary>
		public const string Interface = "I:";
		public const string Volume = "V:";
		public const string Container = "C:";
		public const string Application = "AA:";
		public const string UCSChassis = "NCH:";
		public const string SRMArray = "SMSA:";
		public const string ExchangeApplicationPrefix = "ABXA:";
		public const string IisApplicationPrefix = "ABIA:";
		public const string SqlApplicationPrefix = "ABSA:";
		public const string IisApplicationPoolPrefix = "ABIP:";
		public const string ExchangeDatabasePrefix = "ABXD:";
		public const string ExchangeDatabaseCopyPrefix = "ABXDC:";
		public const string ExchangeMailboxPrefix = "ABXMB:";
		public const string SqlDatabasePrefix = "ABSD:";

		/// <summary>
		/// .NetObject Entities
		/// </summary>
		public const string NodeEntity = "Orion.Nodes";
		public const string VolumeEntity = "Orion.Volumes";
		public const string InterfaceEntity = "Orion.NPM.Interfaces";
		public const string ContainerEntity = "Orion.Groups";
		public const string ApplicationEntity = "Orion.APM.GenericApplication";
		public const string SRMArrayEntity = "Orion.SRM.StorageArrays";
		public const string ExchangeApplicationEntity = "Orion.APM.Exchange.Application";
		public const string IisApplicationEntity = "Orion.APM.IIS.Application";
		public const string SqlApplicationEntity = "Orion.APM.SqlServerApplication";
		public const string IisApplicationPoolEntity = "Orion.APM.IIS.ApplicationPool";
		public const string ExchangeDatabaseEntity = "Orion.APM.Exchange.Database";
		public const string ExchangeDatabaseCopyEntity = "Orion.APM.Exchange.DatabaseCopy";
		public const string ExchangeMailboxEntity = "Orion.APM.Exchange.Mailbox";
		public const string SqlDatabaseEntity = "Orion.APM.SqlDatabase";


		/// <summary>
		/// Returns the ID portion of a .NetObject
		/// </summary>
		/// <param name="netObject">The .NetObject</param>
		/// <returns>the ID portion of the .NetObject; note that the return value could be an empty string if the netObject is empty</returns>
		public static string GetObjectID(string netObject)
		{
			string result = netObject;

			if (!String.IsNullOrEmpty(netObject))
			{
				// ToUpper follows the current culture, unlike the IsXxxNetObject checks, which use
				// ToUpperInvariant.
				var netObjectType = netObject.ToUpper();

				// Volume is stripped here, yet GetNetObjectType does not list it, so "V:5" gets
				// type "V:5" there. The SRMArray prefix is not stripped at all.
				if (netObjectType.StartsWith(Node) || netObjectType.StartsWith(Interface) || netObjectType.StartsWith(Volume) || netObjectType.StartsWith(Container))
					result = netObject.Substring(2, netObject.Length - 2);
				else if (netObjectType.StartsWith(Application))
					result = netObject.Substring(3, netObject.Length - 3);
				else if (netObjectType.StartsWith(UCSChassis))
					result = netObject.Substring(UCSChassis.Length, netObject.Length - UCSChassis.Length);
				else if (IsAppInsight4LettersLongPrefix(netObjectType))
					result = netObject.Substring(5, netObject.Length - 5);
				else if (IsAppInsight5LettersLongPrefix(netObjectType))
					result = netObject.Substring(6, netObject.Length - 6);
			}

			// Strings with an unknown prefix, or that are null or empty, come back unchanged.
			return result;
		}

		/// <summary>
		/// Returns the ID column for the given type
		/// </summary>
		/// <param name="type">The type</param>
		/// <returns>The name of the ID column</returns>
		public static string GetIdColumn(string type)
		{
			// Exact, case-sensitive match. Unlisted entity names go to a lazily created SWIS
			// helper, which is built on first use.
			switch (type)
			{
				case NodeEntity:
					return "NodeID";
				case InterfaceEntity:
					return "InterfaceID";
				// "Orion.Container" is accepted as another name for groups.
				case ContainerEntity: 
                case "Orion.Container":
					return "ContainerID";
				case "Orion.APM.Application":
				case ApplicationEntity:
				case ExchangeApplicationEntity:
				case IisApplicationEntity:
				case SqlApplicationEntity:
					return "ApplicationID";
				case SRMArrayEntity:
					return "StorageArrayID";
				case "Orion.SRM.Providers":
					return "ProviderID";
				default:
					return _ownSwisEntityHelper.Value.GetKeyPropertyForEntity(type);
			}
		}

		/// <summary>
		/// Returns the type of a .NetObject
		/// </summary>
		/// <param name="netObject">The .NetObject</param>
		/// <returns>the type portion of the .NetObject (as string)</returns>
		public static string GetNetObjectType(string netObject)
		{
			if (!String.IsNullOrEmpty(netObject))
			{
				var netObjectType = netObject.ToUpper();

				// Volume, UCS chassis and SRM array prefixes are not listed, so those inputs come
				// back whole.
				if (netObjectType.StartsWith(Node) || netObjectType.StartsWith(Interface) || netObjectType.StartsWith(Container))
					return netObject.Substring(0, 2);
				else if (netObjectType.StartsWith(Application))
					return netObject.Substring(0, 3);
				else if (IsAppInsight4LettersLongPrefix(netObjectType))
					return netObject.Substring(0, 5);
				else if (IsAppInsight5LettersLongPrefix(netObjectType))
					return netObject.Substring(0, 6);
			}

			return netObject;
		}

		/// <summary>
		/// Returns the type of a .NetObject
		/// </summary>
		/// <param name="netObject">The .NetObject</param>
		/// <returns>the type portion of the .NetObject (as NetObjectType)</returns>
		public static string GetNetObjectEntity(string netObject)
		{
			if (!String.IsNullOrEmpty(netObject))
			{
				var netObjectType = netObject.ToUpper();

				// Checks run in order and the first StartsWith wins; no prefix here is the start
				// of another, so the order does not change the result today.
				if (netObjectType.StartsWith(Node))
					return NodeEntity;
				else if (netObjectType.StartsWith(Volume))
					return VolumeEntity;
				else if (netObjectType.StartsWith(Interface))
					return InterfaceEntity;
				else if (netObjectType.StartsWith(Container))
					return ContainerEntity;
				else if (netObjectType.StartsWith(Application))
					return ApplicationEntity;
				else if (netObjectType.StartsWith(SRMArray))
					return SRMArrayEntity;
				else if (netObjectType.StartsWith(ExchangeApplicationPrefix))
					return ExchangeApplicationEntity;
				else if (netObjectType.StartsWith(IisApplicationPrefix))
					return IisApplicationEntity;
				else if (netObjectType.StartsWith(SqlApplicationPrefix))
					return SqlApplicationEntity;
				else if (netObjectType.StartsWith(SqlDatabasePrefix))
					return SqlDatabaseEntity;
				else if (netObjectType.StartsWith(ExchangeDatabasePrefix))
					return ExchangeDatabaseEntity;
				else if (netObjectType.StartsWith(ExchangeDatabaseCopyPrefix))
					return ExchangeDatabaseCopyEntity;
				else if (netObjectType.StartsWith(ExchangeMailboxPrefix))
					return ExchangeMailboxEntity;
				else if (netObjectType.StartsWith(IisApplicationPoolPrefix))
					return IisApplicationPoolEntity;
			}

			// Unknown, null or empty input gives an empty string, not null.
			return string.Empty;
		}

		/// <summary>
		/// Generates a .NetObject for a node
		/// </summary>
		/// <param name="nodeID">The node's ID</param>
		/// <returns>the .NetObject</returns>
		public static string GetNetObjectForNode(int nodeID)
		{
			return Node + nodeID.ToString();
		}

		/// <summary>
		/// Generates a .NetObject for an interface
		/// </summary>
		/// <param name="interfaceID">The interface's ID</param>
		/// <returns>the .NetObject</returns>
		public static string GetNetObjectForInterface(int interfaceID)
		{
			return Interface + interfaceID.ToString();
		}

		/// <summary>
		/// Generates a .NetObject for an application
		/// </summary>
		/// <param name="applicationID">The application's ID</param>
		/// <returns>the .NetObject</returns>
		public static string GetNetObjectForApplication(int applicationID)
		{
			return Application + applicationID.ToString();
		}

		/// <summary>
		/// Helper method to answer if a string is a net object for a node
		/// </summary>
		/// <param name="netObjectID">The netObjectId to check</param>
		/// <returns>treu if the netObjectID is a node; otherwise, false</returns>
		public static bool IsNodeNetObject(string netObjectID)
		{
			return !string.IsNullOrEmpty(netObjectID) && netObjectID.ToUpperInvariant().StartsWith(NetObjectHelper.Node);
		}

		/// <summary>
		/// Helper method to answer if a string is a net object for an interface
		/// </summary>
		/// <param name="netObjectID">The netObjectId to check</param>
		/// <returns>treu if the netObjectID is an interface; otherwise, false</returns>
		public static bool IsInterfaceNetObject(string netObjectID)
		{
			return !string.IsNullOrEmpty(netObjectID) && netObjectID.ToUpperInvariant().StartsWith(NetObjectHelper.Interface);
		}

		/// <summary>
		/// Helper method to answer if a string is a net object for an volume
		/// </summary>
		/// <param name="netObjectID">The netObjectId to check</param>
		/// <returns>treu if the netObjectID is a volume; otherwise, false</returns>
		public static bool IsVolumeNetObject(string netObjectID)
		{
			return !string.IsNullOrEmpty(netObjectID) && netObjectID.ToUpperInvariant().StartsWith(NetObjectHelper.Volume);
		}

		/// <summary>
		/// Helper method to answer if a string is a net object for an container
		/// </summary>
		/// <param name="netObjectID">The netObjectId to check</param>
		/// <returns>treu if the netObjectID is a container; otherwise, false</returns>
		public static bool IsContainerNetObject(string netObjectID)
		{
			return !string.IsNullOrEmpty(netObjectID) && netObjectID.ToUpperInvariant().StartsWith(NetObjectHelper.Container);
		}

		/// <summary>
		/// Helper method to answer if a string is a net object for an application
		/// </summary>
		/// <param name="netObjectID">The netObjectId to check</param>
		/// <returns>treu if the netObjectID is an application; otherwise, false</returns>
		public static bool IsApplicationNetObject(string netObjectID)
		{
			return !string.IsNullOrEmpty(netObjectID) && netObjectID.ToUpperInvariant().StartsWith(NetObjectHelper.Application);
		}

        public static string[] ParseNetObject(string netobjectid)
        {
            if (string.IsNullOrEmpty(netobjectid)) throw new ArgumentException("netobjectid cannot be empty or null");

            // "AA:5:N:3" splits into four parts (an application on a node); "N:3" splits into two.
            // Other part counts are rejected.
            var netObjectIdSplit = netobjectid.Split(':');
            // There are 2 valid netobject forms:
            // <type> : <id>
            // AA : <appid> : N : <nodeid>
            if (netObjectIdSplit.Length != 2 && netObjectIdSplit.Length != 4)
            {
                throw new ArgumentException("Unable to split netobject to prefix:suffix form.");
            }
            return netObjectIdSplit;
        }

        static SwisEntityHelper CreateSwisEntityHelper()
        {
            var pool = SwisConnectionProxyPool.GetCreator();
            return new SwisEntityHelper(pool);
        }

        /// <summary>
        /// Lazy with the default thread-safe mode, so all threads share one helper, created on the
        /// first lookup of an unlisted entity.
        /// </summary>
        static Lazy<ISwisEntityHelper> _ownSwisEntityHelper = new Lazy<ISwisEntityHelper>(CreateSwisEntityHelper);

        /// <summary>
        /// Checks if the .NetObject has 4 letter long prefix, such as ABXA or ABSD
        /// </summary>
        /// <param name="netObject">The .NetObject's name, which has to be determined if it's a special prepended one or not</param>
        /// <returns>True whether the parameter is a .NetObject having specific 4 letter long prefix, otherwise False</returns>
        private static bool IsAppInsight4LettersLongPrefix(string netObject)
        {
            return netObject.StartsWith(ExchangeApplicationPrefix) ||
                   netObject.StartsWith(IisApplicationPrefix) ||
                   netObject.StartsWith(SqlApplicationPrefix) ||
                   netObject.StartsWith(IisApplicationPoolPrefix) ||
                   netObject.StartsWith(ExchangeDatabasePrefix) ||
                   netObject.StartsWith(SqlDatabasePrefix);
        }

        /// <summary>
        /// Checks if the .NetObject has 5 letter long prefix, such as ABXDC or ABXMB
        /// </summary>
        /// <param name="netObject">The .NetObject's name, which has to be determined if it's a special prepended one or not</param>
        /// <returns>True whether the parameter is a .NetObject having specific 5 letter long prefix, otherwise False</returns>
        private static bool IsAppInsight5LettersLongPrefix(string netObject)
        {
            return netObject.StartsWith(ExchangeDatabaseCopyPrefix) || netObject.StartsWith(ExchangeMailboxPrefix);
        }
	}

	/// <summary>
	/// Provides .NetObjectKey for passed netObject and ID values nased on NetObjectTypeMgr XML configuration file.
	/// </summary>
	public class NetObjectKeyResolver : INetObjectKeyResolver
	{
		private readonly NetObjectTypeMgr netObjectTypeMgr;

		/// <summary>
		/// Initializes new instance of <seealso cref="NetObjectKeyResolver"/>
		/// </summary>
		public NetObjectKeyResolver() : this(new NetObjectTypeMgr())
		{
		}

		internal NetObjectKeyResolver(NetObjectTypeMgr netObjectTypeMgr)
		{
			this.netObjectTypeMgr = netObjectTypeMgr;
		}

		/// <summary>
		/// Returns <seealso cref="NetObjectKey"/> for given <paramref name="netObject"/> with <paramref name="key"/> mapping.
		/// </summary>
		public NetObjectKey GetNetObjectKey(string netObject, object key)
		{
			// Gives null when no row matches the key.
			return GetNetObjectKeyBatch(netObject, new[] {key}).SelectMany(x => x).FirstOrDefault();
		}

		/// <summary>
		/// Performs multiple lookups returning <seealso cref="ILookup{TKey,TElement}"/> with actual key (of length of <paramref name="keys"/> at maximum).
		/// </summary>
		public ILookup<object, NetObjectKey> GetNetObjectKeyBatch(string netObject, object[] keys)
		{
			// we are skipping database here, because single id is already translated;
			var type = netObjectTypeMgr.GetNetObjectType(netObject);
			// A type with a single key column (or none) needs no query, because each key already
			// is the id. The lookup then holds one entry per key, duplicates included.
			if (String.IsNullOrEmpty(type.IDFields) || String.Equals(type.IDField, type.IDFields, StringComparison.Ordinal))
			{
				// key == (object) id
				return keys.ToLookup(k => k, v => new NetObjectKey(v));
			}

			// For key fields A,B this gives "[A] as ID0, [B] as ID1". The row's first column is
			// the lookup key, and the ID columns in order form the NetObjectKey.
			var columns = string.Join(", ", type.IDFieldsArray.Select((kf, i) => string.Format("[{0}] as ID{1}", kf, i)));

			// One parameter per key (@key0, @key1, ...). An empty keys array produces "IN ()",
			// which SQL Server rejects.
			var keyParameters = keys.Select((k, i) => "@key" + i).ToArray();
			using (var cmd = SqlHelper.GetTextCommand(string.Format("SELECT [{0}] AS ID, {1} FROM [dbo].[{2}] WHERE [{3}] IN ({4})", type.IDField, columns, type.Table, type.IDField, string.Join(",", keyParameters))))
			{
				for (int i = 0; i < keys.Length; i++)
					cmd.Parameters.AddWithValue(keyParameters[i], keys[i].ToString());

				return SqlHelper.ExecuteDataTable(cmd)
					.Rows
					.Cast<DataRow>()
					.Select(row => new
					{
						Key = row.ItemArray[0],
						Value = new NetObjectKey(row.ItemArray.Skip(1).Select(x => x == DBNull.Value ? null : x).ToArray())
					})
					.ToLookup(k => k.Key, v => v.Value);
			}
		}
	}

	/// <summary>
	/// Exceptions used in NetObjectFactory
	/// </summary>
	public class NetObjectNotFoundException : ValteMex.Orion.Common.SWException
	{
		private const string ENMgs = "Object {0} was not found in the database.";

		public NetObjectNotFoundException()
		{ }

		public NetObjectNotFoundException(string exceptionMessage)
			: base(exceptionMessage)
		{ }

		public NetObjectNotFoundException(string exceptionMessage, string localizedExceptionMessage)
			: base(exceptionMessage, localizedExceptionMessage)
		{ }

		public NetObjectNotFoundException(string exceptionMessage, Exception innerException)
			: base(exceptionMessage, innerException)
		{ }

		protected NetObjectNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			:
			base(info, context)
		{ }

		/// <summary>
		/// The first argument builds the English message and the second the localized one; both use
		/// the same placeholder text.
		/// </summary>
		public NetObjectNotFoundException(int id)
			: base(string.Format(ENMgs, id), string.Format(Strings.Resources.LIBCODE_LF0_1, id))
		{ }

		public NetObjectNotFoundException(string netObjectType, int id)
			: base(string.Format(ENMgs, String.Format("{0}:{1}", netObjectType, id)), string.Format(Strings.Resources.LIBCODE_LF0_1, String.Format("{0}:{1}", netObjectType, id)))
		{ }

		/// <summary>
		/// Ids are joined with ':', so ("AA", {"5","3"}) names the object "AA:5:3".
		/// </summary>
		public NetObjectNotFoundException(string netObjectType, string[] ids)
			: base(string.Format(ENMgs, String.Format("{0}:{1}", netObjectType, String.Join(":", ids))), string.Format(Strings.Resources.LIBCODE_LF0_1, String.Format("{0}:{1}", netObjectType, String.Join(":", ids))))
		{ }
	}
}
