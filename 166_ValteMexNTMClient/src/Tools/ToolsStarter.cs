/*
 * Launches network tools against a chosen node: Windows commands, programs from a separately
 * installed toolset, or user-defined custom tools. Each public StartTool overload builds a string
 * dictionary (Tool, IP, Hostname, Community, Path, Command, Name) and passes it to
 * StartTool(Dictionary). That method fills in defaults, picks the executable and command template,
 * and hands off to LaunchProcess or LaunchComApp, both of which expand ${...} macros through
 * ProcessMacros just before starting. Toolset paths come from toolsetInstall, which only
 * IsToolsetInstalled sets, so that call must come first. Failures are logged and shown in an error
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Microsoft.Win32;
using ValteMex.Logging;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Common;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;
using ValteMex.Orion.Core.Models.Credentials;
using NodeData = ValteMex.NTM.MapModel.DataAbstractionLayer.NodeData;

namespace ValteMex.NTM.Client.Tools
{
    /// <summary>
    /// Helper class to start common tools
    /// </summary>
    static class ToolsStarter
    {
        /// <summary>
        /// Values are matched case-insensitively against the "Tool" parameter. Enum.TryParse also
        /// accepts numeric strings, so "3" selects ToolsetLookupHostname, and a number with no
        /// member, such as "99", parses successfully but falls to the default case.
        /// </summary>
        internal enum KnownTools
        {
            ToolsetPing,
            ToolsetCpu,
            ToolsetLookupIp,
            ToolsetLookupHostname,
            ToolsetSwitchPortMapper,
            ToolsetTraceRoute,
            WindowsPing,
            WindowsTraceRoute,
            WindowsRdp,
            WindowsTelnet,
            Custom
        }

        /// <summary>
        /// COM ProgIDs used by LaunchComApp. Each is paired with an executable name that is placed
        /// in Path, so an elevated plain launch is possible if the COM call fails.
        /// </summary>
        static readonly string DnsResolverProgId = "SWDNSResolver.Application";
        static readonly string DnsResolverExe = "DNS.exe";

        static readonly string EnhancedPingProgId = "EnhancedPing.Application";
        static readonly string EnhancedPingExe = "EnhancedPing.exe";

        static readonly string SwCpuGaugeExe = "SWCPUGauge.exe";

        /// <summary>
        /// Serializes IsToolsetInstalled and StartTool across threads. Monitor locks are reentrant,
        /// so a nested call on the same thread does not block.
        /// </summary>
        static readonly object SyncRoot = new object();
        static readonly Log Log = new Log();

        #region Toolset Helpers
        
        /// <summary>
        /// Reads the toolset folder from the registry key matching the OS bitness and stores it in
        /// toolsetInstall for the Toolset cases of StartTool. The toolset counts as installed only
        /// if the value exists and the workspace executable is inside that folder. A missing value
        /// sets toolsetInstall to null, after which Path.Combine in those cases throws and
        /// StartTool shows its error dialog.
        /// </summary>
        public static bool IsToolsetInstalled()
        {
            lock (SyncRoot)
            {
                toolsetInstall = (string)Microsoft.Win32.Registry.GetValue(Environment.Is64BitOperatingSystem
                    ? Common.Registry.ToolsetSettingsx64
                    : Common.Registry.ToolsetSettings, "Path", null);

                return toolsetInstall != null && File.Exists(Path.Combine(toolsetInstall, wssPath)); // Check for WSS.
            }
        }
        /// <summary>
        /// Mutates the passed dictionary. Missing Path, Command, IP and Hostname keys are added as
        /// empty strings, Hostname is replaced by its validated form, and Path and Command are
        /// overwritten for built-in tools. The lock stays held while the process starts and while
        /// any error dialog is open. Exceptions thrown inside the try, including the argument
        /// check, end in the catch below rather than reaching the caller.
        /// </summary>
        public static void StartTool(Dictionary<string, string> parameters)
        {
            lock (SyncRoot)
            {
                // Seeded as Custom so errors raised before parsing are labelled as a custom tool.
                // A failed TryParse overwrites it with ToolsetPing, the first member, which is why
                // the fallback branch sets it back to Custom.
                var tools = KnownTools.Custom;
                try
                {
                    // Correct "Tool" parameter needed!
                    if ( !parameters.ContainsKey("Tool") 
                      || !Enum.TryParse(parameters["Tool"], true, out tools))
                    {
                        // "Tool" parameter is not known, maybe we got custom tool
                        if (    !parameters.ContainsKey("Path")
                             || !File.Exists(parameters["Path"]))
                        {
                            // Reached when Tool is absent or not a member name and Path does not
                            // name an existing file. An explicit Tool of "Custom" skips this file
                            // check.
                            throw new ArgumentException("Niether tool name nor path were specified correctly.");
                        }
                        // It's custom tool
                        tools = KnownTools.Custom;
                        parameters["Tool"] = "Custom";
                    }

                    // we might have custom "Command" parameter
                    if (!parameters.ContainsKey("Path"))    parameters.Add("Path", string.Empty);
                    // These defaults ensure the indexers below and in LaunchProcess do not throw
                    // KeyNotFoundException.
                    if (!parameters.ContainsKey("Command")) parameters.Add("Command", string.Empty);

                    if (!parameters.ContainsKey("IP"))       parameters.Add("IP", string.Empty);
                    if (!parameters.ContainsKey("Hostname")) parameters.Add("Hostname", string.Empty);
                    parameters["Hostname"] = HostNameOrEmpty(parameters["Hostname"]);

                    string tmpS;
                    switch (tools)
                    {
                        // /k keeps the console window open after the command finishes, so its
                        // output stays visible.
                        case KnownTools.WindowsPing:
                            parameters["Path"] = "cmd.exe";
                            parameters["Command"] = !string.IsNullOrEmpty(parameters["Hostname"]) 
                                                  ? "/k ping ${HOSTNAME}" : "/k ping ${IP}";
                            LaunchProcess(parameters);
                            break;
                        case KnownTools.WindowsRdp:
                            // mstsc takes the remote host after /v:, and that host is filled in by
                            // macro expansion.
                            tmpS = Environment.ExpandEnvironmentVariables(@"%SystemRoot%\system32\mstsc.exe");
                            parameters["Path"] = tmpS;
                            parameters["Command"] = !string.IsNullOrEmpty(parameters["Hostname"]) 
                                                  ? "/v:${HOSTNAME}" : "/v:${IP}";
                            LaunchProcess(parameters);
                            break;
                        case KnownTools.WindowsTelnet:
                            parameters["Path"] = "cmd.exe";
                            // Workaround for x86 app on x64 OS, Telnet is not available in System32, only in SysWOW64
                            tmpS = Environment.ExpandEnvironmentVariables(@"%SystemRoot%\system32\telnet.exe"); // default way for windows directories
                            // If neither file exists, the sysnative path is still used, and cmd
                            // reports the missing program in its own window.
                            if (!File.Exists(tmpS))
                            {
                                tmpS = Environment.ExpandEnvironmentVariables(@"%SystemRoot%\sysnative\telnet.exe"); // the special workaround
                            }
                            // The interpolation only chooses which macro to insert; ProcessMacros
                            // later replaces that macro with the actual value.
                            parameters["Command"] = $"/k {tmpS} {(!string.IsNullOrEmpty(parameters["Hostname"]) ? "${HOSTNAME}" : "${IP}")}";

                            LaunchProcess(parameters);
                            break;
                        case KnownTools.WindowsTraceRoute:
                            parameters["Path"] = "cmd.exe";
                            parameters["Command"] = !string.IsNullOrEmpty(parameters["Hostname"]) 
                                                  ? "/k tracert ${HOSTNAME}" : "/k tracert ${IP}";
                            LaunchProcess(parameters);
                            break;
                        // Toolset cases depend on toolsetInstall from IsToolsetInstalled. With the
                        // initial empty string, Path.Combine yields just the bare file name.
                        case KnownTools.ToolsetPing:
                            {
                                parameters["Path"] = Path.Combine(toolsetInstall, EnhancedPingExe);
                                // These arguments go to the COM method. The Path set above is used
                                // only by the elevated fallback in LaunchComApp.
                                var args = new object[] { parameters["IP"], parameters["Hostname"] };
                                LaunchComApp(EnhancedPingProgId, "AddNode", args, parameters);
                                break;
                            }
                        case KnownTools.ToolsetLookupIp:
                            {
                                parameters["Path"] = Path.Combine(toolsetInstall, DnsResolverExe);
                                var args = new object[] { parameters["IP"] };
                                LaunchComApp(DnsResolverProgId, "LookupIPAddress", args, parameters);
                                break;
                            }
                        case KnownTools.ToolsetLookupHostname:
                            { 
                                parameters["Path"] = Path.Combine(toolsetInstall, DnsResolverExe);
                                var args = new object[] { parameters["Hostname"] };
                                LaunchComApp(DnsResolverProgId, "LookupHostname", args, parameters);
                                break;
                            }
                        // Trace route and switch port mapping both run through the workspace
                        // executable, which selects the tool by its first argument and is given
                        // /autorun.
                        case KnownTools.ToolsetTraceRoute:
                            parameters["Path"] = Path.Combine(toolsetInstall, wssPath);
                            parameters["Command"] = "TraceRoute ${IP} /autorun";
                            LaunchProcess(parameters);
                            break;
                        case KnownTools.ToolsetCpu:
                            parameters["Path"] = Path.Combine(toolsetInstall, SwCpuGaugeExe);
                            parameters["Command"] = "-T ${IP} -C ${COMMUNITY}";
                            LaunchProcess(parameters);
                            break;
                        case KnownTools.ToolsetSwitchPortMapper:
                            parameters["Path"] = Path.Combine(toolsetInstall, wssPath);
                            // The credential switch is added whenever a Community key exists, even
                            // if its value is empty.
                            parameters["Command"] = parameters.ContainsKey("Community")
                                                  ? "SwitchPortMapper /host:${IP} /snmpcredential:${COMMUNITY} /autorun"
                                                  : "SwitchPortMapper /host:${IP} /autorun";
                            LaunchProcess(parameters);
                            break;
                        // Path and Command come from the caller, as StartCustomTool supplies them
                        // from the definition.
                        case KnownTools.Custom:
                            LaunchProcess(parameters);
                            break;
                        default:
                            // Reached by numeric Tool strings that parse but match no member.
                            throw new Exception("Unknown tool");
                    }
                }
                catch (Exception e)
                {
                    // The full exception is logged before the user-facing dialog is built.
                    Log.Error("Cannot start application", e);

                    // Builds the label shown in the dialog text. A custom tool shows its quoted
                    // Name, or the word Custom if it has none; a built-in tool shows its quoted
                    // enum name, e.g. "ToolsetCpu".
                    var tool = tools == KnownTools.Custom
                                   ? (parameters.ContainsKey("Name")
                                          ? string.Format("\"{0}\"", parameters["Name"])
                                          : "Custom")
                                   : string.Format("\"{0}\"", tools); // Just the name of the thing that failed to launch.

                    // The dialog's link points to the client log file under the machine-wide
                    // application data folder.
                    var logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                               @"ValteMex\Network Topology Mapper\Logs\ValteMex.Client.log");

                    new CustomMessageBox
                    {
                        Title = Resources.LSGUICODE_VB0_90,
                        Image = Resources.error_icon_windows,
                        HeaderText = string.Format(Resources.LSGUICODE_VB0_91, tool),
                        Description = string.Format(Resources.LSGUICODE_VB0_92, tool),
                        LogPanelVisible = true,
                        Link = logPath
                    }.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Starts Path with the macro-expanded Command as arguments. Disposing the Process object
        /// releases only the local handle; the started program keeps running.
        /// </summary>
        private static void LaunchProcess(Dictionary<string, string> parameters, bool addRunasVerb = false)
        {
            try
            {
                using (var proc = new Process())
                {
                    proc.StartInfo = new ProcessStartInfo
                    {
                        FileName  = parameters["Path"],
                        Arguments = ProcessMacros(parameters["Command"], parameters)
                    };
                    if (addRunasVerb)
                    {
                        proc.StartInfo.Verb = "runas";
                    }
                    proc.Start();
                }
            }
            catch (Win32Exception e)
            {
                // If we need admin privileges, reattempt the tool launch with runas verb. 
                if (e.NativeErrorCode == 5 && !addRunasVerb)
                {
                    // Win32 error 5 is access denied, so the launch is retried once with the runas
                    // verb to request elevation. The !addRunasVerb check stops a second denial
                    // from recursing.
                    LaunchProcess(parameters, true);
                }
                else
                {
                    // Other errors, or a denial even with runas, propagate to StartTool's catch.
                    throw;
                }
            }
        }

        /// <summary>
        /// Makes a late-bound call into a registered COM server. It creates the object from the
        /// ProgID, expands macros in string arguments in place, then invokes the named method. If
        /// the ProgID is not registered, GetObject returns null and nothing is launched or
        /// reported. Any exception is logged as a warning and replaced by an elevated launch of
        /// Path with Command, whose own errors reach StartTool's catch.
        /// </summary>
        private static void LaunchComApp(string progID, string method, object[] args, Dictionary<string, string> parms)
        {
            try
            {
                Type type;
                var  obj = GetObject(progID, out type);

                if (obj != null && type != null)
                {
                    for (var i = 0; i < args.Length; i++) // any string args may need macro-replacements
                    {
                        if (args[i] is string) args[i] = ProcessMacros(args[i] as string, parms);
                    }
                    // InvokeMember binds by name at run time, so the argument count and types must
                    // suit the COM method.
                    type.InvokeMember(method, BindingFlags.InvokeMethod, null, obj, args);
                }
            }
            catch (Exception e)
            {
                Log.Warn("Launch COM (" + progID + ") Exception: " + e);
                LaunchProcess(parms, true); // as a last resort, attempt to run the program as an elevated user
            }
        }

        /// <summary>
        /// Each known macro is replaced by the trimmed value of its key, or by empty when the key
        /// is missing; unknown ${...} tokens stay as written. A null command, or a null or empty
        /// dictionary, yields an empty string.
        /// </summary>
        private static string ProcessMacros(string cmdLine, Dictionary<string, string> parms)
        {
            if (cmdLine == null || parms == null || parms.Count <= 0) return string.Empty;

            // get the target
            var tgt = GetTargetFromParms(parms);

            // replace macros
            var ret = cmdLine.Trim();
            var val = parms.ContainsKey("IP") ? parms["IP"] : string.Empty;
            ret = ret.Replace("${IP}", val.Trim());

            val = parms.ContainsKey("Hostname") ? parms["Hostname"] : string.Empty;
            ret = ret.Replace("${HOSTNAME}", HostNameOrEmpty(val));
            // ${HOSTNAME} and ${TARGET} are validated as host names too, so an invalid name
            // expands to empty.
            ret = ret.Replace("${TARGET}",   HostNameOrEmpty(tgt));

            val = parms.ContainsKey("IfIndex") ? parms["IfIndex"] : string.Empty;
            ret = ret.Replace("${IFINDEX}", val.Trim());

            val = parms.ContainsKey("IfName") ? parms["IfName"] : string.Empty;
            ret = ret.Replace("${IFNAME}", val.Trim());

            // ${QUOTE} inserts a single quote character.
            ret = ret.Replace("${QUOTE}", "'");

            val = parms.ContainsKey("Community") ? parms["Community"] : string.Empty;
            ret = ret.Replace("${COMMUNITY}", val.Trim());

            // Each SNMP v3 key fills its upper-cased macro; for example, key SNMPV3Username fills
            // ${SNMPV3USERNAME}.
            ReplaceParam("SNMPV3Username",     parms, ref ret, ref val);
            ReplaceParam("SNMPV3Context",      parms, ref ret, ref val);
            ReplaceParam("SNMPV3AuthKey",      parms, ref ret, ref val);
            ReplaceParam("SNMPV3AuthMethod",   parms, ref ret, ref val);
            ReplaceParam("SNKWF9FksqDvgKgCms", parms, ref ret, ref val);
            ReplaceParam("SNMPV3PrivKey",      parms, ref ret, ref val);
            ReplaceParam("SNMPV3PrivMethod",   parms, ref ret, ref val);
            ReplaceParam("SNMPV3PrivKeyIsPwd", parms, ref ret, ref val);

            // Trimming again removes spaces left where trailing macros expanded to empty.
            return ret.Trim();
        }

        private static string HostNameOrEmpty(string value)
        {
            var name = (value ?? string.Empty).Trim();
            return Uri.CheckHostName(name) == UriHostNameType.Unknown ? string.Empty : name;
        }

        /// <summary>
        /// Chooses the ${TARGET} value by key presence, in the order Target, IP, Hostname. The ??
        /// operator skips only absent keys, so an IP key holding an empty string is chosen over
        /// Hostname.
        /// </summary>
        private static string GetTargetFromParms(Dictionary<string, string> parms)
        {
            if (parms == null) return string.Empty;

            string tmpS = null;
            string tmpI = null;
            string tmpH = null;

            if (parms.ContainsKey("Target"))   tmpS = parms["Target"];
            if (parms.ContainsKey("IP"))       tmpI = parms["IP"];
            if (parms.ContainsKey("Hostname")) tmpH = parms["Hostname"];

            var ret = (tmpS ?? tmpI) ?? tmpH ?? string.Empty;

            return ret.Trim();
        }

        /// <summary>
        /// The macro token is the key upper-cased, so the dictionary key and the token differ in
        /// case. The looked-up value is written back to val through ref.
        /// </summary>
        private static void ReplaceParam(string name, Dictionary<string,string> parms, ref string args, ref string val)
        {
            val = parms.ContainsKey(name) ? parms[name] : string.Empty;
            args = args.Replace("${" + name.ToUpper() + "}", val.Trim());
        }

        /// <summary>
        /// When the ProgID is unregistered, returns null with a null type. Creation failures are
        /// logged and rethrown to LaunchComApp.
        /// </summary>
        private static object GetObject(string progID, out Type type)
        {
            object obj = null;
            type = null;
            try
            {
                type = Type.GetTypeFromProgID(progID);
                if (type != null) obj = Activator.CreateInstance(type);
            }
            catch (Exception e)
            {
                Log.Warn("GetObject(" + progID + ") Exception: " + e);
                throw;
            }
            return obj;
        }
        #endregion

        #region Starting Tools
        /// <summary>
        /// Passes only Tool and IP, so hostname and community macros expand to empty.
        /// </summary>
        public static void StartTool(DiscoveredNodeEntry node, KnownTools tool)
        {
            var parms = new Dictionary<string, string>
            {
                {"Tool", tool.ToString()}
            };

            if (node.IPAddress != null) parms.Add("IP", node.IPAddress.ToString());

            StartTool(parms);
        }

        /// <summary>
        /// Uses the first selected tree node, so at least one node must be selected. Its Tag is
        /// checked as a discovery entry, then as a map node, which launches through its
        /// DiscoveryResult. A Tag of neither type does nothing.
        /// </summary>
        public static void StartTool(UltraTree utTree, KnownTools tool)
        {
            // first see if this is from discovery
            var n = utTree.SelectedNodes[0].Tag as DiscoveredNodeEntry;
            if (n != null) StartTool(n, tool);

            // if we can't get it from discovery, see if it's a map node
            var map = utTree.SelectedNodes[0].Tag as NodeData;
            if (map != null) StartTool(map.DiscoveryResult, tool);
        }

        /// <summary>
        /// Opens the map's SQLite database with the password from CredentialsCache. It wires a
        /// storage and data accessor factory into a credentials manager and loads the credential by
        /// id. The connection provider is disposed after the read, and a missing id returns null
        /// without opening anything.
        /// </summary>
        private static SnmpCredentialsV2 GetSnmpCred(int? credentialId, string mapPath)
        {
            if (!credentialId.HasValue)
            {
                return null;
            }

            using (var connectionProvider = new SQLiteConnectionProvider(mapPath, string.Empty, ()=>CredentialsCache.Instance.GetMapPassword(mapPath)))
            {
                var storage = new DefaultStorage(connectionProvider);
                var dataAccessorsFactory = new DirectDataAccessorsFactory();
                dataAccessorsFactory.Initialize(storage);
                var credentialsManager = new CredentialsManagerBuilder().Build(dataAccessorsFactory);
                return credentialsManager.GetCredential<SnmpCredentialsV2>(credentialId.Value);
            }
        }

        /// <summary>
        /// Adds the community string only for nodes that have a credential id and use SNMP v1 or
        /// v2c. Any failure while loading it is swallowed, and the tool starts without Community. A
        /// null node, or one without an IP, starts with only Tool set.
        /// </summary>
        public static void StartTool(DiscoveredNodeEntry node, KnownTools tool, string mapPath)
        {
            var parms = new Dictionary<string, string>{ { "Tool", tool.ToString() } };

            if (node != null && node.IPAddress != null)
            {
                SnmpCredentialsV2 snmpCred;
                if (node.CredentialId.HasValue && (node.SnmpVersion.Equals(SNMPVersion.SNMP2c) || node.SnmpVersion.Equals(SNMPVersion.SNMP1)))
                {
                    try
                    {
                        snmpCred = GetSnmpCred(node.CredentialId, mapPath);
                    }
                    catch
                    {
                        snmpCred = null;
                    }
                }
                else
                {
                    snmpCred = null;
                }
                
                parms.Add("IP", node.IPAddress.ToString());
                if (snmpCred != null)
                {
                    parms.Add("Community", snmpCred.Community);
                }
            }

            StartTool(parms);
        }

        /// <summary>
        /// Launches as Custom, so StartTool skips its Path file check and uses the definition's
        /// Path and Command as given. Community is looked up as above, but any failure, including a
        /// null credential, is logged and Community is left out. Hostname is added only when
        /// non-empty.
        /// </summary>
        public static void StartCustomTool(CustomToolDefinition customTool, DiscoveredNodeEntry node, string mapPath)
        {
            var parms = new Dictionary<string, string>
            {
                {"Tool", KnownTools.Custom.ToString()},
                {"Path", customTool.Path},
                {"Command", customTool.Command},
                {"Name", customTool.Name}
            };
            if (node != null && node.IPAddress != null)
            {
                if (node.CredentialId.HasValue && (node.SnmpVersion.Equals(SNMPVersion.SNMP2c) || node.SnmpVersion.Equals(SNMPVersion.SNMP1)))
                {
                    try
                    {
                        parms.Add("Community", GetSnmpCred(node.CredentialId, mapPath).Community);
                    }
                    catch (Exception e)
                    {
                        Log.Error("StartCustomTool custom tool exception", e);
                    }
                }
                parms.Add("IP", node.IPAddress.ToString());
                if (!String.IsNullOrEmpty(node.HostName))parms.Add("Hostname", node.HostName);
            }
            ToolsStarter.StartTool(parms);
        }

        #endregion

        #region Custom Tools

        /// <summary>
        /// Rebuilds the submenu by removing every item whose Name ends in "_CustomTool", then
        /// adding one item per tool and the management item last. The management item is named
        /// exactly "_CustomTool", so it is removed too, and repeated calls do not duplicate items.
        /// All drop-down items must be ToolStripMenuItem, otherwise Cast throws.
        /// </summary>
        public static void LoadCustomTools(ToolStripMenuItem customToolsToolStripMenuItem, Action<CustomToolDefinition> onToolClick)
        {
            // ToList snapshots the matching items first, because removing from DropDownItems while
            // enumerating it would throw.
            foreach (
                var item in
                    customToolsToolStripMenuItem.DropDownItems.Cast<ToolStripMenuItem>()
                                                .Where(item => item.Name.EndsWith("_CustomTool"))
                                                .ToList())
                customToolsToolStripMenuItem.DropDownItems.Remove(item);

            foreach (var tool in CustomToolsManager.GetTools())
            {
                var toolMenuItem = new ToolStripMenuItem(tool.Key)
                {
                    Name = string.Format("{0}_CustomTool", tool.Key)
                };
                // Each handler captures its own loop entry, so a click passes that tool's
                // definition to the callback.
                toolMenuItem.Click += (sender1, args1) =>
                {
                    onToolClick.Invoke(tool.Value);
                };
                customToolsToolStripMenuItem.DropDownItems.Add(toolMenuItem);
            }

            var manageToolsMenuItem = new ToolStripMenuItem(Resources.LSGUICODE_VB0_70)
            {
                Name = "_CustomTool",
            };
            // Opens the tool editor modally. The menu is not rebuilt here after the editor closes.
            manageToolsMenuItem.Click += (sender, args) =>
            {
                var toolDialog = new CustomToolCreator();
                toolDialog.ShowDialog();
            };
            customToolsToolStripMenuItem.DropDownItems.Add(manageToolsMenuItem);
        }

        #endregion

        /// <summary>
        /// Executable shared by ToolsetTraceRoute and ToolsetSwitchPortMapper, and checked by
        /// IsToolsetInstalled.
        /// </summary>
        private static readonly string wssPath = "WorkspaceStudio.exe";
        /// <summary>
        /// Shared state written under SyncRoot by IsToolsetInstalled and read by the Toolset cases
        /// of StartTool. It stays an empty string until the first check runs.
        /// </summary>
        private static string toolsetInstall = string.Empty;
    }
}
