/*
 * Turns a diagnostic suite object into a suite node by reflecting over its type. The suite's
 * DiagnosticSuiteAttribute supplies the suite names, and each public method carrying a
 * DiagnosticAttribute becomes one diagnostic node built from that attribute's settings. The nodes
 * are sorted by display name before the suite node is built. A suite with no such methods yields
 * null rather than an empty node. Only the final constructor call is guarded, so reflection
 * failures reach the caller unlogged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Logging;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    internal class DiagnosticSuiteNodeFactory : IDiagnosticSuiteNodeFactory
    {
        private static readonly Log log = new Log();
        
        public IDiagnosticSuiteNode CreateDiagnosticSuiteNode(DiagnosticSuiteInfo diagnosticSuiteInfo)
        {
            if (diagnosticSuiteInfo == null)
            {
                throw new ArgumentNullException("diagnosticSuiteInfo");
            }

            // Single() throws if the suite type lacks the attribute or has more than one, and this
            // runs before the try block, so that exception propagates instead of being logged.
            var diagnosticSuiteAttribute = (DiagnosticSuiteAttribute)diagnosticSuiteInfo.DiagnosticSuite.GetType().GetCustomAttributes(typeof(DiagnosticSuiteAttribute), true).Single();
            // ToList forces the lazy node enumeration here, outside the try, so attribute errors
            // on any method also propagate; ordering by DisplayName fixes the node order whatever
            // order reflection returns the methods in.
            var diagnosticNodes = CreateDiagnosticNodes(diagnosticSuiteInfo.DiagnosticSuite).OrderBy(n => n.DisplayName).ToList();
            if (!diagnosticNodes.Any())
            {
                return null;
            }

            try
            {
                return new DiagnosticSuiteNode(diagnosticSuiteInfo.DiagnosticSuite, diagnosticSuiteAttribute.DisplayName,
                    diagnosticSuiteAttribute.DisplayNameInDefaultLocale, diagnosticSuiteInfo.RelatedModuleName, diagnosticNodes);
            }
            catch (Exception e)
            {
                log.WarnFormat("Failed to create Diagnostic Suite Node: '{0}'.\r\n{1}\r\nCall stack:\r\n{2}", diagnosticSuiteInfo, e, new StackTrace(e, true));
                return null;
            }
        }

        private IEnumerable<IDiagnosticNode> CreateDiagnosticNodes(object diagnosticSuite)
        {
            var diagnosticMethods = GetDiagnosticMethods(diagnosticSuite);

            foreach (var methodInfo in diagnosticMethods)
            {
                // The method was selected for having at least one DiagnosticAttribute, so Single()
                // throws here only when it carries more than one.
                var diagnosticAttribute = (DiagnosticAttribute)methodInfo.GetCustomAttributes(typeof(DiagnosticAttribute), true).Single();
                // A non-positive EstimatedDuration becomes 1000, so 0 and -5 both give 1000; a
                // null DependsOn stays null, while "A; B" splits into "A" and " B" for
                // TrimDependsOn to clean.
                var diagnosticNode = new DiagnosticNode(diagnosticSuite, methodInfo)
                                         {
                                             DisplayName = diagnosticAttribute.DisplayName,
                                             DependsOn = diagnosticAttribute.DependsOn != null ? diagnosticAttribute.DependsOn.Split(';') : null,
                                             DisplayNameInDefaultLocale = diagnosticAttribute.DisplayNameInDefaultLocale,
                                             EstimatedDuration = diagnosticAttribute.EstimatedDuration <= 0 ? 1000 : diagnosticAttribute.EstimatedDuration,
                                             Priority = diagnosticAttribute.Priority,
                                             Timeout = diagnosticAttribute.Timeout,
                                             KnowledgeBaseId = diagnosticAttribute.KnowledgeBaseId,
                                             HelpLoaderTopic = diagnosticAttribute.HelpLoaderTopic,
                                             HelpLoaderModule = diagnosticAttribute.HelpLoaderModule,
                                             EnabledByDefault = diagnosticAttribute.EnabledByDefault,
                                         };

                TrimDependsOn(diagnosticNode);
                
                yield return diagnosticNode;
            }
        }

        /// <summary>
        /// Trims each dependency name in place, so " B" becomes "B"; an empty entry from a trailing
        /// ';' stays an empty string.
        /// </summary>
        private static void TrimDependsOn(IDiagnosticNode node)
        {
            if (node.DependsOn != null)
            {
                for (int i = 0; i < node.DependsOn.Length; i++)
                {
                    node.DependsOn[i] = node.DependsOn[i].Trim();
                }
            }
        }


        /// <summary>
        /// Type.GetMethods() with no arguments returns only public methods, instance and static,
        /// inherited ones included, so non-public methods never become diagnostics.
        /// </summary>
        private IEnumerable<System.Reflection.MethodInfo> GetDiagnosticMethods(object diagnosticSuite)
        {
            return diagnosticSuite.GetType()
                                  .GetMethods()
                                  .Where(methodInfo => methodInfo.GetCustomAttributes(typeof(DiagnosticAttribute), true).Length > 0);
        }
    }
}
