/*
 * Rejects a fixed set of type names during deserialization. A wrapped binder first resolves the
 * name to a Type, then a SecurityException is thrown if that type's full name, or the full name of
 * any generic argument at any depth, is in a set compared without regard to letter case.
 * Serialization names pass straight through to the wrapped binder. The static checks can also be
 * called directly with a Type or with a type name string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using Newtonsoft.Json.Serialization;

namespace ValteMex.Serialization.Json.Binders
{
    public class BlackListBinder : SerializationBinder, ISerializationBinder
    {
        /// <summary>
        /// Entries are compared with Type.FullName, ignoring letter case, so a nested type is
        /// written with '+' between declaring and nested type, as in the DelegateEntry entry.
        /// </summary>
        private static readonly ISet<string> BlackListSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "System.Diagnostics.Process",
            "System.Diagnostics.ProcessStartInfo",
            "System.Data.Services.Internal.ExpandedWrapper",
            "System.Workflow.ComponentModel.AppSettings",
            "Microsoft.PowerShell.Editor",
            "System.Windows.Forms.AxHost.State",
            "System.Security.Claims.ClaimsIdentity",
            "System.Security.Claims.ClaimsPrincipal",
            "System.Runtime.Remoting.ObjRef",
            "System.Drawing.Design.ToolboxItemContainer",
            "System.DelegateSerializationHolder",
            "System.DelegateSerializationHolder+DelegateEntry",
            "System.Activities.Presentation.WorkflowDesigner",
            "System.Windows.ResourceDictionary",
            "System.Windows.Data.ObjectDataProvider",
            "System.Windows.Forms.BindingSource",
            "Microsoft.Exchange.Management.SystemManager.WinForms.ExchangeSettingsProvider",
            "System.Management.Automation.PSObject",
            "System.Configuration.Install.AssemblyInstaller",
            "System.Security.Principal.WindowsIdentity",
            "System.Workflow.ComponentModel.Serialization.ActivitySurrogateSelector",
            "System.Workflow.ComponentModel.Serialization.ActivitySurrogateSelector+ObjectSurrogate+ObjectSerializedRef",
            "System.Web.Security.RolePrincipal",
            "System.IdentityModel.Tokens.SessionSecurityToken",
            "System.Web.UI.MobileControls.SessionViewState+SessionViewStateHistoryItem",
            "Microsoft.IdentityModel.Claims.WindowsClaimsIdentity",
            "System.Security.Principal.WindowsPrincipal"
        };

        private readonly ISerializationBinder _parentBinder;

        /// <summary>
        /// The default chain resolves names with Newtonsoft's DefaultSerializationBinder.
        /// </summary>
        public BlackListBinder() : this(new DefaultSerializationBinder())
        {
        }

        public BlackListBinder(ISerializationBinder parentBinder)
        {
            _parentBinder = parentBinder ?? throw new ArgumentNullException(nameof(parentBinder));
        }

        /// <summary>
        /// Serialization is not filtered; only BindToType performs checks.
        /// </summary>
        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            _parentBinder.BindToName(serializedType, out assemblyName, out typeName);
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // The wrapped binder resolves first, so any exception it throws, such as for a type it
            // cannot load, surfaces before the blacklist is consulted.
            var resultType = _parentBinder.BindToType(assemblyName, typeName);
            CheckBlackListedType(resultType);
            return resultType;
        }

        /// <summary>
        /// An exact blacklist hit on the string throws at once; otherwise the name is resolved with
        /// Type.GetType so its generic arguments can be checked too. Null or empty names, and names
        /// Type.GetType cannot resolve (it then returns null), are let through.
        /// </summary>
        public static void CheckBlackListed(string typeName)
        {
            if (CheckBlackListedNameInternal(typeName))
            {
                return;
            }

            var type = Type.GetType(typeName);
            CheckBlackListedType(type);
        }

        public static void CheckBlackListedType(Type type)
        {
            if (type == null)
            {
                return;
            }

            // The boolean result is ignored here; the call matters only for the exception it
            // throws on a match.
            CheckBlackListedNameInternal(type.FullName);

            if (!type.IsGenericType)
            {
                return;
            }

            // Recursion covers nested generics: for Dictionary<string,
            // List<System.Diagnostics.Process>> the outer name and String pass, List`1 passes, and
            // its argument Process then throws.
            foreach (var genericArgument in type.GetGenericArguments())
            {
                CheckBlackListedType(genericArgument);
            }
        }

        /// <summary>
        /// Returns true only for a null or empty name, meaning there is nothing to check, throws on
        /// a listed name, and returns false otherwise so the caller goes on to check the resolved
        /// type.
        /// </summary>
        private static bool CheckBlackListedNameInternal(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return true;
            }

            if (BlackListSet.Contains(typeName))
            {
                var message = $"Type [{typeName}] is blacklisted and cannot be deserialized";
                throw new SecurityException(message);
            }

            return false;
        }
    }
}
