using System;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32;
using ValteMex.MessageBus.RabbitMQ;
using Xunit;

namespace MessageBus.Tests
{
    // Erlang's registry key is written as its installer would; RabbitMQ's scripts are not on this
    // machine, so every command is built and run and fails.
    public class RabbitManagerTests : IDisposable
    {
        private const string ErlangKey = @"SOFTWARE\Ericsson\Erlang\9.0";
        private readonly string rabbitPath = Path.Combine(Path.GetTempPath(), "rabbit-" + Guid.NewGuid());
        private readonly string rabbitBase;

        public RabbitManagerTests()
        {
            rabbitBase = Path.Combine(rabbitPath, "base");
            Directory.CreateDirectory(Path.Combine(rabbitBase, "log"));
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(ErlangKey, false);
            Directory.Delete(rabbitPath, true);
        }

        private RabbitManager CreateManagerWithErlang()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(ErlangKey))
                key.SetValue(null, Path.Combine(rabbitPath, "erl"));
            return new RabbitManager(rabbitPath, rabbitBase);
        }

        [Fact]
        public void WithoutErlangTheManagerIsNotCreated()
        {
            var e = Assert.Throws<ApplicationException>(() => new RabbitManager(rabbitPath, rabbitBase));
            Assert.Equal("Erlang path not found in registry.", e.Message);
        }

        [Fact]
        public void CommandsRunAndFailAsTheManagerHandlesIt()
        {
            RabbitManager manager = CreateManagerWithErlang();
            Assert.Equal(Path.Combine(rabbitPath, "erl"), Environment.GetEnvironmentVariable("ERLANG_HOME"));

            // The service script cannot run: the start is reported as failed.
            var start = Assert.Throws<RabbitManagementException>(() => manager.ServiceControl(RabbitManager.ServiceAction.Start));
            Assert.Equal("Failed to start service RabbitMQ", start.Message);

            // Removing a node reports its outcome instead of throwing.
            Assert.False(manager.TryRemoveNodeFromCluster("host2"));

            // Other commands pass the process error on.
            var addUser = Assert.Throws<Win32Exception>(() => manager.AddUser("orion", "secret", RabbitManager.UserRole.Administrator));
            Assert.Contains(Path.Combine(rabbitPath, "sbin", "rabbitmqctl.bat"), addUser.Message);
        }

        [Fact]
        public void StartupProblemsAreReadFromTheNodeLog()
        {
            RabbitManager manager = CreateManagerWithErlang();
            string log = Path.Combine(rabbitBase, "log", $"rabbit@{Environment.MachineName}.log");

            File.WriteAllText(log, "2024-05-01 10:00:00 [error] <0.273.0> Error while waiting for Mnesia tables: {timeout_waiting_for_tables,[rabbit_user]}\n");
            Assert.True(manager.NeedsForceBoot());
            Assert.False(manager.NeedsInconsistentClusterFix(out _));

            File.WriteAllText(log, "BOOT FAILED\n{error,{inconsistent_cluster,\"Node 'rabbit@HOST2' thinks it's clustered with node 'rabbit@HOST1', but 'rabbit@HOST1' disagrees\"}}\n");
            Assert.False(manager.NeedsForceBoot());
            Assert.True(manager.NeedsInconsistentClusterFix(out string node));
            Assert.Equal("HOST1", node);
        }

        [Fact]
        public void ConfigurationIsParsedAndWrittenBack()
        {
            RabbitManager manager = CreateManagerWithErlang();
            string config = Path.Combine(rabbitBase, "rabbitmq.config");
            File.WriteAllText(config, "% broker settings\n[{rabbit,[{tcp_listeners,[5672]},{cluster_name,<<\"orion\">>}]},{'rabbitmq_management',[]}].\n");

            manager.EditConfig(_ => { });

            Assert.Equal(
                "[" + Environment.NewLine +
                "  {rabbit, [" + Environment.NewLine +
                "    {tcp_listeners, [5672]}," + Environment.NewLine +
                "    {cluster_name, <<\"orion\">>}" + Environment.NewLine +
                "  ]}," + Environment.NewLine +
                "  {rabbitmq_management, []}" + Environment.NewLine +
                "]." + Environment.NewLine,
                File.ReadAllText(config));
        }

        [Fact]
        public void ClusterStatusIsReadFromTheErlangOutput()
        {
            RabbitClusterStatus status = RabbitClusterStatus.Parse(
                "[{nodes,[{disc,['rabbit@HOST1','rabbit@HOST2']},{ram,['rabbit@HOST3']}]},{running_nodes,['rabbit@HOST1']},{cluster_name,<<\"rabbit@HOST1\">>},{partitions,[]},{alarms,[{'rabbit@HOST1',[]}]}]");

            Assert.Equal(new[] { "rabbit@HOST1", "rabbit@HOST2", "rabbit@HOST3" }, status.Nodes);
            Assert.Equal(new[] { "rabbit@HOST1" }, status.RunningNodes);
            Assert.Equal("rabbit@HOST1", status.ClusterName);
        }
    }
}
