using System;
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    /// <summary>
    /// Interface for CoreBusinessLayerBlog Service
    /// </summary>
    [Audit]
    [I18N]
    [Hubble]
    [ServiceContract(Namespace = "http://schemas.vendor.example/2008/Core", Name = "CoreBusinessLayerBlog")]
    public interface ICoreBusinessLayerBlog
    {
        /// <summary>
        /// Get item of blog by id
        /// </summary>
        [OperationContract(Name = "GetBlogNotificationItem")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        BlogItem GetBlogNotificationItem(Guid blogId);

        /// <summary>
        /// Get items of blogs
        /// </summary>
        [OperationContract(Name = "GetBlogNotificationItems")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<BlogItem> GetBlogNotificationItems(int maxResultsCount, bool includeIgnored);

        /// <summary>
        /// Checks all blog channes for updates and new posts
        /// </summary>
        [OperationContract(Name = "ForceBlogUpdatesCheck")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void ForceBlogUpdatesCheck();

        /// <summary>
        /// Gets a BlogItem by its onlineID or by Guid
        /// </summary>
        [OperationContract(Name = "GetBlogNotificationItemForPost")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        BlogItem GetBlogNotificationItemForPost(Guid postGuid, long postId);
    }
}
