/*
 * Contract with a settable CanClose flag and calls to finish, close or reboot.
 */
namespace ValteMex.Administration.Installer.Services
{
    public interface ICloseHandler
    {
		bool CanClose { get; set; }
		void Finish();
		void InitiateFinishAfterCwIsVisible();
		void Close();
        void Reboot();
    }
}
