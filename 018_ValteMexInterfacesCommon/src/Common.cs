using ValteMex.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Text.RegularExpressions;
using ValteMex.Interfaces.Common.Helpers;
using NodeStatus = ValteMex.Orion.Core.Common.OrionObjectStatus;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.ServiceDirectory;
using ValteMex.Internationalization.Exceptions;
using ValteMex.Orion.Common;
using ValteMex.ServiceDirectory.Client.Contract;
using ValteMex.Interfaces.Discovery.Strings;
using ValteMex.Orion.Channels;
using ValteMex.ApiProxyFactory;

 using ValteMex.Orion.Channels.Security;

namespace ValteMex.Interfaces.Common
{
    /// <summary>
    /// Provides methods to simpliyfy parameter checking.
    /// </summary>
    public static class Check
    {
        /// <exclude/>
        public static void NotNull(object objectToCheck, string parameterName)
        {
            if (objectToCheck == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }
    }

    /// <exclude/>
    [DataContract(Name = "InterfacesError", Namespace = "http://schemas.valtemex.com/2008/Interfaces")]
    public class InterfacesError
    {
        /// <exclude/>
        public static ResourceManager Messages;

        /// <exclude/>
        [DataMember(Name = "Result", Order = 1)]
        public InterfacesResultCode result;

        /// <exclude/>
        [DataMember(Name = "ErrorCode", Order = 1)]
        public InterfacesCommonErrorCode code;

        /// <exclude/>
        [DataMember(Name = "Message", Order = 1)]
        public string message;

        /// <exclude/>
        public InterfacesError()
        {

        }

        /// <exclude/>
        public InterfacesError(InterfacesCommonErrorCode code, InterfacesResultCode result, params object[] args)
        {
            this.code = code;
            this.result = result;
            string format = Messages.GetString("strErr" + code.ToString());
            message = String.Format(format, args);
        }
    }

    /// <exclude/>
    [DataContract(Name = "InterfacesResult", Namespace = "http://schemas.valtemex.com/2008/Interfaces")]
    public class InterfacesResult
    {
        /// <exclude/>
        [DataMember(Name = "Result", Order = 1)]
        public InterfacesResultCode Result;

        /// <exclude/>
        [DataMember(Name = "Errors", Order = 1)]
        public List<InterfacesError> Errors = new List<InterfacesError>();

        /// <exclude/>
        public InterfacesResult()
        {

        }

        /// <exclude/>
        public InterfacesResult(InterfacesResultCode Result)
        {
            this.Result = Result;
        }

        /// <exclude/>
        public static InterfacesResult Success()
        {
            return new InterfacesResult(InterfacesResultCode.Ok);
        }

        /// <exclude/>
        public void AddError(InterfacesResultCode result, InterfacesCommonErrorCode code, params object[] args)
        {
            InterfacesError interfacesException = new InterfacesError(code, result, args);
            if (Result < result)
            {
                Result = result;
            }
            Errors.Add(interfacesException);
        }

        /// <exclude/>
        public bool HasError(InterfacesCommonErrorCode Code)
        {
            foreach (InterfacesError error in Errors)
            {
                if (error.code == Code)
                {
                    return true;
                }
            }
            return false;
        }

        /// <exclude/>
        public string GetFullErrorText()
        {
            if (Errors == null)
            {
                return "";
            }

            string result = "";
            for (int i = 0; i < Errors.Count; i++)
            {
                result += Errors[i].message + "\r\n";
            }
            return result;
        }

        /// <exclude/>
        public string GetFullErrorHtml()
        {
            if (Errors == null)
            {
                return "";
            }

            string result = "";
            for (int i = 0; i < Errors.Count; i++)
            {
                result += Errors[i].message + @"<br />";
            }

            return result;
        }
    }

    /// <exclude/>
    public class Constants
    {
        /// <exclude/>
        public const string REMAP_POLLER_NAME = "N.Remap.SNMP";
        
        /// <exclude/>
        public const string NETSCREEN_REMAP_POLLER_NAME = "N.Remap.SNMP.NetScreen";

        /// <exclude/>
        public const string APRESIA_REMAP_POLLER_NAME = "N.Remap.SNMP.Apresia";

        /// <exclude/>
        public const string F5_REMAP_POLLER_NAME = "N.Remap.SNMP.F5";
        
        /// <exclude/>
        public const string POLLERS_PROPERTY = "Pollers";

        /// <exclude/>
        public const string NETOBJECTTYPE_SNMP = "I";

        /// <exclude/>
        public const string NETOBJECTTYPE_WMI = "IW";

        /// <exclude/>
        public const string WMI_REMAP_POLLER_PREFIX = "N.Remap.WMI.";

        /// <exclude/>
        public const string UnDPStatisticsProperty = "UnDPStatistics";

        /// <exclude/>
        public static string EnableSnmpConfigurationKey = "Interfaces.SNMP.Enable";

        /// <exclude/>
        public static string EnableSnmpConfigurationOneTimeJobKey = "Interfaces.SNMP.Enable.OneTimeJob";

        /// <exclude/>
        public static string EnableWmiConfigurationKey = "Interfaces.WMI.Enable";
    }

    /// <exclude/>
    public static class InterfacesHelper
    {
        private static readonly Log log = new Log();
        
        public static readonly int NetScreenIfType = 53;

        public static readonly int F5IfType = 555;

        /// <exclude/>
        public static readonly string dotSeparator = "·";

        /// <exclude/>
        public static readonly string dashSeparator = "-";

        /// <exclude/>
        public static readonly string portFormatPattern = "^(\\d+/)+\\d+$";

        public static class SeverityValue
        {
            /// <exclude />
            public const int Down = 1000;

            /// <exclude />
            public const int Unknown = 1;

            /// <exclude />
            public const int Warning = 1;
        }

        public static string GetCaption(string interfaceName, string interfaceAlias, string ifName)
        {
            if (!string.IsNullOrEmpty(ifName) && Regex.Match(ifName, portFormatPattern, RegexOptions.Compiled).Success)
            {
                return string.Format(Resources.NPMLIBCODE_LF0_13, ifName, dotSeparator, !string.IsNullOrEmpty(interfaceAlias) ? interfaceAlias : interfaceName);
            }

            if (!string.IsNullOrEmpty(interfaceAlias))
            {
                if (string.IsNullOrEmpty(interfaceName))
                {
                    return interfaceAlias; 
                }
                return string.Format("{0} {1} {2}", interfaceName, dotSeparator, interfaceAlias);
            }

            if (!string.IsNullOrEmpty(ifName))
            {
                if (!string.IsNullOrEmpty(interfaceName))
                {
                    if (!interfaceName.Equals(ifName) && !interfaceName.Replace(" ", string.Empty).Trim().Equals(ifName.Replace(dashSeparator, string.Empty).Trim(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        return string.Format("{0} {1} {2}", interfaceName, dashSeparator, ifName);
                    }
                }
                else
                {
                    return ifName;
                }
            }

            // fallback to Interface name
            return interfaceName;
        }

        public static string GetFullName(string nodeCaption, string interfaceCaption)
        {
            if (nodeCaption == null)
            {
                throw new ArgumentNullException("nodeCaption");
            }

            if (interfaceCaption == null)
            {
                throw new ArgumentNullException("interfaceCaption");
            }

            return string.Format("{0} {1} {2}", nodeCaption, dashSeparator, interfaceCaption);
        }

        /// <summary>
        /// Converts an interface status given as a number to a severity
        /// </summary>
        /// <param name="status">Interface status</param>
        /// <returns>Interface severity</returns>
        public static int InterfaceStatusIntToSeverity(int status)
        {
            return InterfaceStatusToSeverity((NodeStatus)status);
        }

        /// <summary>
        /// Converts an interface status to a severity
        /// </summary>
        /// <param name="status">Interface status</param>
        /// <returns>Interface severity</returns>
        public static int InterfaceStatusToSeverity(NodeStatus status)
        {
            switch (status)
            {
                case NodeStatus.Down:
                    return SeverityValue.Down;

                case NodeStatus.Unknown:
                case NodeStatus.Warning:
                    return SeverityValue.Unknown;

                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// A helper class used to check hosts and devices
    /// </summary>
    public static class HostHelper
    {
        private static readonly string ApresiaDevices = ConfigSettingHelper.GetString("AppresiaDevices", @"^1\.3\.6\.1\.4\.1\.278\.1\.27\..*$");

        /// <summary>
        /// A method to check if the device belongs to buggy devices
        /// </summary>
        /// <param name="sysObjectId">Node's sysObjectID</param>
        /// <returns>Result of the check</returns>
        public static bool IsBuggyAppresia(string sysObjectId)
        {
            if (String.IsNullOrEmpty(sysObjectId))
            {
                throw new ArgumentNullException("sysObjectId");
            }

            var appRegEx = new Regex(ApresiaDevices);

            if (appRegEx.Match(sysObjectId).Success)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Describes wheter specified host is local
        /// </summary>
        /// <param name="hostName">Hostname</param>
        /// <returns>True if specified host is local</returns>
        public static bool IsLocal(string hostName)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException("hostName");
            }

            if (hostName.Length == 0)
            {
                throw new ArgumentException("host name is empty", "hostName");
            }

            IPAddress[] specHostAdresses;
            try
            {
                specHostAdresses = Dns.GetHostAddresses(hostName);
            }
            catch (SocketException e)
            {
                if (e.ErrorCode == (int)SocketError.HostNotFound)
                {
                    // GetHostAddresses may report that a valid hostname could not be resolved
                    return false;
                }
                else
                {
                    throw;
                }
            }

            IPAddress[] localHostAdresses = Dns.GetHostAddresses(String.Empty);

            foreach (var specHostAddress in specHostAdresses)
            {
                if (IPAddress.IsLoopback(specHostAddress))
                {
                    return true;
                }

                foreach (var localHostAddress in localHostAdresses)
                {
                        if (specHostAddress.Equals(localHostAddress))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <exclude />
    public static class InterfacesBusinessLayerConfiguration
    {
        public const string ServiceId = "Interfaces.BusinessLayer";
        public const string InstanceIdPrefix = "engine:";
        public static string GetLogicalInstanceId(int engineId)
        {
            return string.Format("{0}{1}", InstanceIdPrefix, engineId);
        }
    }

    /// <summary>
    /// Represents interfaces business layer proxy factory
    /// </summary>
    public class InterfacesBusinessLayerProxyFactory : IInterfacesBusinessLayerProxyFactory
    {
        /// <summary>
        /// Gets an instance of NPM proxy factory
        /// </summary>
        public static InterfacesBusinessLayerProxyFactory Instance { get { return lazy.Value; } }

        private InterfacesBusinessLayerProxyFactory()
        {
        }

        /// <exclude />
        public IApiProxy<IInterfacesBusinessLayer> Create()
        {
            return Create(0);
        }

        /// <exclude />
        public IApiProxy<IInterfacesBusinessLayer> Create(int engineId)
        {
            return ServiceProxyFactory.Instance.CreateApiProxy<IInterfacesBusinessLayer>(GetServiceDirectoryQuery(engineId));
        }

        /// <exclude />
        public IApiProxy<IInterfacesBusinessLayer> Create(int engineId, bool fallbackToAny)
        {
            try
            {
                return Create(engineId);
            }
            catch (InvalidOperationException)
            {
                if (fallbackToAny)
                {
                    return Create(0);
                }
                throw;
            }
        }

        private ServiceDirectoryQuery GetServiceDirectoryQuery(int engineId)
        {
            int myEngineId = EngineDAL.GetMyEngineId();

            // if logical instance isn't specified get it implicitly
            if (engineId == 0)
            {
                engineId = myEngineId;
            }
            if (engineId == 0)
            {
                engineId = EngineDAL.GetPrimaryEngineId();
            }

            return new ServiceDirectoryQuery(InterfacesBusinessLayerConfiguration.ServiceId)
            {
                // queries for specific logical instance
                ServiceLogicalInstanceId = InterfacesBusinessLayerConfiguration.GetLogicalInstanceId(engineId),

                // configures channels
                WcfChannelFactoryDecorator = InterfacesChannelFactoryDecorator,

                // hint for load balancing purposes
                ServiceInstancePropertyFilters = { { "isLocal", engineId == myEngineId } }
            };
        }

        private void InterfacesChannelFactoryDecorator(ChannelFactory channelFactory, QueryResult queryResult, System.ServiceModel.Description.ServiceEndpoint serviceEndpoint)
        {
           if (channelFactory.Credentials != null)
           {
               channelFactory.Credentials.ConfigureCertificateAuthentication();
           }
        }

        /// <summary>
        /// Lazy synchronizer for singleton creation.
        /// </summary>
        private static readonly Lazy<InterfacesBusinessLayerProxyFactory> lazy = new Lazy<InterfacesBusinessLayerProxyFactory>(() => new InterfacesBusinessLayerProxyFactory());
    }

    /// <summary>
    /// Exception's representation to pass trough NPM.Communication's channels
    /// </summary>
    [DataContract(Name = "InterfacesFaultContract", Namespace = "http://schemas.valtemex.com/2008/Interfaces")]
    public class InterfacesFaultContract
    {
        /// <summary>
        /// Message's with standart ",".NET" encoding
        /// </summary>
        [DataMember(Name = "Message", Order = 1)]
        private string _message;

        /// <summary>
        /// Message's with CurrentCulture encoding
        /// </summary>
        [DataMember(Name = "LocalizedMessage", Order = 1)]
        private string _localizedMessage;

        /// <summary>
        /// Fault type. One of the <See cref="InterfacesFaultType"> value.
        /// </summary>
        [DataMember(Name = "FaultType", Order = 1)]
        private InterfacesFaultType _faultType;

        /// <summary>
        /// Exception stack trace (for debugging)
        /// </summary>
        [DataMember(Name = "StackTrace", Order = 1)]
        private string _stackTrace;

        /// <summary>
        /// Localized text message
        /// </summary>
        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// Localized message
        /// </summary>
        public string LocalizedMessage
        {
            get { return _localizedMessage; }
        }

        /// <summary>
        /// Fault type. One of <See cref="InterfacesFaultType"> value.
        /// </summary>
        public InterfacesFaultType  FaultType
        {
            get { return _faultType; }
        }

        /// <summary>
        /// Stack trace (for debuging purpose)
        /// </summary>
        public string StackTrace
        {
            get { return _stackTrace; }
        }

        /// <summary>
        /// Sets fault details from specified exception
        /// </summary>
        /// <param name="ex">Exception to get the details from</param>
        public virtual void SetFaultDetails(Exception ex)
        {
            // Process exception as an unknown exception by default (if it isn't recognized explicitly)
            SetExceptionInfo(InterfacesFaultType.Unknown, ex);
        }

        /// <summary>
        /// Sets fault details from specified exception
        /// </summary>
        /// <param name="faultType">Fault type for the exception</param>
        /// <param name="ex">Exception to get the details from</param>
        private void SetExceptionInfo(InterfacesFaultType faultType, Exception ex)
        {
            _faultType = faultType;
            _message = ex.Message;
            _stackTrace = ex.StackTrace;
            if (ex is SWException)
            {
                _localizedMessage = ((SWException)ex).LocalizedMessage;
            }
            else if (ex is IHasLocalizedMessage)
            {
                _localizedMessage = ((IHasLocalizedMessage)ex).LocalizedMessage;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class InterfacesMessages
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal InterfacesMessages()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ValteMex.Interfaces.Common.InterfacesMessages", typeof(InterfacesMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
    }

    /// <summary>
    /// Simple standard exception for Interfaces Service Engine
    /// </summary>
    public class InterfacesServiceException : SWException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="InterfacesServiceException"/> class.
        /// </summary>
        public InterfacesServiceException()
            : base("An error occured in the NPM Service Engine")
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="InterfacesServiceException"/> class.
        /// </summary>
        public InterfacesServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="InterfacesServiceException"/> class.
        /// </summary>
        public InterfacesServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="InterfacesServiceException"/> class.
        /// </summary>
        protected InterfacesServiceException(System.Runtime.Serialization.SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <exclude/>
    public class MessageUtilities
    {
        private static readonly Log log = new Log();

        /// <exclude/>
        public static void ShutdownCommunicationObject(ICommunicationObject communicationObject)
        {
            if (communicationObject == null)
            {
                return;
            }

            if (communicationObject.State == CommunicationState.Closing ||
            communicationObject.State == CommunicationState.Closed ||
            communicationObject.State == CommunicationState.Faulted
            )
            {
                communicationObject.Abort();
                return;
            }

            try
            {
                communicationObject.Close();
            }
            catch
            {
                communicationObject.Abort();
            }
        }
    }
}
