namespace ValteMex.Administration.Utils
{
    public interface IDirectoryCopier
    {
        /// <summary>
        /// Copy previous logFiles to Log.old
        /// </summary>
        void CopyLogFiles();
    }
}
