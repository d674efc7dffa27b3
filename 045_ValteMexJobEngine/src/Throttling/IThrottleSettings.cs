using System;

namespace ValteMex.JobEngine.Throttling
{
    public interface IThrottleSettings
    {
        /// <summary>
        /// Define how many jobs execution will be started in ThrottleUntiTime
        /// </summary>
        int ThrottleUnitWeight { get; }
        
        /// <summary>
        /// Define how generate sleep time between job execution
        /// </summary>
        TimeSpan ThrottleUnitTime { get; }

        /// <summary>
        /// Define sleep time between throttling issue job execution (related to not fixed weights)
        /// </summary>
        TimeSpan ThrottleCalculationDelay { get; }

        /// <summary>
        /// Define maximum of execution per decision step (by default decision step is 1s). 
        /// </summary>
        int JobExecutionPerSecondMaximum { get; }

        /// <summary>
        /// Define sleep time demand. Used by job like node delete, import
        /// </summary>
        int JobExecutionPerSecondMinimum { get; }

        /// <summary>
        /// Define bonusing job executions. Add executions per decision step for warm and hot nodes.
        /// </summary>
        int JobExecutionPerSecondBonus { get; }

        TimeSpan UnitWeightRefreshInterval { get; }
    }
}
