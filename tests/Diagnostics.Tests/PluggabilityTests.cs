using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Castle.Windsor;
using Microsoft.CSharp;
using Microsoft.Extensions.Logging;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Diags.TelneLor.Extensions;
using ValteMex.Pluggability;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.DirectedAcyclicGraphs;
using ValteMex.Pluggability.IoC;
using Xunit;

namespace Diagnostics.Tests
{
    public class PluggabilityTests
    {
        static PluggabilityTests()
        {
            // The host's part: logging is installed before the framework's classes are used.
            Installer.LoggerProviders = new ILoggerProvider[0];
            new WindsorContainer().Install(new Installer());
        }

        private class FolderPluginInfo : IFileSourcedPluginInfo
        {
            public string PluginPath { get; set; }
            public bool PluginNameMatch(string pluginFileName) => pluginFileName.EndsWith(".Extensions.dll");
        }

        /// <summary>
        /// A plug-in folder holding 135's product info and a plug-in compiled here from source.
        /// </summary>
        private static string PluginFolder(string assemblyName, string source)
        {
            string folder = Path.Combine(Path.GetTempPath(), "plugins-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            string bin = Path.GetDirectoryName(typeof(PluggabilityTests).Assembly.Location);
            File.Copy(typeof(TelneLorProductInfo).Assembly.Location, Path.Combine(folder, "ValteMex.Diags.TelneLor.Extensions.dll"));
            var parameters = new CompilerParameters(new[]
            {
                "System.dll", "System.Core.dll",
                Path.Combine(bin, "ValteMex.Pluggability.Contract.dll"),
                Path.Combine(bin, "ValteMex.Diags.Extensions.Common.dll"),
                typeof(TelneLorProductInfo).Assembly.Location
            }, Path.Combine(folder, assemblyName + ".dll"));
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>()));
            return folder;
        }

        [Fact]
        public void KeyedCacheReportsAKeyClaimedTwiceAndKeepsTheFirstPlugin()
        {
            string folder = PluginFolder("ValteMex.Diags.Other.Extensions", @"
                public class OtherProductInfo : ValteMex.Diags.Extensions.Common.ProductInfo
                {
                    public override System.Collections.Generic.IEnumerable<string> PluginKeys => new[] { ""Other"", ""TelneLor"" };
                    public override System.Collections.Generic.IEnumerable<string> InstalledAssemblyFolders => new string[0];
                }");
            var manager = new FileSourcedPluginManager(new FolderPluginInfo { PluginPath = folder });
            var cache = new KeyedPluginInstancesCache<ProductInfo, string>(manager);

            var results = cache.Load();

            var duplicate = Assert.Single(results.Duplicates);
            Assert.Equal("TelneLor", duplicate.Key);
            Assert.Equal(4, results.PluginsLoaded + results.Duplicates.Count);
            Assert.Same(duplicate.PluginExisted, cache.GetPlugin("TelneLor"));
            Assert.Equal("OtherProductInfo", cache.GetPlugin("Other").GetType().Name);
            Assert.Equal("TelneLorProductInfo", cache.GetPlugin((string)null).GetType().Name);
        }

        [Fact]
        public void PluginsComeInTheOrderOfTheirDependsOnAttributes()
        {
            string folder = PluginFolder("ValteMex.Diags.Ordered.Extensions", @"
                using ValteMex.Pluggability.Contract;
                [DependsOn(typeof(Second))] public class Third : ValteMex.Diags.Extensions.Common.ProductInfo
                {
                    public override System.Collections.Generic.IEnumerable<string> PluginKeys => new[] { ""3"" };
                    public override System.Collections.Generic.IEnumerable<string> InstalledAssemblyFolders => new string[0];
                }
                [DependsOn(typeof(First))] public class Second : Third { }
                [DependsOn(typeof(ValteMex.Diags.TelneLor.Extensions.TelneLorProductInfo))] public class First : Third { }");
            var manager = new FileSourcedPluginManager(new FolderPluginInfo { PluginPath = folder });

            var plugins = manager.GetPluginInstances<ProductInfo>(new SelfDirectedDAGraph<ProductInfo>());

            Assert.Equal(new[] { "TelneLorProductInfo", "First", "Second", "Third" }, plugins.Select(p => p.GetType().Name));
        }

        [Fact]
        public void ACycleOfDependenciesIsRefused()
        {
            string folder = PluginFolder("ValteMex.Diags.Cycle.Extensions", @"
                using ValteMex.Pluggability.Contract;
                [DependsOn(typeof(B))] public class A : ValteMex.Diags.Extensions.Common.ProductInfo
                {
                    public override System.Collections.Generic.IEnumerable<string> PluginKeys => new[] { ""A"" };
                    public override System.Collections.Generic.IEnumerable<string> InstalledAssemblyFolders => new string[0];
                }
                [DependsOn(typeof(A))] public class B : A { }");
            var manager = new FileSourcedPluginManager(new FolderPluginInfo { PluginPath = folder });

            var error = Assert.Throws<Exception>(() => manager.GetPluginTypes(typeof(ProductInfo), new SelfDirectedDAGraph<ProductInfo>()));
            Assert.Contains("cycle", error.Message);
        }
    }
}
