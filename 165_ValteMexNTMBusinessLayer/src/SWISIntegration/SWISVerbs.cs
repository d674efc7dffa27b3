/*
 * Calls the file verbs of "Orion.MapStudioFiles" (InsertFile, UpdateFile, DeleteFile and
 * LockFileTable) on the Context proxy of a shared SWISConnection. Each method checks its
 * arguments, then runs a delegate that packs the values in a fixed positional order with the one
 * ProxyMarshalHelper, invokes the verb and converts the returned element to the expected type.
 * When the call throws CommunicationException, the context is rebuilt with CheckConnection(true)
 * and the delegate runs once more. A second CommunicationException is logged as fatal, and a
 * default value is returned instead: an empty string, 0 or null. Because one packer buffer serves
 * every call, calls on one instance must not overlap.
 */
using System;
using System.Data;
using System.ServiceModel;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Logging;

namespace ValteMex.NTM.BusinessLayer.SWISIntegration
{
    public class SWISVerbs
    {
        private static readonly Log Log = new Log();

        private SWISConnection connection;

        /// <summary>
        /// Shared buffer for every verb call of this instance; each call starts by resetting it
        /// with ArgsStart.
        /// </summary>
        private readonly ProxyMarshalHelper packer = new ProxyMarshalHelper();

        public SWISVerbs(SWISConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Returns the identifier that InsertFile produces, or an empty string when both attempts
        /// fail with CommunicationException.
        /// </summary>
        public string InsertFile(string fileName, string owner, int fileType, byte[] content, DateTime timeStamp)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }
            if (string.IsNullOrEmpty(owner))
            {
                throw new ArgumentNullException("owner");
            }
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }
            // An empty array is rejected with the same exception type as null.
            if (content.Length == 0)
            {
                throw new ArgumentNullException("content", "Parameter content cannot have 0 length!");
            }

            // The arguments are packed inside the delegate, so the retry repacks them from a clean
            // buffer instead of sending half-written XML.
            Func<string> identifierRetriever = () =>
            {
                packer.ArgsStart();
                // The verb receives its arguments only by position, so this order (name, content,
                // owner, type, time) is the contract.
                packer.ArgsAdd(typeof(string), fileName);
                packer.ArgsAdd(typeof(byte[]), content);
                packer.ArgsAdd(typeof(string), owner);
                packer.ArgsAdd(typeof(int), fileType);
                // ToUniversalTime converts Local and Unspecified values from local time and leaves
                // Utc values unchanged.
                packer.ArgsAdd(typeof(DateTime), timeStamp.ToUniversalTime());

                // A null result element becomes a null string.
                return (string)packer.RetConvert(typeof(string), connection.GetConnection().Proxy.Invoke("Orion.MapStudioFiles", "InsertFile", packer.ArgsEnd()));
            };

            var result = string.Empty;

            try
            {
                result = identifierRetriever();
            }
            catch (CommunicationException e)
            {
                Log.Error("Connection state is open but query failed. Will try to reconnect.", e);
                connection.CheckConnection(true);

                try
                {
                    result = identifierRetriever();
                }
                catch (CommunicationException ex)
                {
                    Log.Fatal("Connection is in faulted state", ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the verb's int result, or 0 when both attempts fail; here fileName may be empty
        /// and only null is rejected.
        /// </summary>
        public int UpdateFile(string fileId, string fileName, byte[] content, string updater, string computerName, DateTime timeStamp)
        {
            if (fileId == null)
            {
                throw new ArgumentNullException("fileId");
            }
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            if (updater == null)
            {
                throw new ArgumentNullException("updater");
            }
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }
            if (content.Length == 0)
            {
                throw new ArgumentNullException("content", "Parameter content cannot have 0 length!");
            }

            Func<int> identifierRetriever = () =>
            {
                packer.ArgsStart();
                packer.ArgsAdd(typeof(string), fileId);
                packer.ArgsAdd(typeof(string), fileName);
                packer.ArgsAdd(typeof(byte[]), content);
                packer.ArgsAdd(typeof(string), updater);
                // In this verb the time comes before computerName, unlike the order used by
                // LockFile.
                packer.ArgsAdd(typeof(DateTime), timeStamp.ToUniversalTime());
                packer.ArgsAdd(typeof(string), computerName);


                // Unboxing a null result to int would throw NullReferenceException, which the
                // catch blocks below do not handle.
                return (int)packer.RetConvert(typeof(int), connection.GetConnection().Proxy.Invoke("Orion.MapStudioFiles", "UpdateFile", packer.ArgsEnd()));
            };

            var result = 0;

            try
            {
                result = identifierRetriever();
            }
            catch (CommunicationException e)
            {
                Log.Error("Connection state is open but query failed. Will try to reconnect.", e);
                connection.CheckConnection(true);

                try
                {
                    result = identifierRetriever();
                }
                catch (CommunicationException ex)
                {
                    Log.Fatal("Connection is in faulted state", ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the verb's int result, or 0 when both attempts fail; a null computerName fails
        /// in ArgsAdd.
        /// </summary>
        public int DeleteFile(string fileId, string deleter, string computerName)
        {
            if (fileId == null)
            {
                throw new ArgumentNullException("fileId");
            }
            if (deleter == null)
            {
                throw new ArgumentNullException("deleter");
            }

            connection.CheckConnection(false);

            Func<int> identifierRetriever = () =>
            {
                packer.ArgsStart();
                packer.ArgsAdd(typeof(string), fileId);
                packer.ArgsAdd(typeof(string), deleter);
                packer.ArgsAdd(typeof(string), computerName);

                return (int)packer.RetConvert(typeof(int), connection.GetConnection().Proxy.Invoke("Orion.MapStudioFiles", "DeleteFile", packer.ArgsEnd()));
            };

            var result = 0;

            try
            {
                result = identifierRetriever();
            }
            catch (CommunicationException e)
            {
                Log.Error("Connection state is open but query failed. Will try to reconnect.", e);
                connection.CheckConnection(true);

                try
                {
                    result = identifierRetriever();
                }
                catch (CommunicationException ex)
                {
                    Log.Fatal("Connection is in faulted state", ex);
                }
            }

            return result;
        }
        /// <summary>
        /// Returns the table that LockFileTable yields, or null when both attempts fail; the bool
        /// locked is sent as the last argument.
        /// </summary>
        public DataTable LockFile(string fileId, string locker, string computerName, DateTime lockDate, bool locked)
        {
            if (fileId == null)
            {
                throw new ArgumentNullException("fileId");
            }
            if (locker == null)
            {
                throw new ArgumentNullException("locker");
            }

            connection.CheckConnection(false);

            Func<DataTable> identifierRetriever = () =>
            {
                packer.ArgsStart();
                packer.ArgsAdd(typeof(string), fileId);
                packer.ArgsAdd(typeof(string), locker);
                // Unlike the other verbs, lockDate is sent as given, without converting it to UTC.
                packer.ArgsAdd(typeof(DateTime), lockDate);
                packer.ArgsAdd(typeof(string), computerName);
                packer.ArgsAdd(typeof(bool), locked);

                return (DataTable)packer.RetConvert(typeof(DataTable), connection.GetConnection().Proxy.Invoke("Orion.MapStudioFiles", "LockFileTable", packer.ArgsEnd()));
            };

            DataTable result = null;

            try
            {
                result = identifierRetriever();
            }
            catch (CommunicationException e)
            {
                Log.Error("Connection state is open but query failed. Will try to reconnect.", e);
                connection.CheckConnection(true);

                try
                {
                    result = identifierRetriever();
                }
                catch (CommunicationException ex)
                {
                    Log.Fatal("Connection is in faulted state", ex);
                }
            }

            return result;
        }
    }
}
