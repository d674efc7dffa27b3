namespace ValteMex.Administration.Common.OIP
{
    public interface IOipServerSourceUpdater
    {
        /// <summary>
        /// Updates OIP sources on installed servers.
        /// </summary>
        void UpdateSource();
    }
}
