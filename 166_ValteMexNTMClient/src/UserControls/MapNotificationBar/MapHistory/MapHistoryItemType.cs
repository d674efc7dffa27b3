/*
 * Kind of a map history item, which is either a report or results.
 */
namespace ValteMex.NTM.Client.UserControls.MapNotificationBar.MapHistory
{
    public enum MapHistoryItemType
    {
        Report,
        Results
    }
}
