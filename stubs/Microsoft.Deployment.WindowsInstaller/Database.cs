// Stands in for the WiX DTF library Microsoft.Deployment.WindowsInstaller (not on NuGet): a
// read-only MSI database opened through the Windows Installer API (msi.dll), with ExecuteScalar.
// Where msi.dll is missing (Linux, Mono) opening a database throws DllNotFoundException.
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Deployment.WindowsInstaller
{
    public class Database : IDisposable
    {
        private IntPtr handle;

        public Database(string filePath)
        {
            // MSIDBOPEN_READONLY is the persist mode 0.
            Check(MsiOpenDatabase(filePath, IntPtr.Zero, out handle));
        }

        /// <summary>
        /// Formats the SQL with the arguments and returns the first field of the first record,
        /// or null when the query gives no record.
        /// </summary>
        public object ExecuteScalar(string sqlFormat, params object[] args)
        {
            string sql = args == null || args.Length == 0 ? sqlFormat : string.Format(CultureInfo.InvariantCulture, sqlFormat, args);
            IntPtr view, record;
            Check(MsiDatabaseOpenView(handle, sql, out view));
            try
            {
                Check(MsiViewExecute(view, IntPtr.Zero));
                if (MsiViewFetch(view, out record) != 0)
                {
                    return null;
                }
                try
                {
                    var value = new StringBuilder(256);
                    int size = value.Capacity;
                    uint result = MsiRecordGetString(record, 1, value, ref size);
                    if (result == ErrorMoreData)
                    {
                        value.Capacity = ++size;
                        result = MsiRecordGetString(record, 1, value, ref size);
                    }
                    Check(result);
                    return value.ToString();
                }
                finally
                {
                    MsiCloseHandle(record);
                }
            }
            finally
            {
                MsiCloseHandle(view);
            }
        }

        public void Dispose()
        {
            if (handle != IntPtr.Zero)
            {
                MsiCloseHandle(handle);
                handle = IntPtr.Zero;
            }
        }

        private const uint ErrorMoreData = 234;

        private static void Check(uint result)
        {
            if (result != 0)
            {
                throw new InvalidOperationException("Windows Installer error " + result.ToString(CultureInfo.InvariantCulture));
            }
        }

        [DllImport("msi.dll", CharSet = CharSet.Unicode, EntryPoint = "MsiOpenDatabaseW")]
        private static extern uint MsiOpenDatabase(string databasePath, IntPtr persist, out IntPtr database);

        [DllImport("msi.dll", CharSet = CharSet.Unicode, EntryPoint = "MsiDatabaseOpenViewW")]
        private static extern uint MsiDatabaseOpenView(IntPtr database, string query, out IntPtr view);

        [DllImport("msi.dll")]
        private static extern uint MsiViewExecute(IntPtr view, IntPtr record);

        [DllImport("msi.dll")]
        private static extern uint MsiViewFetch(IntPtr view, out IntPtr record);

        [DllImport("msi.dll", CharSet = CharSet.Unicode, EntryPoint = "MsiRecordGetStringW")]
        private static extern uint MsiRecordGetString(IntPtr record, int field, StringBuilder value, ref int size);

        [DllImport("msi.dll")]
        private static extern uint MsiCloseHandle(IntPtr handle);
    }
}
