/*
 * Runs the OID timing from OidLookup in a new AppDomain and grades the measured milliseconds as a
 * diagnostic result. RunIsolatedMeasurement must be called before DiagnoseMeasurement, which
 * throws while Duration is unset or negative. While the child domain exists, an AssemblyResolve
 * handler on the current domain loads requested assemblies by name. A locked list of names being
 * resolved stops the handler from re-entering for the same name. The handler is removed and the
 * domain unloaded whether the measurement succeeds or throws.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Core.WindowsSecurityInfrastructure
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Security.Policy;

    using ValteMex.Orion.ActiveDiagnostics.Common;
    using ValteMex.Orion.ActiveDiagnostics.Strings;

    internal class OidLookupInvoker
    {
        private const long LookupErrorMillisecondsThreshold = 100;
        private const long LookupWarningMillisecondsThreshold = 50;

        internal long? Duration { get; set; }

        private readonly List<string> resolvingAssemblyNames = new List<string>();

        public OidLookupInvoker RunIsolatedMeasurement()
        {
            // Returning this allows chaining, e.g. new
            // OidLookupInvoker().RunIsolatedMeasurement().DiagnoseMeasurement(). If the
            // measurement throws, Duration keeps its previous value.
            Duration = RunIsolatedMeasurementImpl();
            return this;
        }

        [Diagnostic(
            typeof(Resources), "CryptographyOidLookup", KnowledgeBaseId = "5187")]
        public IDiagnosticResult DiagnoseMeasurement()
        {
            if (Duration == null || Duration < 0)
            {
                throw new InvalidOperationException("OID lookup was not measured.");
            }

            long duration = Duration.Value;
            // Example: 30 ms is a success, 75 ms a warning, and 30000 ms (the timeout value) a
            // failure; values of exactly 50 or 100 fall into the milder band.
            if (duration <= LookupWarningMillisecondsThreshold)
            {
                return DiagnosticResult.Success(
                    Resources.CryptographyOidLookupSuccessMessage, duration);
            }

            if (duration <= LookupErrorMillisecondsThreshold)
            {
                return DiagnosticResult.Warning(
                    Resources.CryptographyOidLookupWarningMessage, duration);
            }

            var result = DiagnosticResult.Failure(
                Resources.CryptographyOidLookupFailureMessage, duration);
            // Only the failure result also carries the article number and fragment id.
            result.KnowledgeBaseArticleNumber = 5187;
            result.KnowledgeBaseArticleFragmentId = "domaincontroller";
            return result;
        }

        private long RunIsolatedMeasurementImpl()
        {
            // The handler is attached before the child domain is created, so assembly loads needed
            // while creating and calling the object there can be served by it.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            AppDomainSetup domainSetup = new AppDomainSetup()
            {
                ApplicationBase = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
            };

            // With null evidence, the new domain uses the current domain's evidence.
            AppDomain domain =
                AppDomain.CreateDomain(
                    string.Format("domain-{0}", typeof(OidLookup).Name), null, domainSetup);

            try
            {
                return OidLookup.MeasureLookupTimeInSepareteThreadInDomain(domain);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
                AppDomain.Unload(domain);
            }
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assembly = null;
            var assemblyName = args.Name;
            // If Assembly.Load raises AssemblyResolve again for the same name, the name is already
            // listed, so the nested call returns null instead of recursing.
            if (TryAddAssemblyKey(assemblyName))
            {
                try
                {
                    // A missing assembly or a load failure leaves the result null, so the runtime
                    // reports its own load error.
                    assembly = Assembly.Load(args.Name);
                }
                catch (FileNotFoundException)
                {
                }
                catch (FileLoadException)
                {
                }
                finally
                {
                    // The name is removed in finally, so a later request for it can be resolved
                    // again.
                    RemoveAssemblyKey(assemblyName);
                }
            }

            return assembly;
        }

        private bool TryAddAssemblyKey(string assemblyKey)
        {
            var added = false;
            lock (resolvingAssemblyNames)
            {
                if (!resolvingAssemblyNames.Contains(assemblyKey))
                {
                    resolvingAssemblyNames.Add(assemblyKey);
                    added = true;
                }
            }

            return added;
        }

        private void RemoveAssemblyKey(string assemblyKey)
        {
            lock (resolvingAssemblyNames)
            {
                if (resolvingAssemblyNames.Contains(assemblyKey))
                {
                    // Removes one entry for the name; a name that is not listed is ignored.
                    resolvingAssemblyNames.Remove(assemblyKey);
                }
            }
        }
    }
}
