/*
 * Source of SqlConnection objects, marked Obsolete with a message that limits its use to
 * ConfigWizard.
 */
using System;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    [Obsolete("This api should not be used except in ConfigWizard")]
    public interface ISqlConnectionFactory
    {
        SqlConnection CreateConnection();
    }
}
