/*
 * Holds connection properties, remembers its separators so it can write the collection back out as
 * text, and tests that text by opening a SQL Server connection. ToFullString builds the string
 * from the property descriptors; Test uses it and reports the outcome in a message box instead of
 * throwing.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using Microsoft.VisualStudio.Data;
using ValteMex.DatabaseConnectionStringBuilder.Localization;

namespace ValteMex.DatabaseConnectionStringBuilder.Classes
{
    class SwDataConnectionProperties : DataConnectionProperties
    {
        /// <summary>
        /// Kept here because the base class receives the separators, but ToFullString needs them to
        /// rebuild the text.
        /// </summary>
        private readonly char valueSeparator;
        private readonly char entrySeparator;

        public SwDataConnectionProperties(IComparer propertyNameComparer, char propertyNameValueSeparator, char propertyEntrySeparator)
            : base(propertyNameComparer, propertyNameValueSeparator, propertyEntrySeparator)
        {
            valueSeparator = propertyNameValueSeparator;
            entrySeparator = propertyEntrySeparator;
        }

        public override string ToFullString()
        {
            var sb = new StringBuilder();

            foreach (PropertyDescriptor descriptor in GetProperties())
            {
                // IsExtensible and IsComplete show up among the descriptors but are settings of
                // this object, not connection keys. Every entry ends with the entry separator, so
                // with '=' and ';' a server entry is written as "Data Source=srv;", trailing
                // semicolon included.
                if (descriptor.Name != nameof(IsExtensible) && descriptor.Name != nameof(IsComplete))
                    sb.Append(descriptor.Name + valueSeparator + GetValueAsString(descriptor.Name) + entrySeparator);
            }

            return sb.ToString();
        }

        public override void Test()
        {
            // The base Test runs first; if it throws, no connection is attempted and the exception
            // reaches the caller.
            base.Test();

            var conn = new SqlConnection(ToFullString());

            try
            {
                conn.Open();

                MessageBox.Show(ValteMex.DatabaseConnectionStringBuilder.Localization.LocalizedString.GetString("Test_connection_succeeded"),
                    ValteMex.DatabaseConnectionStringBuilder.Localization.LocalizedString.GetString("Connection_String_Editor"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                    ValteMex.DatabaseConnectionStringBuilder.Localization.LocalizedString.GetString("Connection_String_Editor"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (conn.State == System.Data.ConnectionState.Open)
                    conn.Close();
            }
        }
    }
}
