/*
 * Notification type display modes; Caption is 0, the default value.
 */
namespace ValteMex.Orion.Core.Common.Enums;

public enum NotificationTypeDisplayAs
{
	Caption,
	CaptionWithCount,
	LatestItemTitle
}
