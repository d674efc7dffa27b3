/*
 * Runs one diagnostic method by reflection on a thread-pool delegate and turns its outcome into a
 * status on its DiagnosticNode. RunDiagnostic builds arguments through BuildParameters and
 * ResolveParameter, starts the call, then waits for completion, an optional skip handle or the
 * timeout. A completed call goes through ProcessResult, which copies the returned result onto the
 * node. The finally block records the node as passed or not run in the environment criteria, then
 * stamps duration, finish time and status.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValteMex.Orion.ActiveDiagnostics.Common;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Logging;
using System.Reflection;
using ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Invokes the method defined by a DiagnosticNode with an
    /// injected a IDiagnosticContext object and handles the exceptions
    /// so the suite doesn't have to
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DiagnosticMethodInvoker
    {
        private readonly ISuiteExecutionContext _context;
        private readonly IEnvironmentCriteria _environmentCriteria;

        public DiagnosticMethodInvoker(ISuiteExecutionContext context, IEnvironmentCriteria environmentCriteria)
        {
            _context = context;
            _environmentCriteria = environmentCriteria;
        }

        /// <summary>
        /// waitHandle acts as the skip signal, and args feeds parameters marked FromArgs or typed
        /// object[]. Apart from the null check, every exception, including one thrown by the
        /// diagnostic, is caught and reported as Error.
        /// </summary>
        public void RunDiagnostic(DiagnosticNode diagnosticNode, WaitHandle waitHandle = null, object[] args = null)
        {
            if (diagnosticNode == null)
                throw new ArgumentNullException("diagnosticNode");

            // A node left at Timeout 0 therefore gets 30000 ms.
            int timeout = diagnosticNode.Timeout <= 0 ? 30000 : diagnosticNode.Timeout;

            DiagnosticStatus diagnosticStatus = DiagnosticStatus.None;
            // Started before parameters are built, so Duration includes parameter resolution and
            // the wait for the call to start.
            var sW = System.Diagnostics.Stopwatch.StartNew();

            try
            {
                var parameters = BuildParameters(diagnosticNode, args);
                // Set when the delegate begins executing, so the timeout is counted from the
                // method's actual start rather than from when it was queued.
                var startHandle = new AutoResetEvent(false);
                Func<object> deligate = () =>
                {
                    startHandle.Set();
                    return diagnosticNode.DiagnosticMethod.Invoke(diagnosticNode.DiagnosticSuite, parameters);
                };

                System.IAsyncResult ar = deligate.BeginInvoke(null, null);

                var handles = new List<WaitHandle>();
                // WaitAny returns the lowest index among signalled handles, so a finished call
                // (index 0) counts as complete even if skip (index 1) was also signalled.
                handles.Add(ar.AsyncWaitHandle);
                if (waitHandle != null)
                    handles.Add(waitHandle);

                // wait for deligate to signal start
                startHandle.WaitOne();

                // With nothing signalled within timeout, WaitAny returns WaitHandle.WaitTimeout,
                // which lands in default. Case 1 occurs only when a skip handle was supplied.
                switch (WaitHandle.WaitAny(handles.ToArray(), timeout, false))
                {
                    // complete
                    case 0:
                        {
                            // EndInvoke rethrows an exception from the diagnostic, sending it to
                            // the catch block instead of ProcessResult.
                            diagnosticStatus = ProcessResult(diagnosticNode, deligate.EndInvoke(ar));
                            break;
                        }

                    // skip button pushed
                    case 1:
                        {
                            diagnosticStatus = DiagnosticStatus.Skipped;
                            diagnosticNode.Explanation = Resources.DiagnosticSkippedErrorMessage;
                            break;
                        }

                    // timed out
                    default:
                        {
                            diagnosticStatus = DiagnosticStatus.Error;
                            Log.WarnFormat("Diagnostic '{0}' timed out.", diagnosticNode.DisplayNameInDefaultLocale);
                            diagnosticNode.Explanation = Resources.DiagnosticTimedOutErrorMessage;
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                diagnosticStatus = DiagnosticStatus.Error;
                var errorMessage = ex.Message;
                var loggingMessage = ex.Message;
                // MethodInfo.Invoke wraps the diagnostic's exception in a
                // TargetInvocationException, so the inner message is shown. An exception raised
                // here directly, such as ProcessResult's InvalidCastException, has no inner one
                // and keeps its own message.
                if (ex.InnerException != null)
                {
                    errorMessage = ex.InnerException.Message;
                    if (ex.InnerException is ILocalizedDiagnosticsException)
                    {
                        loggingMessage = ((ILocalizedDiagnosticsException)ex.InnerException).LogginMessage;
                    }
                }
                diagnosticNode.Explanation = string.Format(Resources.DiagnosticExceptionErrorMessage, errorMessage);
                Log.Error(loggingMessage, ex);
            }
            finally
            {
                // Success and Warning count as passed for later checks; Failure, Error and Skipped
                // count as not run, so their dependents are skipped. None falls into neither and is
                // not recorded.
                if (diagnosticStatus == DiagnosticStatus.Success || diagnosticStatus == DiagnosticStatus.Warning)
                {
                    _environmentCriteria.AddPassed(diagnosticNode.FullNameInternal);
                }
                else if (diagnosticStatus == DiagnosticStatus.Failure || diagnosticStatus == DiagnosticStatus.Error || diagnosticStatus == DiagnosticStatus.Skipped)
                {
                    _environmentCriteria.AddNotRun(diagnosticNode.FullNameInternal);
                }
                sW.Stop();
                // Timing is set before UpdateStatus so StatusUpdated handlers read final values.
                diagnosticNode.Duration = sW.Elapsed;
                diagnosticNode.FinishTime = System.DateTime.Now;
                diagnosticNode.UpdateStatus(diagnosticStatus);
            }
        }

        /// <summary>
        /// Resets the node and sets the given status, None by default. Whatever that status is, the
        /// node is recorded as not run.
        /// </summary>
        public void SkipDiagnostic(DiagnosticNode diagnosticNode, DiagnosticStatus status = DiagnosticStatus.None)
        {
            diagnosticNode.Reset();
            diagnosticNode.UpdateStatus(status);
            _environmentCriteria.AddNotRun(diagnosticNode.FullNameInternal);
        }

        /// <summary>
        /// An IDiagnosticResult is tested first, so a value implementing both interfaces takes that
        /// path and has its fields copied to the node. A sequence becomes ChildResults, and the
        /// node computes the status. A null or other value throws InvalidCastException, which
        /// RunDiagnostic reports as Error.
        /// </summary>
        private DiagnosticStatus ProcessResult(DiagnosticNode diagnosticNode, object result)
        {
            DiagnosticStatus statusResult;
            var methodResult = result as IDiagnosticResult;
            if (methodResult == null)
            {
                var enumerableMethodResult = result as IEnumerable<IDiagnosticResult>;
                if (enumerableMethodResult == null)
                {
                    throw new InvalidCastException("Active Diagnostics methods marked with Diagnostic attribute must have a return type of IDiagnosticResult or IEnumerable<IDiagnosticResult>");
                }

                diagnosticNode.ChildResults = new List<IDiagnosticResult>(enumerableMethodResult).ToArray();
                statusResult = diagnosticNode.GetComputedStatus();
            }
            else
            {
                statusResult = methodResult.GetComputedStatus();

                diagnosticNode.Explanation = methodResult.Explanation;
                diagnosticNode.Resolution = methodResult.Resolution;
                diagnosticNode.KnowledgeBaseId = methodResult.KnowledgeBaseId;
                diagnosticNode.HelpLoaderTopic = methodResult.HelpLoaderTopic;
                diagnosticNode.HelpLoaderModule = methodResult.HelpLoaderModule;
                diagnosticNode.KnowledgeBaseArticleNumber = methodResult.KnowledgeBaseArticleNumber;
                diagnosticNode.KnowledgeBaseArticleFragmentId = methodResult.KnowledgeBaseArticleFragmentId;
                diagnosticNode.AlwaysDisplayInDiagnosticsReport = methodResult.AlwaysDisplayInDiagnosticsReport;

                // Only a non-empty set replaces the node's ChildResults; otherwise whatever the
                // node held stays.
                if (methodResult.ChildResults != null && methodResult.ChildResults.Length > 0)
                {
                    diagnosticNode.ChildResults = methodResult.ChildResults;
                }
            }

            return statusResult;
        }

        /// <summary>
        /// Produces one argument per declared parameter in declaration order. An unmatched
        /// parameter gets null, which Invoke turns into the default value for a value type.
        /// </summary>
        private object[] BuildParameters(IDiagnosticNode diagnosticNode, object[] args)
        {
            var diagnosticMethodParameters = diagnosticNode.DiagnosticMethod.GetParameters();
            object[] parameters = new object[diagnosticMethodParameters.Length];

            for (int i = 0; i < diagnosticMethodParameters.Length; i++)
                parameters[i] = ResolveParameter(diagnosticMethodParameters[i], args);

            return parameters;
        }

        /// <summary>
        /// FromArgs takes precedence over type matching. The type tests are exact, and an object[]
        /// parameter receives the whole args array, possibly null.
        /// </summary>
        private object ResolveParameter(ParameterInfo parameterInfo, object[] args)
        {
            var fromArgsAttribute = parameterInfo.GetCustomAttribute<FromArgsAttribute>();
            if (fromArgsAttribute != null)
            {
                return ResolveParameterFromArgs(parameterInfo, args, fromArgsAttribute.Index);
            }

            if (parameterInfo.ParameterType == typeof(ISuiteExecutionContext))
            {
                return _context;
            }
            else if (parameterInfo.ParameterType == typeof(object[]))
            {
                return args;
            }

            return null;
        }

        /// <summary>
        /// Returns null when args is null, the index is past the end or the entry is null. An entry
        /// of exactly the parameter type passes unchanged. Otherwise Convert.ChangeType turns, for
        /// example, "5" into int 5, while "abc" for an int is logged and yields null.
        /// </summary>
        private object ResolveParameterFromArgs(ParameterInfo parameterInfo, object[] args, int index)
        {
            if (args == null || index >= args.Length)
            {
                return null;
            }

            var arg = args[index];
            if (arg == null)
            {
                return null;
            }

            if (arg.GetType() == parameterInfo.ParameterType)
            {
                return arg;
            }

            try
            {
                return Convert.ChangeType(arg, parameterInfo.ParameterType);
            }
            catch (Exception ex)
            {
                Log.Error($"{nameof(ResolveParameterFromArgs)} error. Falling back to default value.", ex);
                return null;
            }
        }

        private static readonly Log Log = new Log();
    }
}
