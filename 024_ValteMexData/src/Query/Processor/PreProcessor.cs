/*
 * Runs each step of the plan over a select statement, passing one shared PreProcessorState through
 * every step, and returns the final statement together with that state. When a step sets Restart,
 * the steps run again from the statement produced so far, using a clean copy of the state. Pre-
 * and post-condition checks depend on a static flag shared by all instances.
 */
using System;
using ValteMex.Data.SWQL.AST;
using ValteMex.Logging;

namespace ValteMex.Data.Query.Processor;

internal sealed class PreProcessor
{
    private static readonly Log log = new Log();
    private static bool checkPreAndPostConditions = false;

    private SelectStatement statement;
    private readonly IPreProcessorPlan _preProcessorPlan;

    public PreProcessor(IPreProcessorPlan preProcessorPlan)
    {
        if (preProcessorPlan == null)
            throw new ArgumentNullException(nameof(preProcessorPlan));

        this._preProcessorPlan = preProcessorPlan;
    }

    internal SelectStatement Process(SelectStatement selectStatement, out PreProcessorState preProcessorState)
    {
        if (selectStatement == null)
            throw new ArgumentNullException(nameof(selectStatement));

        this.statement = selectStatement;
        SelectStatement selectToProcess = this.statement;

        preProcessorState = new PreProcessorState();

        SelectStatement newSelect;
        bool restarting;
        // The loop ends only after a pass in which no step requests a restart. The post-conditions
        // of a step that requests a restart are not checked.
        do
        {
            newSelect = selectToProcess;
            restarting = false;

            // Steps are requested for the statement originally passed in on every pass, even
            // though they run on the current statement.
            foreach (IPreProcessorStep step in this._preProcessorPlan.GetSteps(selectStatement))
            {
                if (CheckPreAndPostConditions)
                {
                    step.CheckPreConditions(newSelect);
                }
                SelectStatement selectBefore = newSelect;
                newSelect = step.Process(newSelect, preProcessorState);
                // Steps that change nothing return the same instance, so comparing references
                // decides whether the new tree is dumped or only a no-change line is logged.
                if (!ReferenceEquals(selectBefore, newSelect))
                {
                    DumpExpression($"After {step.GetType().Name}:", newSelect);
                }
                else
                {
                    log.TraceFormat("After {0}: No change to query.", step.GetType().Name);
                }

                if (preProcessorState.Restart)
                {
                    log.Trace("Restarting query processing.");
                    selectToProcess = newSelect;
                    preProcessorState = preProcessorState.MakeCleanCopy();
                    restarting = true;
                    break;
                }

                if (CheckPreAndPostConditions)
                {
                    step.CheckPostConditions(newSelect);
                }
            }
        } while (restarting);

        return newSelect;
    }

    public static bool CheckPreAndPostConditions
    {
        get => checkPreAndPostConditions;
        set => checkPreAndPostConditions = value;
    }

    /// <summary>
    /// The title, the expression and a blank line are written only when trace logging is enabled.
    /// </summary>
    private static void DumpExpression(string title, SwqlExpression swql)
    {
        if (log.IsTraceEnabled)
        {
            log.Trace(title);
            log.Trace(swql);
            log.Trace("");
        }
    }
}
