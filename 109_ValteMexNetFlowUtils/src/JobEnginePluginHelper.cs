/*
 * Finds the plugin folder of the job engine service and makes sure it exists. The path comes from
 * a registry value; when that is empty, it falls back to a folder next to the service executable,
 * which GetJobEnginePath locates by checking the standard and the x86 common program files folders
 * in turn. The folder is created when missing, so callers always get an existing directory or an
 * exception.
 */
using System;
using System.IO;
using ValteMex.Logging;

namespace ValteMex.Netflow.Utils
{
    public static class JobEnginePluginHelper
    {
        private static readonly Log log = new Log();

        private const string jobEngineServiceExecutable = @"JobEngine.v2\SWJobEngineSvc2.exe";

        public const string NetflowJobsPluginAssembly = "ValteMex.Netflow.Jobs";

        private const string jobEngineSubKey = @"Software\Valtemex\JobEngine.v2";

        private const string pluginsKey = "PluginsDir";

        public static string GetJobEnginePluginDirPath()
        {
            // The direct cast throws InvalidCastException if the stored value is not a string.
            string jobEnginePluginsDirPath = (string)RegistryHelper.GetRegistryValue(jobEngineSubKey, pluginsKey);

            if (string.IsNullOrEmpty(jobEnginePluginsDirPath))
            {
                // The fallback is <CommonProgramFiles>\Valtemex\JobEngine\plugins. Note that this
                // is JobEngine, not the JobEngine.v2 folder that holds the service executable.
                string jobEnginePath = GetJobEnginePath() + "\\JobEngine";
                log.Info("Unable to find plugins folder for Job Engine v2");
                jobEnginePluginsDirPath = Path.Combine(jobEnginePath, "plugins");
            }

            // Runs for both the registry path and the fallback path, so a registered but absent
            // folder is also created.
            if (!Directory.Exists(jobEnginePluginsDirPath))
            {
                log.Info("Plugins folder for Job Engine v2 does not exist");
                Directory.CreateDirectory(jobEnginePluginsDirPath);
            }

            return jobEnginePluginsDirPath;
        }

        private static string GetJobEnginePath()
        {
            // The 64-bit location is checked first; the x86 folder is used only when the
            // executable is not found there.
            string commonProgramFilesPath = Environment.GetEnvironmentVariable("CommonProgramFiles");
            if (!string.IsNullOrEmpty(commonProgramFilesPath))
            {
                string jobEnginePath = Path.Combine(commonProgramFilesPath, "Valtemex");
                if (File.Exists(Path.Combine(jobEnginePath, jobEngineServiceExecutable)))
                {
                    return jobEnginePath;
                }
            }

            commonProgramFilesPath = Environment.GetEnvironmentVariable("CommonProgramFiles(x86)");
            if (!string.IsNullOrEmpty(commonProgramFilesPath))
            {
                string jobEnginePath = Path.Combine(commonProgramFilesPath, "Valtemex");
                var jobEngineServicePath = Path.Combine(jobEnginePath, jobEngineServiceExecutable);
                if (File.Exists(jobEngineServicePath))
                {
                    return jobEnginePath;
                }
            }

            // Reached when neither folder contains the service executable, so
            // GetJobEnginePluginDirPath throws only when the registry value is empty and the
            // executable is not found.
            throw new ApplicationException("Unable to determine Job Engine location");
        }
    }
}
