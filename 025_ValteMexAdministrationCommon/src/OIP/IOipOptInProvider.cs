/*
 * Paired getters and setters for three flags: opt-in, whether the user set it, and automatic
 * opt-in.
 */
namespace ValteMex.Administration.Common.OIP
{
    public interface IOipOptInProvider
    {
        bool GetOptIn();

        void SetOptIn(bool oipChecked);

        bool GetOipSetByUser();

        void SetOipSetByUser(bool isSetByUser);

        bool GetOIPAutoOptIn();

        void SetOIPAutoOptIn(bool isForced);
    }
}
