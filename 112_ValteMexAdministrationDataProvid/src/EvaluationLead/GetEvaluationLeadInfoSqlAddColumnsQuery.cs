/*
 * Brings the SWA_EvaluationLeadInfo table up to date by adding the nullable Country, State,
 * StdCode and IsOptedIn columns when they are absent, then reports completion as true.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    public class GetEvaluationLeadInfoSqlAddColumnsQuery : ISqlDbQuery<bool>
    {
        public bool IsProcedure { get; }

        public string GetSqlQuery()
        {
            // Each ALTER is guarded by a sys.columns check, so running the script again adds
            // nothing. The final SELECT 1 gives Read a row to return.
            return @"
IF NOT EXISTS (SELECT 1 FROM sys.columns WHERE object_id = OBJECT_ID(N'[dbo].[SWA_EvaluationLeadInfo]') AND name = 'Country')
    ALTER TABLE dbo.SWA_EvaluationLeadInfo ADD Country NVARCHAR(MAX) NULL
IF NOT EXISTS (SELECT 1 FROM sys.columns WHERE object_id = OBJECT_ID(N'[dbo].[SWA_EvaluationLeadInfo]') AND name = 'State')
    ALTER TABLE dbo.SWA_EvaluationLeadInfo ADD [State] NVARCHAR(MAX) NULL
IF NOT EXISTS (SELECT 1 FROM sys.columns WHERE object_id = OBJECT_ID(N'[dbo].[SWA_EvaluationLeadInfo]') AND name = 'StdCode')
    ALTER TABLE dbo.SWA_EvaluationLeadInfo ADD StdCode NVARCHAR(MAX) NULL
IF NOT EXISTS (SELECT 1 FROM sys.columns WHERE object_id = OBJECT_ID(N'[dbo].[SWA_EvaluationLeadInfo]')	AND name = 'IsOptedIn')
	ALTER TABLE dbo.SWA_EvaluationLeadInfo ADD IsOptedIn BIT NULL
SELECT 1
";
        }

        public bool Read(IDataReader dataReader)
        {
            if (!dataReader.Read())
            {
                throw new InvalidOperationException("Cannot get EvaluationLeadInfoSqlAddColumns query result");
            }

            // Any first-column value other than 1 gives false.
            return dataReader.GetInt32(0) == 1;
        }
    }
}
