using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    /// <summary>
    /// Database store for evaluation lead info. The setters create the row if it is missing, and
    /// TableExists creates the table, so both calls have side effects.
    /// </summary>
    public interface IEvaluationLeadInfoDatabaseRepository
    {
        /// <summary>Non existing columns will return <c>null</c></summary>
        /// <exception cref="System.Data.SqlClient.SqlException" />
        EvaluationLeadInfo Get();

        /// <summary>Non existing columns will return <c>null</c>.<br/>String columns are loaded as non-URL decoded.</summary>
        /// <exception cref="System.Data.SqlClient.SqlException" />
        CustomerPersonalInfo GetCustomerPersonalInfo();

        /// <summary>Non existing columns will return <c>null</c>.</summary>
        string GetDLUID();

        /// <summary>Non existing columns will return <c>null</c></summary>
        string GetDetails();

        /// <summary>NOTE! Inserts a row to the table if not exists</summary>
        /// <exception cref="System.Data.SqlClient.SqlException" />
        void Set(EvaluationLeadInfo info);

        /// <summary>Input string columns are saved as non-URL decoded</summary>
        /// <exception cref="System.Data.SqlClient.SqlException" />
        void SetCustomerPersonalInfo(CustomerPersonalInfo info);

        /// <summary>NOTE! Inserts a row to the table if not exists</summary>
        /// <exception cref="System.Data.SqlClient.SqlException" />
        void SetDLUID(string DLUID);

        /// <summary>NOTE! Inserts a row to the table if not exists</summary>
        /// <exception cref="System.Data.SqlClient.SqlException" />
        void SetDetails(string details);

        /// <summary>NOTE! Creates the table in case of not existing</summary>
        /// <exception cref="System.Data.SqlClient.SqlException" />
        bool TableExists();

    }
}
