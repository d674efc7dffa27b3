// Stands in for Microsoft.VisualStudio.Data.DataConnectionUIControl of Visual Studio's data
// connection dialog library (not served by NuGet): the user control that edits a
// DataConnectionProperties. Only the members its callers use.
using System;
using System.Windows.Forms;

namespace Microsoft.VisualStudio.Data
{
    public class DataConnectionUIControl : UserControl
    {
        public DataConnectionProperties ConnectionProperties { get; private set; }

        public void Initialize(DataConnectionProperties connectionProperties)
        {
            ConnectionProperties = connectionProperties ?? throw new ArgumentNullException(nameof(connectionProperties));
        }

        /// <summary>
        /// Derived controls copy the properties into their fields; Initialize must come first.
        /// </summary>
        public virtual void LoadProperties()
        {
            if (ConnectionProperties == null)
                throw new InvalidOperationException("The control has not been initialized.");
        }
    }
}
