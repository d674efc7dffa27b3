/*
 * Lists module identifiers whose implicit values count from zero in declaration order, so
 * inserting a member shifts the number of each later member.
 */
namespace ValteMex.Orion.Core.Common
{
    public enum WellKnownModules
    {
        ACM,
        AIIM,
        APM,
        CloudMonitoring,
        DPA,
        DPI,
        EOC,
        IPAM,
        NAM,
        NCM,
        NetPath,
        NOM,
        NPM,
        NTA,
        Observability,
        OLM,
        Orion,
        PerfStack,
        PM,
        SCM,
        SecObs,
        SEUM,
        SRM,
        Toolset,
        UDT,
        VIM,
        VoIP
    }
}
