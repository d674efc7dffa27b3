/*
 * Server roles; MainPoller is 0, so an unset value reads as main poller.
 */
namespace ValteMex.Orion.Core.Common.Enums;

public enum OrionServerType
{
	MainPoller,
	AdditionalPoller,
	AdditionalWebsite
}
