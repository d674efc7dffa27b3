/*
 * Declares the WCF contract for threshold configuration. It covers baseline statistics for a named
 * threshold on an instance, evaluating warning and critical formulas, validating a formula, saving
 * a threshold, and histogram and chart data. The types chain together. BaselineValues from
 * GetBaselineValues or GetBaselineValuesForAllTimeFrames feeds ComputeThresholds.
 * ThresholdMinMaxValue from GetThresholdMinMaxValues feeds both ProcessThresholds operations.
 * ThresholdComputationResult is the shared output of computing and processing.
 */
using ValteMex.Orion.Core.Models;
using ValteMex.Orion.Core.Common.Models.Thresholds;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [ServiceContract(Name = "CoreBusinessLayerThreshold", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerThreshold
    {
        [OperationContract(Name = "GetBaselineValues")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        BaselineValues GetBaselineValues(string thresholdName, int instanceId);

        [OperationContract(Name = "GetBaselineValuesForAllTimeFrames")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<BaselineValues> GetBaselineValuesForAllTimeFrames(string thresholdName, int instanceId);

        /// <summary>
        /// The wire name is singular while the C# method is plural. Clients bound to the wire
        /// contract use the singular form, so neither should change alone.
        /// </summary>
        [OperationContract(Name = "ComputeThreshold")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ThresholdComputationResult ComputeThresholds(string thresholdName, int instanceId, string warningFormula, string criticalFormula, BaselineValues baselineValues, ThresholdOperatorEnum thresholdOperator);

        /// <summary>
        /// WCF does not allow two operations with the same name in one contract. This overload and
        /// the next therefore need distinct wire names, "ProcessThresholds" and
        /// "ProcessThresholdsNullable".
        /// </summary>
        [OperationContract(Name = "ProcessThresholds")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ThresholdComputationResult ProcessThresholds(double warningThreshold, double criticalThreshold, ThresholdOperatorEnum oper, ThresholdMinMaxValue minMaxValues);

        /// <summary>
        /// Pairs each level's value with a bool enabled flag, in place of nullable doubles.
        /// </summary>
        [OperationContract(Name = "ProcessThresholdsNullable")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ThresholdComputationResult ProcessThresholds(bool warningEnabled, double warningThreshold, bool criticalEnabled, double criticalThreshold, ThresholdOperatorEnum oper, ThresholdMinMaxValue minMaxValues);

        /// <summary>
        /// Checks one formula for a specific level and operator, and reports the outcome as a
        /// ValidationResult object.
        /// </summary>
        [OperationContract(Name = "IsFormulaValid")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ValidationResult IsFormulaValid(string thresholdName, string formula, ThresholdLevel level, ThresholdOperatorEnum thresholdOperator);

        [OperationContract(Name = "GetThresholdMinMaxValues")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ThresholdMinMaxValue GetThresholdMinMaxValues(string thresholdName, int instanceId);

        /// <summary>
        /// Takes a whole Threshold model and returns an int.
        /// </summary>
        [OperationContract(Name = "SetThreshold")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int SetThreshold(Threshold threshold);

        [OperationContract(Name = "GetHistogramForStatisticalData")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        StatisticalDataHistogram[] GetHistogramForStatisticalData(string thresholdName, int instanceId);

        [OperationContract(Name = "GetStatisticalDataChartName")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        string GetStatisticalDataChartName(string thresholdName);

        [OperationContract(Name = "GetThresholdInstanceName")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        string GetThresholdInstanceName(string thresholdName, int instanceId);
    }
}
