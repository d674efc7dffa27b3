/*
 * Declares file-backed storage for EvaluationLeadInfo: a whole-object Get and Set, setters for
 * single parts, and FileExists and DeleteFile for the backing file.
 */
using ValteMex.Administration.Common.ObjectModel;
using System.IO;

namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    public interface IEvaluationLeadInfoFileRepository
    {

        /// <exception cref="FileNotFoundException" />
        EvaluationLeadInfo Get();
        void Set(EvaluationLeadInfo info);
        /// <summary>Input string columns are saved as non-URL decoded</summary>
        void SetCustomerPersonalInfo(CustomerPersonalInfo info);
        void SetDLUID(string DLUID);
        void SetDetails(string details);
        /// <summary>
        /// Callers can check this before Get, whose documented failure is FileNotFoundException.
        /// </summary>
        bool FileExists();
        void DeleteFile();
    }
}
