using System;
using System.Linq;
using System.ServiceProcess;
using Newtonsoft.Json.Linq;
using ValteMex.Logging;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    /// <summary>
    /// Enumerates individual operations using the official "rabbitmqctl.bat" tool from RabbitMQ
    /// together with its required parameters.
    /// </summary>
    /// <remarks>
    /// <para>The results of the execution are left to the caller to interpret.</para>
    /// <para>
    /// RabbitMQ bat files silently set ERRORLEVEL to 0 in some cases of failure. That makes it
    /// difficult to determine outcome by exit code alone. Prefer executing commands that require
    /// exit code information using <see cref="RabbitCommandFactory"/>. Using this class directly
    /// may leave Orion deployments in an inconsistent state when running operations that require an
    /// exact outcome.
    /// </para>
    /// <para>
    /// Usage instructions for the bat file in particular were found in
    /// "rabbit-3.8.30/sbin/rabbitmqctl.bat" from the installer.
    /// </para>
    /// </remarks>
    internal class RabbitCommandFactory
    {
        /// <summary>
        /// Creates a new instance of <see cref="RabbitCommandFactory"/>.
        /// </summary>
        /// <param name="commandEnvironment">
        /// An object that holds all information required to create commands.
        /// </param>
        public RabbitCommandFactory(RabbitCommandEnvironment commandEnvironment)
        {
            // Every command built here goes through the three script factories below, so each one
            // runs with the same environment the caller passed in.
            _commandEnvironment = commandEnvironment ?? throw new ArgumentNullException(nameof(commandEnvironment));
            _rabbitMqCtrl = new RabbitBatFactory(RabbitMqCtlBatFileName, commandEnvironment);
            _rabbitMqPlugins = new RabbitBatFactory(RabbitMqPluginsBatFileName, commandEnvironment);
            _rabbitMqService = new RabbitBatFactory(RabbitMqServiceBatFileName, commandEnvironment);
        }
        
        private const string RabbitMqCtlBatFileName = "rabbitmqctl.bat";
        private const string RabbitMqPluginsBatFileName = "rabbitmq-plugins.bat";
        private const string RabbitMqServiceBatFileName = "rabbitmq-service.bat";

        private readonly RabbitCommandEnvironment _commandEnvironment;
        private readonly RabbitBatFactory _rabbitMqCtrl;
        private readonly RabbitBatFactory _rabbitMqPlugins;
        private readonly RabbitBatFactory _rabbitMqService;

        /// <summary>
        /// <para>
        /// Makes the current node rejoin the cluster and start serving requests again, joining the
        /// cluster in which it was previously a member. The node is asssumed to be stopped.
        /// </para>
        /// </summary>
        public IRabbitBatExecutor CreateStartAppCommand()
        {
            // The public overload always logs start_app output; only the internal startup step of
            // a status query is silenced.
            return CreateStartAppCommand(false);
        }

        /// <summary>
        /// <para>
        /// Makes the current node rejoin the cluster and start serving requests again, joining the
        /// cluster in which it was previously a member. The node is asssumed to be stopped.
        /// </para>
        /// <para>This overload allows specifying that the command should run silently.</para>
        /// </summary>
        /// <param name="silent">Hide output for the <c>start_app</c> command.</param>
        private RabbitBatExecutor CreateStartAppCommand(bool silent)
        {
            RabbitBatExecutor cmd = _rabbitMqCtrl.CreateCommand("start_app");
            if (silent)
            {
                // Replacing every output line with an empty string hides start_app's own output,
                // so a status query shows only the status text in the log.
                cmd.OutputLogFilter = _ => string.Empty;
            }

            return cmd;
        }

        /// <summary>
        /// <para>
        /// Stops the local RabbitMQ application, leaving the Erlang node and any plugins running.
        /// </para>
        /// <para>If the RabbitMQ application is already stopped, this command will succeed.</para>
        /// <para>
        /// Use this command to rejoin a cluster. Other cluster members will observe the node as
        /// being down. It can be later started with <see cref="CreateStartAppCommand"/>, the node
        /// will re-join the cluster.
        /// </para>
        /// </summary>
        public IRabbitBatExecutor CreateStopAppCommand()
        {
            return _rabbitMqCtrl.CreateCommand("stop_app");
        }
        
        /// <summary>
        /// <para>
        /// Makes a <em>RabbitMQ</em> application on another node rejoin the cluster and start
        /// serving requests again, joining the cluster in which it was previously a member. The
        /// other node's <em>RabbitMQ</em> application is asssumed to be stopped.
        /// </para>
        /// <para>
        /// This command uses the Erlang distribution protocol (node name used by other RabbitMQ
        /// cluster members). It requires authentication using cookies shared by cluster members.
        /// </para>
        /// </summary>
        /// <param name="otherHostname">Hostname of another node.</param>
        public IRabbitBatExecutor CreateStartRemoteAppCommand(string otherHostname)
        {
            // Checked here so a null hostname fails before any script is built, with the caller's
            // parameter name in the exception.
            if (otherHostname == null) throw new ArgumentNullException(nameof(otherHostname));
            return _rabbitMqCtrl.CreateCommand(
                "start_app", "-n", GetRabbitNodeName(otherHostname));
        }
        
        /// <summary>
        /// <para>
        /// Stops the <em>RabbitMQ</em> application on another node. The <em>Erlang</em> node will
        /// boot, but the <em>RabbitMQ</em> application will not be started.
        /// </para>
        /// <para>
        /// This command uses the Erlang distribution protocol (node name used by other RabbitMQ
        /// cluster members). It requires authentication using cookies shared by cluster members.
        /// </para>
        /// </summary>
        /// <param name="otherHostname">Hostname of another node.</param>
        public IRabbitBatExecutor CreateStopRemoteAppCommand(string otherHostname)
        {
            if (otherHostname == null) throw new ArgumentNullException(nameof(otherHostname));
            return _rabbitMqCtrl.CreateCommand(
                "stop_app", "-n", GetRabbitNodeName(otherHostname));
        }
        
        /// <summary>
        /// <para>
        /// Instructs node to become member of the cluster that the specified node is in.
        /// </para>
        /// <para>
        /// Stops the local RabbitMQ application, joins the cluster of the other node and starts the
        /// RabbitMQ application again.
        /// </para>
        /// </summary>
        /// <remarks>
        /// <para>Other node should be running at the time of this command. Provided node will be reset automatically before joining the cluster!</para>
        /// </remarks>
        public IRabbitBatExecutor CreateJoinClusterCommand(string otherHostname)
        {
            if (otherHostname == null) throw new ArgumentNullException(nameof(otherHostname));
            // join_cluster is wrapped as stop_app, join_cluster, start_app, so the local
            // application is running again after a successful join.
            return EnsureAppStopped(_rabbitMqCtrl.CreateCommand("join_cluster", GetRabbitNodeName(otherHostname)));
        }

        /// <summary>
        /// <para>
        /// Displays all the nodes that the current node is aware of, grouped by RabbitMQ cluster
        /// (which may contain disconnected nodes).
        /// </para>
        /// <para>
        /// Consider using <see cref="RabbitCommandFactory.CreateStatusCommand"/> to also see
        /// information about the broker generally.
        /// </para>
        /// </summary>
        public IRabbitBatExecutor CreateClusterStatusCommand()
        {
            // Starting the application first lets cluster_status answer on a node whose
            // application was stopped; -q and the erlang formatter keep the output in a form
            // callers can match against.
            return EnsureAppStarted(_rabbitMqCtrl.CreateCommand("cluster_status", "-q", "--formatter", "erlang"), true);
        }
        
        /// <summary>
        /// Allows booting a stopped node incorrectly listed as running.
        /// </summary>
        public IRabbitBatExecutor CreateForceBootCommand()
        {
            return _rabbitMqCtrl.CreateCommand("force_boot");
        }
        
        /// <summary>
        /// Executes a command for an <em>RabbitMQ</em> Windows service. This command will require
        /// administrative rights to execute.
        /// </summary>
        /// <param name="action">Action to execute.</param>
        public IRabbitBatExecutor CreateServiceControlCommand(RabbitManager.ServiceAction action)
        {
            // The enum name becomes the script verb in lower case, for example Start becomes
            // "start", so enum members must match the verbs the service script accepts.
            var cmd = _rabbitMqService.CreateCommand(action.ToString().ToLowerInvariant());
            
            // Avoid throwing exceptions to allow the service controller to attempt recovery.
            cmd.IsSuccessForNonZeroExitCode = results => action switch
            {
                RabbitManager.ServiceAction.Start => 
                    // According to RabbitMQ docs, RabbitMQ "will still return an exit code of 1 if it could not
                    // also confirm that the RabbitMQ broker process itself was started and accepting connections
                    // on the default node and port." Therefore, we check for the service status "running" instead.
                    _commandEnvironment.ServiceHelper.GetServiceStatus() == ServiceControllerStatus.Running,
                
                RabbitManager.ServiceAction.Stop => 
                    _commandEnvironment.ServiceHelper.GetServiceStatus() == ServiceControllerStatus.Stopped,
                
                // "already present" means the service is already installed.
                RabbitManager.ServiceAction.Install => 
                    results.StandardOutput.Contains("already present"),

                _ => throw new ArgumentOutOfRangeException(nameof(action), action, null),
            };
            
            return cmd;
        }
        
        /// <summary>
        /// <para>Enables a RabbitMQ plugin by name.</para>
        /// <para>
        /// Does not require the node to be stopped. <code>cluster-formation.*</code> options will
        /// be ignored when booting a node for the first time.
        /// </para>
        /// </summary>
        /// <param name="pluginName">Plugin name (e.g. "rabbitmq_peer_discovery_classic_config").</param>
        public IRabbitBatExecutor CreateEnablePluginCommand(string pluginName)
        {
            if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));
            return _rabbitMqPlugins.CreateCommand("enable", pluginName);
        }
        
        /// <summary>
        /// Show most of the information that is shown in the Management UI, listing nodes and
        /// enabled plugins as well as memory footprint, file descriptor counts, etc.
        /// </summary>
        /// <remarks>
        /// Consider using
        /// <see cref="RabbitCommandFactory.CreateClusterStatusCommand"/> to see description of
        /// cluster only.
        /// </remarks>
        public IRabbitBatExecutor CreateStatusCommand()
        {
            return _rabbitMqCtrl.CreateCommand("status", "--formatter", "erlang");
        }

        /// <summary>
        /// <para>
        /// Instructs the RabbitMQ node to leave its cluster and return to its virgin state. The
        /// node should be stopped while this command is executed.
        /// </para>
        /// </summary>
        /// <remarks>
        /// <para>
        /// In this mode, the node forgets about its peer nodes - those which have been clustered
        /// with it before. This is useful, for example, in situations where one of the instances is
        /// not responsive or cannot be recovered as described here.
        /// </para>
        /// <para>
        /// When performing a reset, all data such as virtual hosts, users and their permissions,
        /// queues, exchanges, bindings, runtime parameters such as federation upstreams will be
        /// permanently lost.
        /// </para>
        /// <para>
        /// Therefore, reset should only be used on blank nodes that do not have any important data
        /// on them, or nodes that can be discarded without consequences such as lost user-uploaded
        /// content, programmatically defined vhosts, user accounts, queue topology (queues, queue
        /// bindings, exchanges and exchange bindings) and policies.
        /// </para>
        /// <para>
        /// This command is idempotent.
        /// </para>
        /// </remarks>
        public IRabbitBatExecutor CreateResetCommand()
        {
            return EnsureAppStopped(_rabbitMqCtrl.CreateCommand("reset"));
        }
        
        /// <summary>
        /// Resets a node from it's cluster.
        /// </summary>
        /// <param name="otherHostname">Other node.</param>
        public IRabbitBatExecutor CreateResetRemoteCommand(string otherHostname)
        {
            return _rabbitMqCtrl.CreateCommand(
                "reset", "-n", GetRabbitNodeName(otherHostname));
        }
        
        /// <summary>
        /// <para>
        /// Similar to <see cref="CreateResetCommand"/> but resets the node irrespective of whether
        /// it is currently online or offline.
        /// </para>
        /// </summary>
        public IRabbitBatExecutor CreateForceResetCommand()
        {
            return EnsureAppStopped(_rabbitMqCtrl.CreateCommand("force_reset"));
        }
        
        /// <summary>
        /// <para>
        /// Removes a node from the cluster. Removed node will fully reset and will be fully
        /// removed without possibility to rejoin the cluster.
        /// </para>
        /// <para>
        /// Use it when you want to completely remove a node. But it can only be done if the node is
        /// online.
        /// </para>
        /// <para>
        /// It's also possible to run the command using offline mode
        /// (<see cref="CreateForgetClusterNodeOfflineCommand"/>).
        /// </para>
        /// </summary>
        /// <param name="otherHostname">Node that should be removed.</param>
        /// <remarks>
        /// <para>
        /// If the removed node was not online when invoking this command, the removed node will try
        /// to join the removal-did-not-happen cluster on next node start. And it'll also mark
        /// "other" node as down.
        /// </para>
        /// <para><em>RabbitMQ</em> needs to be running while executing.</para>
        /// </remarks>
        public IRabbitBatExecutor CreateForgetClusterNodeOnlineCommand(string otherHostname)
        {
            if (otherHostname == null) throw new ArgumentNullException(nameof(otherHostname));
            var cmd = _rabbitMqCtrl.CreateCommand(
                "forget_cluster_node", GetRabbitNodeName(otherHostname));
            
            // If other node is not part of the cluster, it's already forgotten and this job should be considered successful.
            cmd.IsSuccessForNonZeroExitCode = results => results.StandardError.Contains("{:not_a_cluster_node,"); 
            
            // Forgetting a node online needs the local application running, so start_app runs
            // first.
            return EnsureAppStarted(cmd);
        }
        
        /// <summary>
        /// <para>
        /// Removes a node from the cluster. Removed node will fully reset and will be fully
        /// removed without possibility to rejoin the cluster.
        /// </para>
        /// <para>
        /// Use it when you want to completely remove a node. But it can only be done when the
        /// removed node is offline.
        /// </para>
        /// <para>
        /// It's also possible to run the command using online mode
        /// (<see cref="CreateForgetClusterNodeOnlineCommand"/>).
        /// </para>
        /// </summary>
        /// <param name="otherHostname">Node that should be removed.</param>
        /// <remarks>
        /// <para>
        /// <em>RabbitMQ</em> will try to tell about it's failed node deletion to other nodes when
        /// they all will be started again, but when other nodes start before deleted node, they'll
        /// try to re-add deleted node to the cluster.
        /// </para>
        /// <para><em>RabbitMQ</em> needs to be stopped while executing.</para>
        /// </remarks>
        public IRabbitBatExecutor CreateForgetClusterNodeOfflineCommand(string otherHostname)
        {
            if (otherHostname == null) throw new ArgumentNullException(nameof(otherHostname));
            // In offline mode the command targets the local node by name with -n, and the local
            // application is not stopped or started around it.
            var cmd = _rabbitMqCtrl.CreateCommand(
                "forget_cluster_node", "-n", GetRabbitNodeName(_commandEnvironment.EnvironmentHelper.Hostname), "--offline", GetRabbitNodeName(otherHostname));
            
            // If other node is not part of the cluster, it's already forgotten and this job should be considered successful.
            cmd.IsSuccessForNonZeroExitCode = results => results.StandardError.Contains("{:not_a_cluster_node,");
            
            return cmd;
        }
        
        /// <summary>
        /// <para>
        /// Removes a node from the cluster. Removed node will fully reset and will be fully
        /// removed without possibility to rejoin the cluster.
        /// </para>
        /// <para>
        /// Use it when you want to completely remove a node. But it can only be done when the
        /// removed node is offline.
        /// </para>
        /// <para>
        /// It's also possible to run the command using online mode
        /// (<see cref="CreateForgetClusterNodeOnlineCommand"/>).
        /// </para>
        /// </summary>
        /// <param name="otherHostname">
        /// On which node to execute the forget command (but for local node).
        /// </param>
        /// <remarks>
        /// <para>
        /// <em>RabbitMQ</em> will try to tell about it's failed node deletion to other nodes when
        /// they all will be started again, but when other nodes start before deleted node, they'll
        /// try to re-add deleted node to the cluster.
        /// </para>
        /// <para><em>RabbitMQ</em> needs to be stopped while executing.</para>
        /// </remarks>
        public IRabbitBatExecutor CreateForgetClusterNodeOnRemote(string otherHostname)
        {
            if (otherHostname == null) throw new ArgumentNullException(nameof(otherHostname));
            var cmd = _rabbitMqCtrl.CreateCommand(
                "forget_cluster_node", "-n", GetRabbitNodeName(otherHostname), 
                GetRabbitNodeName(_commandEnvironment.EnvironmentHelper.Hostname));
            
            // The local application is stopped during the remote forget and started again
            // afterwards, because the node being forgotten must be offline.
            return EnsureAppStopped(cmd);
        }

        /// <summary>
        /// Creates a new management user with the specified capabilities.
        /// </summary>
        /// <param name="username">
        /// Valid usernames may contain alphanumeric characters and hyphens. 
        /// </param>
        /// <param name="password">
        /// Passwords may contain any characters. The <c>&</c> character is an important exception.
        /// </param>
        /// <param name="role">The user role to set.</param>
        /// <remarks>
        /// Creating a user that already exists will fail.
        /// </remarks>
        public IRabbitBatExecutor CreateAddUserCommand(string username, string password,
            RabbitManager.UserRole role)
        {
            if (username == null) throw new ArgumentNullException(nameof(username));
            if (password == null) throw new ArgumentNullException(nameof(password));

            var cmdUser = _rabbitMqCtrl.CreateCommand("add_user", username, password);
            
            // The password is part of the command. Stop it from being logged to file and console.
            {
                // Masking replaces every occurrence of the password, including inside other words,
                // and turns a null line into an empty string. An empty password would be passed to
                // Replace as an empty search string.
                Func<string,string> filter = line => line?.Replace(password,"******") ?? string.Empty;
                cmdUser.OutputLogFilter = filter;
                cmdUser.ArgumentLogFilter = filter;
            }
            
            // If user exists, deem it a successful execution.
            cmdUser.IsSuccessForNonZeroExitCode = results => results.StandardError.Contains("already exists"); 
            
            // Grants configure, write and read rights matching every resource name on the default
            // virtual host.
            var cmdPermissions = _rabbitMqCtrl.CreateCommand("set_permissions",
                username, ".*", ".*", ".*");

            // Order is start_app, add_user, then tags if a role is given, then permissions; the
            // script stops at the first step that fails.
            if (role != RabbitManager.UserRole.None)
            {
                // The role's enum name in lower case is used as the tag, for example Administrator
                // becomes "administrator".
                var cmdTags = _rabbitMqCtrl.CreateCommand("set_user_tags", username, role.ToString().ToLowerInvariant());

                return new RabbitScriptExecutor(cmdUser.Name, CreateStartAppCommand(), cmdUser, cmdTags, cmdPermissions);
            }
            else
            {
                return new RabbitScriptExecutor(cmdUser.Name, CreateStartAppCommand(), cmdUser, cmdPermissions);
            }
        }

        /// <summary>
        /// Deletes a management user by name.
        /// </summary>
        /// <param name="username">Username of an existing user.</param>
        public IRabbitBatExecutor CreateDeleteUserCommand(string username)
        {
            if (username == null) throw new ArgumentNullException(nameof(username));
            var cmd = _rabbitMqCtrl.CreateCommand("delete_user", username);
            // Deleting a user that is already gone counts as success, which makes repeated deletes
            // idempotent.
            cmd.IsSuccessForNonZeroExitCode = results => results.StandardError.Contains("does not exist");
            return EnsureAppStarted(cmd);
        }

        /// <summary>
        /// Sets a new policy on virtual host '/'.
        /// </summary>
        /// <param name="name">Name of the policy</param>
        /// <param name="pattern">Pattern (RegEx) to which apply the policy</param>
        /// <param name="definition">A map with arguments to be applied (e.g. <c>{ "federation-upstream-set":"max-hops" }</c>)</param>
        /// <param name="priority">Higher priority policies are matched (applied to objects) first</param>
        /// <param name="applyTo">Whether to apply this policy to exchanges, queues, or all. Accepts <c>exchanges</c>, <c>queues</c>, <c>all</c>.</param>
        public IRabbitBatExecutor CreateSetPolityCommand(string name, string pattern, JObject definition, int priority, string applyTo)
        {
            // The check is case-sensitive, and a null applyTo also fails it. name, pattern and
            // definition are not checked for null.
            if (!new[]{ "exchanges", "queues", "all" }.Contains(applyTo))
            {
                throw new ArgumentOutOfRangeException(nameof(applyTo), applyTo,
                    "Must be one of \"exchanges\", \"queues\" or \"all\".");
            }
            
            var cmd = _rabbitMqCtrl.CreateCommand(
                "set_policy", name, pattern, definition.ToString(Newtonsoft.Json.Formatting.None), "--priority", priority.ToString(), "--apply-to", applyTo);
            return EnsureAppStarted(cmd);
        }

        /// <summary>
        /// Instructs the RabbitMQ node to quickly trigger rotation of its log files, log file rotation then continues
        /// asynchronously.
        /// </summary>
        public IRabbitBatExecutor CreateRotateLogsCommand()
        {
            return _rabbitMqCtrl.CreateCommand("rotate_logs");
        }
        
        /// <summary>
        /// List user names and, optionally, tags
        /// </summary>
        public IRabbitBatExecutor CreateListUsersCommand()
        {
            var cmd = _rabbitMqCtrl.CreateCommand("list_users");
            return EnsureAppStarted(cmd);
        }
        
        private IRabbitBatExecutor EnsureAppStopped(IRabbitBatExecutor command)
        {
            var steps = new[]
            {
                CreateStopAppCommand(),
                command,
                CreateStartAppCommand(),
            };
            
            // The combined script takes the inner command's name, so logs and results show the
            // wrapped operation rather than stop_app.
            return new RabbitScriptExecutor(command.Name, steps);
        }
        
        /// <summary>
        /// Starting the application when it is already running is expected to succeed, so this
        /// wrapper is only a precondition step before the command.
        /// </summary>
        private IRabbitBatExecutor EnsureAppStarted(IRabbitBatExecutor command, bool silentStartup = false)
        {
            var steps = new IRabbitBatExecutor[]
            {
                CreateStartAppCommand(silentStartup), 
                command
            };
            
            return new RabbitScriptExecutor(command.Name, steps);
        }
        
        private static string GetRabbitNodeName(string hostname)
        {
            if (hostname == null) throw new ArgumentNullException(nameof(hostname));
            // The hostname is upper-cased, for example "host1" becomes "rabbit@HOST1". Node names
            // built here must match that case.
            return  $"rabbit@{hostname.ToUpperInvariant()}";
        }
    }
}
