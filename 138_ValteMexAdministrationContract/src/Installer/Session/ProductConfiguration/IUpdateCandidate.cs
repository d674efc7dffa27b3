/*
 * Describes one available update: its id, name, description, release notes, stage, version and
 * display version, the obstacles that block it, and a repository link.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ValteMex.ReleaseManagement.Model;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.ProductCatalog.Model.JsonConverters;

namespace ValteMex.Administration.Contract.Installer.Session.ProductConfiguration
{
    public interface IUpdateCandidate
    {
        string Id { get; }

        string Name { get; }

        string Description { get; }

        string ReleaseNotes { get; }

        ProductStage Stage { get; }

        /// <summary>
        /// Json.NET reads and writes Version through VersionJsonConverter rather than its default
        /// handling; DisplayVersion is a separate string.
        /// </summary>
        [JsonConverter(typeof(VersionJsonConverter))]
        Version Version { get; }

        string DisplayVersion { get; }

        IEnumerable<UpdateObstacle> Obstacles { get; }

        Uri RepositoryLink { get; }
    }
}
