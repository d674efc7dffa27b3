using System;
using System.Data;
using System.Management;
using System.Net;
using System.Threading;

namespace ValteMex.Net.WMI
{
    /// <summary>
    /// Builds WQL select queries.
    /// </summary>
    public static class WmiQueryBuilder
    {
        public static SelectQuery GetSelectQuery(string className, string[] properties)
        {
            return new SelectQuery(className, null, properties);
        }

        /// <summary>
        /// Adds the condition to the query's where clause with AND.
        /// </summary>
        public static void AddCondition(SelectQuery query, string condition)
        {
            query.Condition = string.IsNullOrEmpty(query.Condition) ? condition : string.Format("({0}) AND ({1})", query.Condition, condition);
        }
    }

    /// <summary>
    /// One WMI query against a host: its namespace and the account to connect with.
    /// </summary>
    public class WmiRequest
    {
        public WmiRequest()
        {
            RootNamespace = @"root\cimv2";
        }

        public string TargetComputer { get; set; }
        public string RootNamespace { get; set; }
        public ObjectQuery ObjectQuery { get; set; }
        public NetworkCredential Credential { get; set; }
        public int Retries { get; set; }
        public int RetryInterval { get; set; }
    }

    /// <summary>
    /// Runs WMI queries through System.Management and hands the rows back as a data reader whose
    /// columns are the selected properties. A failure is retried Retries times and then thrown as
    /// the WmiExceptionBase of its kind.
    /// </summary>
    public class WmiManager
    {
        public IDataReader Query(WmiRequest request)
        {
            int attempt = 0;
            while (true)
            {
                try
                {
                    return QueryOnce(request);
                }
                catch (Exception ex) when (ex is ManagementException || ex is System.Runtime.InteropServices.COMException ||
                                           ex is UnauthorizedAccessException || ex is NotImplementedException)
                {
                    if (attempt >= request.Retries)
                        throw WmiExceptionBase.From(request.TargetComputer, ex);
                }
                attempt++;
                Thread.Sleep(request.RetryInterval);
            }
        }

        private static IDataReader QueryOnce(WmiRequest request)
        {
            var options = new ConnectionOptions();
            if (request.Credential != null && !string.IsNullOrEmpty(request.Credential.UserName))
            {
                options.Username = string.IsNullOrEmpty(request.Credential.Domain)
                    ? request.Credential.UserName
                    : request.Credential.Domain + "\\" + request.Credential.UserName;
                options.Password = request.Credential.Password;
            }
            var scope = new ManagementScope(string.Format(@"\\{0}\{1}", request.TargetComputer, request.RootNamespace), options);
            scope.Connect();

            var table = new DataTable();
            var select = request.ObjectQuery as SelectQuery;
            if (select != null)
            {
                foreach (string property in select.SelectedProperties)
                {
                    table.Columns.Add(property, typeof(object));
                }
            }
            using (var searcher = new ManagementObjectSearcher(scope, request.ObjectQuery))
            using (var objects = searcher.Get())
            {
                foreach (ManagementBaseObject item in objects)
                {
                    var row = table.NewRow();
                    foreach (DataColumn column in table.Columns)
                    {
                        row[column] = item[column.ColumnName] ?? DBNull.Value;
                    }
                    table.Rows.Add(row);
                }
            }
            return table.CreateDataReader();
        }
    }
}
