/*
 * Exposes four properties of one DriveInfo through IDriveInfoWrapper so callers depend on the
 * interface; each getter reads the live DriveInfo on every access, nothing is cached.
 */
namespace ValteMex.Administration.Utils.Wrappers
{
    using global::System.IO;
    using ValteMex.Administration.Contract.Utils;

    public class DriveInfoWrapper : IDriveInfoWrapper
    {
        private readonly DriveInfo driveInfo;

        public DriveInfoWrapper(DriveInfo driveInfo)
        {
            Require.NotNull(driveInfo, nameof(driveInfo));

            this.driveInfo = driveInfo;
        }

        public DriveType DriveType
        {
            get
            {
                return this.driveInfo.DriveType;
            }
        }

        public bool IsReady
        {
            get
            {
                return this.driveInfo.IsReady;
            }
        }

        /// <summary>
        /// DriveInfo throws when the label of a drive that is not ready is read, so check IsReady
        /// first.
        /// </summary>
        public string VolumeLabel
        {
            get
            {
                return this.driveInfo.VolumeLabel;
            }
        }

        public string Name
        {
            get
            {
                return this.driveInfo.Name;
            }
        }
    }
}
