/*
 * Keeps a saved set of profile ids in the user setting NotificationBarMessageRejection_1, and
 * saves settings only when adding or removing actually changes that set. Both changing methods
 * check membership through IsProfileIdExists first, and that check replaces a null setting with an
 * empty StringCollection, so Add and Remove never run on a null collection. Null or empty ids are
 * ignored everywhere.
 */
using System.Collections.Specialized;

using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client.UserControls.MapNotificationBar
{
    internal static class NotificationBarMessageRejection1Helper
    {
        internal static void RemoveProfileId(string profileId)
        {
            if (string.IsNullOrEmpty(profileId))
            {
                return;
            }

            // This check must come before Remove because it also creates the collection when the
            // setting is null; removing an absent id returns without saving.
            if (!IsProfileIdExists(profileId))
            {
                return;
            }

            Properties.Settings.Default.NotificationBarMessageRejection_1.Remove(profileId);
            Properties.Settings.Default.Save();
        }

        internal static void AddProfileId(string profileId)
        {
            if (string.IsNullOrEmpty(profileId))
            {
                return;
            }

            // Skipping an id that is already present keeps each id in the collection once and
            // avoids a needless Save.
            if (IsProfileIdExists(profileId))
            {
                return;
            }

            Properties.Settings.Default.NotificationBarMessageRejection_1.Add(profileId);
            Properties.Settings.Default.Save();
        }

        internal static bool IsProfileIdExists(string profileId)
        {
            if (string.IsNullOrEmpty(profileId))
            {
                return false;
            }

            if (Properties.Settings.Default.NotificationBarMessageRejection_1 == null)
            {
                Properties.Settings.Default.NotificationBarMessageRejection_1 = new StringCollection();
            }

            return Properties.Settings.Default.NotificationBarMessageRejection_1.Contains(profileId);
        }
    }
}
