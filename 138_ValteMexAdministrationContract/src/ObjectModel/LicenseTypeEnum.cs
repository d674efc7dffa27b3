/*
 * License kinds with implicit values 0 to 10 in declaration order, so inserting a member renumbers
 * every member after it.
 */
namespace ValteMex.Administration.Contract.ObjectModel
{
    public enum LicenseTypeEnum
    {
        Evaluation,
        EvalExtension,
        FreeTool,
        Commercial,
        VolumeCommercial,
        Beta,
        MSP,
        CommercialWithoutQotd,
        Trial,
        Competitive,
        None
    }
}
