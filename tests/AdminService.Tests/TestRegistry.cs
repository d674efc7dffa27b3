using System;
using System.IO;

namespace AdminService.Tests
{
    /// <summary>
    /// A registry store of this test run's own, named before any class of this assembly runs: whichever
    /// test first opens HKLM (directly or through the code it tests) fixes Mono's store for the process,
    /// and the install path the tests write must not reach this machine's shared store.
    /// </summary>
    internal static class TestRegistry
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void UseOwnStore()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "adminservice-registry-" + Guid.NewGuid().ToString("N")));
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>Declared here: net48 does not hold it; the compiler calls the marked method from the module's initializer.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
