/*
 * Keeps the evaluation lead record in a JSON file named EvalInfo.json under the installers
 * location. Each string field is encrypted through IDataProtectionHelper on write and decrypted on
 * read. Get and Set are the only methods that touch the file contents, and the per-part setters
 * load the whole record with Get, replace one part and rewrite the file with Set. Get returns a
 * blank record when the file is missing or cannot be read, parsed or decrypted, while Set lets its
 * errors propagate. FileExists and DeleteFile let a caller detect the file and remove it once its
 * data is kept elsewhere.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.Common.Helpers;
using Newtonsoft.Json;
using System;
using System.IO;
using SystemInterface.IO;

namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    public class EvaluationLeadInfoFileRepository : IEvaluationLeadInfoFileRepository
    {
        private readonly ILogger logger;
        private readonly IDataProtectionHelper dataProtectionHelper;
        private readonly IFile file;
        private readonly string evalInfoFilePath;

        public EvaluationLeadInfoFileRepository(Func<Type, ILogger> loggerFactory, IDataProtectionHelper dataProtectionHelper, IFile file, IInstallerPathsProvider installerPathsProvider)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(dataProtectionHelper, nameof(dataProtectionHelper));
            Require.NotNull(file, nameof(file));
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));

            this.logger = loggerFactory(GetType());
            this.dataProtectionHelper = dataProtectionHelper;
            this.file = file;
            // The path is fixed at construction, so this instance does not see a later change of
            // the installers location.
            this.evalInfoFilePath = Path.Combine(installerPathsProvider.InstallersLocation, "EvalInfo.json");
        }

        public EvaluationLeadInfo Get()
        {
            // A missing file is not treated as an error: it is logged at Debug level and a blank
            // record is returned.
            if (!file.Exists(evalInfoFilePath))
            {
                logger.Debug("EvaluationInfo file does not exists.");
                return new EvaluationLeadInfo();
            }

            logger.Debug("EvaluationInfo file exists. Loading data from file.");

            try
            {
                // The file holds the same shape as EvaluationLeadInfo, but with each string field
                // stored in encrypted form.
                var encryptedInfo = JsonConvert.DeserializeObject<EvaluationLeadInfo>(file.ReadAllText(evalInfoFilePath));

                // Each string is decrypted into new objects, and IsOptedIn is copied without
                // decryption. If the JSON lacks CustomerPersonalInfo, the nested property accesses
                // throw, and the catch below turns that into a blank record.
                return new EvaluationLeadInfo
                {
                    DLUID = dataProtectionHelper.GetDecrypted(encryptedInfo.DLUID),
                    CustomerPersonalInfo = new CustomerPersonalInfo
                    {
                        Email = dataProtectionHelper.GetDecrypted(encryptedInfo.CustomerPersonalInfo.Email),
                        Company = dataProtectionHelper.GetDecrypted(encryptedInfo.CustomerPersonalInfo.Company),
                        FirstName = dataProtectionHelper.GetDecrypted(encryptedInfo.CustomerPersonalInfo.FirstName),
                        LastName = dataProtectionHelper.GetDecrypted(encryptedInfo.CustomerPersonalInfo.LastName),
                        PhoneNumber = dataProtectionHelper.GetDecrypted(encryptedInfo.CustomerPersonalInfo.PhoneNumber),
                        ZipCode = dataProtectionHelper.GetDecrypted(encryptedInfo.CustomerPersonalInfo.ZipCode),
                        Country = dataProtectionHelper.GetDecrypted(encryptedInfo.CustomerPersonalInfo.Country),
                        State = dataProtectionHelper.GetDecrypted(encryptedInfo.CustomerPersonalInfo.State),
                        StdCode = dataProtectionHelper.GetDecrypted(encryptedInfo.CustomerPersonalInfo.StdCode),
                        IsOptedIn = encryptedInfo.CustomerPersonalInfo.IsOptedIn
                    },
                    Details = dataProtectionHelper.GetDecrypted(encryptedInfo.Details)
                };
            }
            catch (Exception e)
            {
                // Any failure in reading, parsing or decrypting gives the same blank record as a
                // missing file, so callers cannot tell the two cases apart.
                logger.Error("Error when getting evaluation information from file.", e);
                return new EvaluationLeadInfo();
            }
        }

        public void Set(EvaluationLeadInfo info)
        {
            // info.CustomerPersonalInfo must be non-null. Its fields are read directly, so a null
            // throws before the file is touched.
            EvaluationLeadInfo encryptedInfo = new EvaluationLeadInfo
            {
                DLUID = dataProtectionHelper.GetEncrypted(info.DLUID),
                CustomerPersonalInfo = new CustomerPersonalInfo
                {
                    Email = dataProtectionHelper.GetEncrypted(info.CustomerPersonalInfo.Email),
                    Company = dataProtectionHelper.GetEncrypted(info.CustomerPersonalInfo.Company),
                    FirstName = dataProtectionHelper.GetEncrypted(info.CustomerPersonalInfo.FirstName),
                    LastName = dataProtectionHelper.GetEncrypted(info.CustomerPersonalInfo.LastName),
                    PhoneNumber = dataProtectionHelper.GetEncrypted(info.CustomerPersonalInfo.PhoneNumber),
                    ZipCode = dataProtectionHelper.GetEncrypted(info.CustomerPersonalInfo.ZipCode),
                    Country = dataProtectionHelper.GetEncrypted(info.CustomerPersonalInfo.Country),
                    State = dataProtectionHelper.GetEncrypted(info.CustomerPersonalInfo.State),
                    StdCode = dataProtectionHelper.GetEncrypted(info.CustomerPersonalInfo.StdCode),
                    IsOptedIn = info.CustomerPersonalInfo.IsOptedIn
                },
                Details = dataProtectionHelper.GetEncrypted(info.Details)
            };

            logger.Debug("Saving EvaluationInfo into file.");
            // WriteAllText replaces the whole file. There is no exception handling here, so write
            // failures reach the caller.
            file.WriteAllText(evalInfoFilePath, JsonConvert.SerializeObject(encryptedInfo));
        }

        public void SetCustomerPersonalInfo(CustomerPersonalInfo info)
        {
            // Each setter is a read-modify-write over the whole file. For example, SetDetails("x")
            // loads the current record, replaces Details, then re-encrypts and rewrites every
            // field.
            EvaluationLeadInfo eval = Get() ?? new EvaluationLeadInfo();
            eval.CustomerPersonalInfo = info;
            Set(eval);
        }

        public void SetDLUID(string DLUID)
        {
            var eval = Get();
            eval.DLUID = DLUID;
            Set(eval);
        }

        public void SetDetails(string details)
        {
            var eval = Get();
            eval.Details = details;
            Set(eval);
        }

        public bool FileExists()
        {
            return file.Exists(evalInfoFilePath);
        }

        public void DeleteFile()
        {
            // Deletion failures are only logged at Warn level, so the file can remain on disk and
            // be found again by a later FileExists check.
            try
            {
                logger.Debug("Removing EvaluationInfo file.");
                file.Delete(evalInfoFilePath);
            }
            catch (Exception e)
            {
                logger.Warn($"Error while removing file: {evalInfoFilePath}", e);
            }
        }
    }
}
