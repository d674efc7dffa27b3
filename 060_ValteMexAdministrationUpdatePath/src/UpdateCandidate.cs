/*
 * Describes one product offered as an update: identity, text, version and stage are read from
 * ProductDefinition on every access, so replacing that definition changes them all at once, while
 * RepositoryLink and Obstacles are set separately by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session.ProductConfiguration;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    public class UpdateCandidate : IUpdateCandidate
    {
        #region Private fields

        private IEnumerable<UpdateObstacle> obstacles;

        #endregion

        #region Public properties

        public string Id => this.ProductDefinition.SelectOrDefault(d => d.Id);

        public string Name => this.ProductDefinition.SelectOrDefault(d => d.Name);

        public string Description => this.ProductDefinition.SelectOrDefault(d => d.Description);

        public string ReleaseNotes => this.ProductDefinition.SelectOrDefault(d => d.GetReleaseNotes());

        public Version Version => this.ProductDefinition.SelectOrDefault(d => d.Version);

        public string DisplayVersion => this.ProductDefinition.SelectOrDefault(d => d.DisplayVersion);

        public IEnumerable<UpdateObstacle> Obstacles
        {
            // A null backing field, whether never set or set to null, reads as an empty sequence,
            // and that empty sequence is then cached.
            get => this.obstacles ?? (this.obstacles = Enumerable.Empty<UpdateObstacle>());
            set => this.obstacles = value;
        }

        public ProductStage Stage => this.ProductDefinition.SelectOrDefault(d => d.Stage);

        public Uri RepositoryLink { get; set; }

        public ProductModel ProductDefinition { get; set; }

        #endregion
    }
}
