/*
 * Declares a read of EvaluationLeadInfo from web settings and a bool SettingExists check that
 * callers can use before reading.
 */
using ValteMex.Administration.Common.ObjectModel;


namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    public interface IWebSettingsDatabaseRepository
    {
        EvaluationLeadInfo GetEvaluationLeadInfoFromWebSettings();

        bool SettingExists();
    }
}
