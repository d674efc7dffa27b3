using System;

namespace ValteMex.Administration.Utils.System.Management
{
    /// <summary>
    /// Represents an instance of management object.
    /// </summary>
    public interface IManagementObject : IDisposable
    {
        object GetPropertyValue(string propertyName);

        object InvokeMethod(string methodName, params object[] args);
    }
}
