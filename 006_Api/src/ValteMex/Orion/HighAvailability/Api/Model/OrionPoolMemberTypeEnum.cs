/*
 * Pool member roles; GetMainServerPoolMembers matches the first two by name.
 */
namespace ValteMex.Orion.HighAvailability.Api.Model
{
    public enum OrionPoolMemberTypeEnum
    {
        MainPoller,
        MainPollerStandby,
        AdditionalPoller,
        AdditionalPollerStandby,
    }
}
