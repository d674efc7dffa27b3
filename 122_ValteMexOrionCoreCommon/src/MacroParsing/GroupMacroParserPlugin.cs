/*
 * Resolves group-related macro variables for an entity described by a SwisEntityContext, and lists
 * which of them are offered for that entity. Both ResolveMacros and GetAvailableMacroVariables act
 * only when the entity type is "Orion.Groups" or has a schema relation to "Orion.Groups" or
 * "Orion.Container". For each requested variable, ResolveMacros looks up a strategy by property
 * name, reads the entity's ContainerID through the SWIS helper and passes it to that strategy.
 * Context must be set before ResolveMacros is called.
 */
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.MacroParsing;
using ValteMex.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
    [Export(typeof(IMacroParserPlugin))]
    public class GroupMacroParserPlugin : IMacroParserPlugin
    {
        private static readonly Log _log = new Log();

        private readonly IInformationServiceProxyCreator proxyCreator;
        /// <summary>
        /// Each strategy maps a nullable group ID to a value; a null return means no MacroResult is
        /// produced for that variable.
        /// </summary>
        private readonly Dictionary<string, Func<int?, string>> strategies;
        private IContainersAlertsAndReportsDataDAL containersAlertsAndReportsDataDAL;
        private ISwisEntityHelper swisEntityHelper;
        /// <summary>
        /// Overwritten by every ResolveMacros call, so it holds the context of the most recent call
        /// on this instance.
        /// </summary>
        private SwisEntityContext swisEntityContext;

        /// <summary>
        /// Builds a SWIS-connection proxy creator and the default DAL; the next constructor builds
        /// the entity helper from that same proxy creator.
        /// </summary>
        public GroupMacroParserPlugin()
            : this(new SwisConnectionProxyCreator(() => new SwisConnectionProxyFactory(true).CreateConnection()),
                  new ContainersAlertsAndReportsDataDAL())
        { }

        public GroupMacroParserPlugin(IInformationServiceProxyCreator proxyCreator, IContainersAlertsAndReportsDataDAL containersAlertsAndReportsDataDAL)
            : this(proxyCreator, containersAlertsAndReportsDataDAL, new SwisEntityHelper(proxyCreator))
        { }

        public GroupMacroParserPlugin(IInformationServiceProxyCreator proxyCreator, IContainersAlertsAndReportsDataDAL containersAlertsAndReportsDataDAL, ISwisEntityHelper swisEntityHelper)
        {
            this.swisEntityHelper = swisEntityHelper;
            this.proxyCreator = proxyCreator;
            this.containersAlertsAndReportsDataDAL = containersAlertsAndReportsDataDAL;
            // Case-insensitive, so a request for "groupstatusrootcause" finds the same strategy.
            strategies = new Dictionary<string, Func<int?, string>>(StringComparer.OrdinalIgnoreCase);
            strategies["GroupStatusRootCause"] = GetGroupStatusRootCause;
        }

        public string PluginID { get { return "OrionGroup"; } }

        public MacroContext Context { get; set; }

        public IEnumerable<MacroResult> ResolveMacros(IEnumerable<MacroVariable> variables)
        {
            swisEntityContext = Context.GetData<SwisEntityContext>();
            // No entity context gives null, while an entity that is not group-related gives an
            // empty list.
            if (swisEntityContext == null)
            {
                return null;
            }

            List<MacroResult> results = new List<MacroResult>();

            var schemaProvider = new SwisSchemaProvider(proxyCreator);
            // For "Orion.Groups" the check short-circuits and no schema relations are queried.
            if (swisEntityContext.EntityType == "Orion.Groups"  
                || schemaProvider.GetRelations(swisEntityContext.EntityType, null, null).Any(x => x.Entity.FullName.Equals("Orion.Groups") || x.Entity.FullName.Equals("Orion.Container")))
            {
                foreach (var variable in variables)
                {
                    // Each variable is handled inside its own try block, so a failing lookup is
                    // logged and the remaining variables are still resolved.
                    try
                    {
                        Func<int?, string> strategy;
                        if (strategies.TryGetValue(variable.PropertyName, out strategy))
                        {
                            // ContainerID is read again for every matched variable, not once per
                            // call.
                            int? groupId = swisEntityHelper.GetPropertyByUri<int>(swisEntityContext.EntityType, swisEntityContext.EntityUri, "ContainerID");
                            var propertyValue = strategy(groupId);

                            if (propertyValue != null)
                            {
                                results.Add(new MacroResult()
                                {
                                    PropertyName = variable.PropertyName,
                                    Format = variable.Format,
                                    PropertyValue = propertyValue
                                });
                            }
                        }
                        else
                        {
                            // Unknown property names are logged at info level and produce no
                            // result.
                            _log.InfoFormat("Couldn't resolve macros variable '{0}' pluginID '{1}' format '{2}'",
                                    variable.PropertyName, PluginID, variable.Format);
                        }
                    }
                    catch (Exception e)
                    {
                        var errorMessage = $"Couldn't resolve macros variable '{variable.PropertyName}' pluginID '{PluginID}' format '{variable.Format}'";
                        _log.Error(errorMessage, e);
                    }
                }
            }
            return results;
        }

        public IEnumerable<MacroDefinition> GetAvailableMacroVariables(MacroContext context)
        {
            // Because this method is an iterator, this exception is raised when enumeration
            // starts, not when the method is called.
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            SwisEntityContext swisEntityContext = context.GetData<SwisEntityContext>();

            if (swisEntityContext != null)
            {
                // Uses SwisSchemaProviderAlerting for the relation check, whereas ResolveMacros
                // uses SwisSchemaProvider.
                var schemaProvider = new SwisSchemaProviderAlerting(proxyCreator);
                if (swisEntityContext.EntityType == "Orion.Groups"  
                    || schemaProvider.GetRelations(swisEntityContext.EntityType, null, null).Any(x => x.Entity.FullName.Equals("Orion.Groups") || x.Entity.FullName.Equals("Orion.Container")))
                {
                    yield return new MacroDefinition("GroupStatusRootCause", Resources.FILEDATA_YK0_12, "String", "Group");
                }
            }
        }

        private string GetGroupStatusRootCause(int? groupId)
        {
            // A missing group ID yields null, which ResolveMacros treats as "no result".
            return groupId == null ? null : containersAlertsAndReportsDataDAL.GetGroupStatusRootCause(groupId.Value);
        }
    }
}
