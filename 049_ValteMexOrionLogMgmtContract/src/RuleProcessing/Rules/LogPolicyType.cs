namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Rules
{
    public enum LogPolicyType
    {
        Unknown, // unsupported
        GlobalPreProcessing, // not accessible for user => syslog minimum & drop filters
        Global, // not accessible for user => indexes the log entries
        LogSource, // only sub-tree of rules under log source node is executed
        GlobalPostProcessing // accessible to users, executed after all log source policies are executed
    }
}
