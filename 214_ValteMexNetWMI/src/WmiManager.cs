using System;
using System.Data;
using System.Management;

namespace ValteMex.Net.WMI
{
    /// <summary>
    /// Runs a WMI request and returns its rows as a data reader, one column per selected property.
    /// A failure to connect or query is thrown as a <see cref="WmiException"/>.
    /// </summary>
    public class WmiManager
    {
        public IDataReader Query(WmiRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));

            var options = new ConnectionOptions();
            if (request.Credential != null && !string.IsNullOrEmpty(request.Credential.UserName))
            {
                options.Username = string.IsNullOrEmpty(request.Credential.Domain)
                    ? request.Credential.UserName
                    : request.Credential.Domain + "\\" + request.Credential.UserName;
                options.Password = request.Credential.Password;
            }

            var table = new DataTable();
            try
            {
                var scope = new ManagementScope(string.Format(@"\\{0}\{1}", request.TargetComputer, request.RootNamespace), options);
                scope.Connect();
                using (var searcher = new ManagementObjectSearcher(scope, request.ObjectQuery))
                using (var results = searcher.Get())
                {
                    foreach (ManagementBaseObject item in results)
                    {
                        var row = table.NewRow();
                        foreach (var property in item.Properties)
                        {
                            if (!table.Columns.Contains(property.Name))
                                table.Columns.Add(property.Name, typeof(object));
                            row[property.Name] = property.Value ?? DBNull.Value;
                        }
                        table.Rows.Add(row);
                    }
                }
            }
            catch (ManagementException ex)
            {
                throw new WmiException(request.TargetComputer, ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new WmiException(request.TargetComputer, ex);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                throw new WmiException(request.TargetComputer, ex);
            }

            return table.CreateDataReader();
        }
    }
}
