using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.ProductCatalog.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ValteMex.Administration.InstallExecutor
{
    /// <summary>
    /// Splits 100 percent of progress between MSI steps, weighted by size in MB, and a fixed equal
    /// share for every other step.
    /// </summary>
    internal class InstallationProgressCalculator
    {
        private IExecutor[] installChain;
        /// <summary>
        /// Share of the total that MSI steps take; the remaining 10 is divided evenly among non-MSI
        /// steps.
        /// </summary>
        private float executorsPercentage = 90f;
        private float nonExecutorWeight;
        private float executorWeightPerMB;
        private Dictionary<string, long> msiComputedSizes;
        private ProductModel productModel;

        /// <summary>
        /// Calculate installation progress of installation process.
        /// Installation process consists of basic non-executor steps and MSI file installation.
        /// Because MSI files are biggest target of installation process, calculation of progress has to take into account size of MSI.
        /// This algorithm assigns to all non-executor steps fix weight of progress and for executors it is used size in MB of executor divide by all executors size in MB.
        /// </summary>
        /// <param name="installChain">Table define InstallChain</param>
        public InstallationProgressCalculator(IExecutor[] installChain, ProductModel productModel, ILogger log)
        {
            this.productModel = productModel;
            this.installChain = installChain;
            msiComputedSizes = new Dictionary<string, long>();

            if(productModel is null)
            {
                log.Debug("productModel is NULL, installation progress is calculated from install chain");
            }

            // Runs once here with the default share; the overload below runs it again after
            // replacing the share.
            ComputeWeights();
        }

        public InstallationProgressCalculator(IExecutor[] installChain, ProductModel productModel, ILogger log,
            float executorsPercentage)
            : this(installChain, productModel, log)
        {
            this.executorsPercentage = executorsPercentage;
            ComputeWeights();
        }

        private void ComputeWeights()
        {
            // Sizes are in whole MB, so an MSI smaller than 1 MB adds 0. A chain with no MSI or a
            // zero sum gives a per-MB weight of 0.
            var sumOfMsiSizes = installChain.Where(executor => executor is MsiExecutor).Sum(x => GetCachedInstallerSize(x));
            var numberOfNonMsiSteps = installChain.Where(executor => !(executor is MsiExecutor)).Count();
            // Example: 90 / 450 MB = 0.2 per MB, so a 150 MB MSI weighs 30.
            executorWeightPerMB = sumOfMsiSizes > 0 ? executorsPercentage / sumOfMsiSizes : 0f;
            // With no non-MSI steps this divides by zero and the float result is infinity.
            nonExecutorWeight = (100 - executorsPercentage) / numberOfNonMsiSteps;
        }

        public int GetInstallationProgress(IExecutor currExecutor, float stepProgress)
        {
            // The executor must be in the chain; IndexOf returning -1 makes the indexer below
            // throw.
            var index = Array.IndexOf(installChain, currExecutor);
            // Completed steps add their full weight, and the current step adds only its fractional
            // part.
            return Convert.ToInt32(installChain.Take(index).Sum(x => ComputeStepWeight(x))
                + ComputeStepProgress(installChain[index], stepProgress));
        }

        private float ComputeStepWeight(IExecutor executor)
        {
            if (executor is MsiExecutor)
            {
                return executorWeightPerMB * GetCachedInstallerSize(executor);
            }

            return nonExecutorWeight;
        }

        private long GetCachedInstallerSize(IExecutor executor)
        {
            // Keyed by installer name, so executors that share an installer name are sized once
            // and share one cached value.
            if (!msiComputedSizes.ContainsKey(executor.Item.InstallerName))
            {
                msiComputedSizes.Add(executor.Item.InstallerName, GetMsiSizeWithCabinetFiles(executor));
            }

            return msiComputedSizes[executor.Item.InstallerName];
        }

        private float ComputeStepProgress(IExecutor executor, float progress)
        {
            // stepProgress is a percentage of the step: 50 on a step of weight 30 gives 15.
            return progress * ComputeStepWeight(executor) * 0.01f;
        }

        private long GetMsiSizeWithCabinetFiles(IExecutor executor)
        {
            var exeName = Path.GetFileNameWithoutExtension(executor.Item.InstallerName);

            if(productModel is null)
            {
                return executor.Item.InstallerSizeMbytes;
            }

            // Every installer whose repository string contains the file name without extension is
            // summed, and each size is truncated to whole MB (1 MB = 1,000,000 bytes).
            return productModel.Installers.Where(x => x.Repository.ToString().Contains(exeName))
                                          .Sum(x => x.Size / 1000000);
        }
    }
}
