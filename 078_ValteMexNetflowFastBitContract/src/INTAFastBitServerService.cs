/*
 * WCF service contract for the FastBit server. It covers streamed queries, row appends and queued
 * updates, retention settings, schema and string-id lookups, and named system commands. It also
 * covers backup, restore and migration, storage size and disk-space checks, maintenance, and a
 * health status. The contract extends IDisposable as well. Several operations return extra results
 * through out parameters, which WCF sends back in the reply together with the return value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Channels;


namespace ValteMex.Netflow.FastBit.Contract
{
    /// <summary>
    /// The serializer needs these known types to handle values declared only as Array or object,
    /// such as the Array[] columns of AppendData and the object inside UpdateData tuples; an
    /// unlisted runtime type fails to serialize.
    /// </summary>
    [ServiceKnownType(typeof(sbyte[]))]
    [ServiceKnownType(typeof(string[]))]
    [ServiceKnownType(typeof(byte[]))]
    [ServiceKnownType(typeof(short[]))]
    [ServiceKnownType(typeof(ushort[]))]
    [ServiceKnownType(typeof(int[]))]
    [ServiceKnownType(typeof(uint[]))]
    [ServiceKnownType(typeof(long[]))]
    [ServiceKnownType(typeof(ulong[]))]
    [ServiceKnownType(typeof(float[]))]
    [ServiceKnownType(typeof(double[]))]
    [ServiceKnownType(typeof(DataTable))]
    [ServiceKnownType(typeof(FastBitSerializableQuery))]
    [ServiceKnownType(typeof(FBQueryRequest))]
    [ServiceKnownType(typeof(FastbitUpdateOperator))]
    [ServiceKnownType(typeof(FastbitBackupTransaction))]
    [ServiceContract]
    public interface INTAFastBitServerService : IDisposable
    {
        /// <summary>
        /// Returns a raw Message instead of a typed result, so the reply body is not bound to a
        /// data contract. ReplyAction fixes the reply's action header, and the query itself travels
        /// in the request's message header.
        /// </summary>
        [OperationContract(ReplyAction = "StreamedQueryDataExt")]
        Message QueryDataExt(FBQueryRequest query);

        /// <summary>
        /// Column names and their data arrive as separate parallel arrays. Each element of data is
        /// an Array whose element type must be one of the known array types listed above.
        /// </summary>
        [OperationContract]
        void AppendData(string tableName, string[] columnNames, Array[] data, int offset, int length, bool lowPriority);

        /// <summary>
        /// Each outer tuple holds two strings and an array of inner tuples. Each inner tuple holds
        /// a string, an object value that must be a known type, and the operator to apply.
        /// </summary>
        [OperationContract]
        void UpdateData(Guid transactionId,Tuple<string, string,Tuple<string,object,FastbitUpdateOperator>[]>[] serializableData,int updateType,Guid productId,string details); 

        [OperationContract]
        int GetUpdateQueueLength();

        [OperationContract]
        bool IsUpdateQueueEmpty();

        [OperationContract]
        void SetRetentionForTimeNodePartitionedTable(string tableName, TimeSpan retentionPeriod);

        [OperationContract]
        void SetRetentionForVersionPartitionedTable(string tableName, int versions);

        [OperationContract]
        bool TestConnection();

        [OperationContract]
        Dictionary<string, Dictionary<string, string>> GetDatabaseSchema();

        [OperationContract]
        uint[] ResolveStringIds(string[] strings);

        [OperationContract]
        IEnumerable<FastBitSysCommandInfo> GetSystemCommandsList();

        [OperationContract]
        DataTable ExecuteSystemCommand(string commandName,
            string[] textParameters, string whereCondition, string orderBy);
        
        [OperationContract]
        void TruncateTable(string tableName);

        [OperationContract]
        int PerformBackup(string directory, int retention);

        [OperationContract]
        string GetBackupDirectory();

        [OperationContract]
        long GetNetFlowStorageSize();

        [OperationContract]
        int GetCountOfStoredFlowStorageDays();

        /// <summary>
        /// The bool result and the transaction details both come back in one reply through the out
        /// parameter.
        /// </summary>
        [OperationContract]
        bool GetBackupTransactionInformation(int transactionId, out FastbitBackupTransaction transaction, bool includeAffectedFiles);

        [OperationContract]
        void CloseBackup(int transactionId);

        [OperationContract]
        void InterruptMigration(int transactionId);

        [OperationContract]
        int PerformRestore(string backupsDirectory, string destinationDbDirectory,DateTime firstDay,DateTime lastDay);

        [OperationContract]
        int PerformMigration(string destinationDirectory);

        [OperationContract]
        double GetTimeToStoreRow(string tableName);

        [OperationContract]
        int GetServerVersion();

        /// <summary>
        /// size and missing are returned through out parameters alongside the bool result.
        /// </summary>
        [OperationContract]
        bool CheckEnoughDiskSpace(long flows, out long size, out long missing);
        
        [OperationContract]
        void GetDiskSpace(out long totalSize, out long totalFreeSpace);

        [OperationContract]
        void PerformMaintenance();

        [OperationContract]
        bool IsFullyInitialized();

        [OperationContract]
        void SetUpdateTypeMapping(Guid productId, string productName, Dictionary<int, string> updateTypeMapping);

        /// <summary>
        /// Returns a flags value, so several FastBitErrorStates can be combined.
        /// </summary>
        [OperationContract]
        FastBitErrorStates GetFastBitHealtStatus();
    }
}
