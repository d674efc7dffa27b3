/*
 * Bundles the RabbitMQ install path with the environment, registry, process and service helpers
 * that command executors share, rejecting any null dependency at construction. Initialize reads
 * the Erlang home from the registry helper and sets it as ERLANG_HOME in the current process
 * environment.
 */
using System;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    class RabbitCommandEnvironment
    {
        public RabbitCommandEnvironment(string rabbitPath, IEnvironmentHelper environmentHelper, IRegistryHelper registryHelper,
            ValteMex.Common.Utility.IProcessRunner processRunner, IServiceHelper serviceHelper)
        {
            // This is the install root; RabbitBatExecutor appends sbin and the script name to it.
            RabbitPath = rabbitPath ?? throw new ArgumentNullException(nameof(rabbitPath));
            EnvironmentHelper = environmentHelper ?? throw new ArgumentNullException(nameof(environmentHelper));
            RegistryHelper = registryHelper ?? throw new ArgumentNullException(nameof(registryHelper));
            ProcessRunner = processRunner ?? throw new ArgumentNullException(nameof(processRunner));
            ServiceHelper = serviceHelper ?? throw new ArgumentNullException(nameof(serviceHelper));
        }

	    /// <summary>
	    /// The variable is set on the current process only, so only processes started after this
	    /// call can inherit it.
	    /// </summary>
	    public void Initialize()
	    {
            var erlangHome = RegistryHelper.GetErlangHome();
		    EnvironmentHelper.SetVariable("ERLANG_HOME", erlangHome);
	    }

        public string RabbitPath { get; }

        public IEnvironmentHelper EnvironmentHelper { get; }

        public IRegistryHelper RegistryHelper { get; }

        public ValteMex.Common.Utility.IProcessRunner ProcessRunner { get; }

        public IServiceHelper ServiceHelper { get; }
    }
}
