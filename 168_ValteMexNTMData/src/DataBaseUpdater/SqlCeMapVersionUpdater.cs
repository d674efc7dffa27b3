/*
 * Decides whether the map database needs updating and performs the update. The target version is
 * read from the MapVersion registry value at construction, and the current version from the stored
 * map details. UpdateMap turns both into a DefaultDataBaseUpdatePackage and runs it. Only after
 * that does it record toVersion with the current time as the new map details.
 */
using System;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;

namespace ValteMex.NTM.Data.DataBaseUpdater
{
    internal class SqlCeMapVersionUpdater : IMapVersionUpdater
    {
        #region Members

        private readonly SQLiteConnectionProvider _connection;
        private readonly string fromVersion;
        private readonly string toVersion;

        #endregion
        #region Constructors

        public SqlCeMapVersionUpdater(SQLiteConnectionProvider connection)
        {
            if (connection == null)
                throw new ArgumentException("connection");

            _connection = connection;

            // Root and Rootx64 come from the project's Registry class. A missing key yields null,
            // and a null version on either side makes UpdatePackageFactory throw ArgumentException
            // in UpdateMap.
            toVersion = (string)Microsoft.Win32.Registry.GetValue(Environment.Is64BitOperatingSystem ? Registry.Rootx64 : Registry.Root, "MapVersion", null);
            fromVersion = GetMapVersion();
        }

        #endregion

        #region Public methods

        public VersionCheckResult CheckMapVersion()
        {
            return MapVersionHelper.CompareMapVersions(fromVersion, toVersion);
        }

        /// <summary>
        /// Prepares, executes and validate proper execution of database update.
        /// </summary>
        public void UpdateMap()
        {
            var factory = new UpdatePackageFactory();
            var updatePackage = factory.GetDataBaseUpdatePackage<DefaultDataBaseUpdatePackage>(_connection, new System.Collections.Generic.Dictionary<string, object>()
                    {
                        { "FromVersion", fromVersion},
                        { "ToVersion", toVersion}
                    }
                );
            // If any update throws, StoreMapDetails is not reached, so the stored version stays at
            // fromVersion.
            updatePackage.ExecuteUpdates();

            var iFactory = new DirectDataAccessorsFactory();

            iFactory.Initialize(new DefaultStorage(_connection));
            iFactory
                .GetDataAccessor<IMapDetailsDataAccessor>()
                .StoreMapDetails(new MapDetails()
                {
                    CreationTime = DateTime.Now, MapVersion = toVersion
                });
        }

        public string GetMapVersion()
        {
            var iFactory = new DirectDataAccessorsFactory();

            iFactory.Initialize(new DefaultStorage(_connection));
            // Returns null when no map details are stored.
            return iFactory.GetDataAccessor<IMapDetailsDataAccessor>().GetMapDetails()?.MapVersion;
        }

        #endregion
    }
}
