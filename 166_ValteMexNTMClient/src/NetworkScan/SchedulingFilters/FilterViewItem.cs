/*
 * Turns one saved MergingFilter into a set of checkable ListView options, and turns the checked
 * options back into a MergingFilter. The constructor branches on the filter's GroupBy value. Role
 * and Shadow options come from fixed values. Machine type, location, vendor, subnet and VLAN
 * options are read from the map's SQLite database. Images go into OptionImages, and each item's
 * ImageIndex points at its own image. Each item's Tag holds the string that is stored in
 * MergingFilter.Options, so GetFilter can rebuild the options that the constructor ticked. A
 * leading item with a null Tag is added over all the options.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Client.IconsLayout;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Extensions;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.Client.Helpers;
using ConfigurationManager = System.Configuration.ConfigurationManager;

namespace ValteMex.NTM.Client.NetworkScan.SchedulingFilters
{
    /// <summary>
    /// Holds the option list and image list for one merging filter, and keeps the filter's identity
    /// so GetFilter can return a filter with the same Id and Name.
    /// </summary>
    internal class FilterViewItem
    {
        /// <summary>
        /// Resource key pattern for role captions: role Router is looked up under the key
        /// NodeRole_Router.
        /// </summary>
        private const string RoleFormat = "NodeRole_{0}";
        private const string MachineTypeFormat = "{0}";
        private const string VendorFormat = "{0}";
        private const string MergeFilterGroupByFormat = "{0}";

        /// <summary>
        /// Copied from the source filter and returned unchanged by GetFilter; the parameterless
        /// constructor leaves it at 0, and it leaves name null.
        /// </summary>
        private readonly int id;
        private readonly string name;

        public MergeFilterGroupBy FilterGroup { get; set; }
        public List<ListViewItem> OptionItems { get; set; }
        public ImageList OptionImages { get; set; }
        /// <summary>
        /// Caption of the filter group, taken from resources with the enum name as the fallback.
        /// </summary>
        public string Text { get; private set; }

        public FilterViewItem()
        {
            OptionItems = new List<ListViewItem>();
            OptionImages = new ImageList();
        }

        /// <summary>
        /// Builds one ListViewItem per available option. An item is pre-checked when its Tag string
        /// is already in filter.Options, so a reopened filter shows its saved choices. The database
        /// cases build nothing when mapData.MapPath is null or empty. Each opens its own
        /// connection, which is disposed before the constructor returns; the map password is
        /// fetched through a callback.
        /// </summary>
        public FilterViewItem(MergingFilter filter, MapData mapData)
            : this()
        {
            FilterGroup = filter.GroupBy;
            Text = GetResourceString(MergeFilterGroupByFormat, FilterGroup.ToString());
            id = filter.Id;
            name = filter.Name;
            // OptionImages starts empty here, which the Subnet case relies on when it sets its
            // image index to 0.
            OptionImages = new ImageList();
            switch (FilterGroup)
            {
                case MergeFilterGroupBy.Role:
                    // Every NodeRole value becomes an option, whatever nodes the map holds.
                    foreach (NodeRole enumValue in Enum.GetValues(typeof(NodeRole)).Cast<NodeRole>())
                    {
                        ListViewItem listViewItem = new ListViewItem()
                        {
                            Text = GetResourceString(RoleFormat, enumValue.ToString()),
                            Tag = enumValue.ToString(),
                            Checked = filter.Options.Contains(enumValue.ToString()),
                            ImageIndex = -1
                        };

                        // The "as Bitmap" cast yields null for an icon that is missing or is not a
                        // Bitmap, and that item then shows no image.
                        Bitmap image = IconManager.Instance.GetIcon(enumValue) as Bitmap;

                        if (image != null)
                        {
                            OptionImages.Images.Add(image);
                            // The image was just appended, so Count - 1 is its index; items that
                            // get no image keep -1.
                            listViewItem.ImageIndex = OptionImages.Images.Count - 1;
                        }

                        OptionItems.Add(listViewItem);
                    }
                    break;
                case MergeFilterGroupBy.MachineType:
                    if (!string.IsNullOrEmpty(mapData.MapPath))
                    {
                        using (var provider = new SQLiteConnectionProvider(mapData.MapPath, ConfigurationManager.AppSettings["DBScriptLocation"], () => CredentialsCache.Instance.GetMapPassword(mapData.MapPath)))
                        {
                            var accessorFactory = new DirectDataAccessorsFactory();
                            accessorFactory.Initialize(new DefaultStorage(provider));

                            // Gives one entry per distinct machine type among the discovered
                            // nodes; the other fields of that node are not used.
                            var nodes = accessorFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes().DistinctBy(n => n.MachineType);
                            foreach (var entry in nodes)
                            {
                                ListViewItem listViewItem = new ListViewItem()
                                {
                                    Text = GetResourceString(MachineTypeFormat, entry.MachineType),
                                    Tag = entry.MachineType,
                                    Checked = filter.Options.Contains(entry.MachineType),
                                    ImageIndex = -1
                                };

                                // Uses the first machine-type icon rule whose value equals this
                                // machine type; with no matching rule the item has no image.
                                var iconRule = IconManager.Instance.Rules.OfType<IconsLayout.IconRules.MachineTypeIconRule>().FirstOrDefault(r => r.Value.Equals(entry.MachineType));
                                if (iconRule != null)
                                {
                                    Image image = ImageHelper.GetImage(iconRule.FileName, ImageHelper.XtraSmallIconSize, false, false);
                                    if (image != null)
                                    {
                                        OptionImages.Images.Add(image);
                                        listViewItem.ImageIndex = OptionImages.Images.Count - 1;
                                    }
                                }

                                OptionItems.Add(listViewItem);
                            }
                        }
                    }
                    break;
                case MergeFilterGroupBy.Location:
                    if (!string.IsNullOrEmpty(mapData.MapPath))
                    {
                        using (var provider = new SQLiteConnectionProvider(mapData.MapPath, ConfigurationManager.AppSettings["DBScriptLocation"], () => CredentialsCache.Instance.GetMapPassword(mapData.MapPath)))
                        {
                            var accessorFactory = new DirectDataAccessorsFactory();
                            accessorFactory.Initialize(new DefaultStorage(provider));

                            // Location options use the raw location text for both caption and Tag,
                            // with no resource lookup.
                            var nodes = accessorFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes().DistinctBy(n => n.Location);
                            foreach (var entry in nodes)
                            {
                                ListViewItem listViewItem = new ListViewItem()
                                {
                                    Text = entry.Location,
                                    Tag = entry.Location,
                                    Checked = filter.Options.Contains(entry.Location),
                                    ImageIndex = -1
                                };

                                OptionItems.Add(listViewItem);
                            }
                        }
                    }
                    break;
                case MergeFilterGroupBy.Shadow:
                    // The Shadow group always has exactly these two fixed options; their Tags are
                    // literal keys that must match the strings saved in filter.Options.
                    OptionItems.Add(new ListViewItem { Text = Resources.LSGUICODE_AK0_84, Tag = "ShadowNodesMulti", Checked = filter.Options.Contains("ShadowNodesMulti"), ImageIndex = -1 });
                    OptionItems.Add(new ListViewItem { Text = Resources.LSGUICODE_AK0_85, Tag = "ShadowNodesSingle", Checked = filter.Options.Contains("ShadowNodesSingle"), ImageIndex = -1 });
                    break;
                case MergeFilterGroupBy.Subnet:
                    if (!string.IsNullOrEmpty(mapData.MapPath))
                    {
                        List<NodeIPAddress> lstNodeIPAddress;

                        // The subnet query passes null as the script location, unlike the other
                        // database cases.
                        using (var provider = new SQLiteConnectionProvider(mapData.MapPath, null, () => CredentialsCache.Instance.GetMapPassword(mapData.MapPath)))
                        {
                            var accessorFactory = new DirectDataAccessorsFactory();
                            accessorFactory.Initialize(new DefaultStorage(provider));

                            // ToList runs the query before the using block disposes the
                            // connection; the rows are processed after it closes.
                            lstNodeIPAddress = accessorFactory.GetDataAccessor<ValteMex.NTM.Data.DAL.Topology.Contracts.IIpAddressesDataAccessor>().FetchAll().ToList();
                        }

                        // Every subnet option shares this one image at index 0, or none at all
                        // (-1) if the resource is missing.
                        var image = (Bitmap)Resources.ResourceManager.GetObject("Subnet_16x16_02");
                        var imageIndex = -1;

                        if (image != null)
                        {
                            OptionImages.Images.Add(image);
                            imageIndex = 0;
                        }

                        foreach (var item in GetSubnets(lstNodeIPAddress))
                        {
                            var text = string.Format("{0}/{1}", item.Item1.SubnetIP, SubnetHelper.SubnetToCIDR(item.Item1.SubnetMask.ToString(CultureInfo.InvariantCulture)));
                            ListViewItem listViewItem = new ListViewItem()
                            {
                                Text = text,
                                Tag = text,
                                Checked = filter.Options.Contains(text),
                                ImageIndex = imageIndex
                            };
                            OptionItems.Add(listViewItem);
                        }
                    }
                    break;
                case MergeFilterGroupBy.VLAN:
                    if (!string.IsNullOrEmpty(mapData.MapPath))
                    {
                        using (var provider = new SQLiteConnectionProvider(mapData.MapPath, ConfigurationManager.AppSettings["DBScriptLocation"], () => CredentialsCache.Instance.GetMapPassword(mapData.MapPath)))
                        {
                            var accessorFactory = new DirectDataAccessorsFactory();
                            accessorFactory.Initialize(new DefaultStorage(provider));

                            var vlanDataAccessor = accessorFactory.GetDataAccessor<ValteMex.NTM.Data.DAL.Topology.Contracts.IVlanDataAccessor>();
                            // Longest VLAN name kept in a caption; 20 is the default passed to the
                            // reader.
                            int maxNameLength = ConfigReader.ReadConfiguration<int>("MaxVLANNameLength", int.Parse, 20);
                            // VLANs are merged across all entries by ID and name, then shown in
                            // ascending VLAN ID order.
                            foreach (var item in GetUniqueVlanItems(vlanDataAccessor.GetAllVlanEntries()).OrderBy(i => i.VlanID))
                            {
                                // An empty or blank name gives just the ID, such as "10".
                                // Otherwise the resource format is filled with the ID and the
                                // truncated name. The stored Tag is this display text, so changing
                                // the length setting or the format stops saved options from
                                // matching.
                                var text = string.IsNullOrWhiteSpace(item.VlanName) ? item.VlanID.ToString(CultureInfo.InvariantCulture) : string.Format(Resources.LSGUICODE_PH0_6, item.VlanID, item.VlanName.Truncate(maxNameLength));
                                ListViewItem listViewItem = new ListViewItem()
                                {
                                    Text = text,
                                    Tag = text,
                                    Checked = filter.Options.Contains(text),
                                    ImageIndex = -1
                                };
                                OptionItems.Add(listViewItem);
                            }
                        }
                    }
                    break;
                case MergeFilterGroupBy.Vendor:
                    if (!string.IsNullOrEmpty(mapData.MapPath))
                    {
                        using (var provider = new SQLiteConnectionProvider(mapData.MapPath, ConfigurationManager.AppSettings["DBScriptLocation"], () => CredentialsCache.Instance.GetMapPassword(mapData.MapPath)))
                        {
                            var accessorFactory = new DirectDataAccessorsFactory();
                            accessorFactory.Initialize(new DefaultStorage(provider));

                            // Gives one entry per distinct vendor name; the icon comes from the
                            // first node found for each vendor.
                            var nodes = accessorFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes().DistinctBy(n => n.Vendor);
                            foreach (var entry in nodes)
                            {
                                ListViewItem listViewItem = new ListViewItem()
                                {
                                    Text = GetResourceString(VendorFormat, entry.Vendor),
                                    Tag = entry.Vendor,
                                    Checked = filter.Options.Contains(entry.Vendor),
                                    ImageIndex = -1
                                };

                                Bitmap image = IconHelper.GetVendorIcon(entry.VendorIcon);

                                if (image != null)
                                {
                                    OptionImages.Images.Add(image);
                                    listViewItem.ImageIndex = OptionImages.Images.Count - 1;
                                }

                                OptionItems.Add(listViewItem);
                            }
                        }
                    }
                    break;
            }
            // No aggregate item is added when there are no options, such as an empty or missing
            // map.
            if (OptionItems.Count > 0)
            {
                ListViewItem item = new ListViewItem();
                item.Text = Resources.LSGUICODE_AC0_27;
                // A null Tag marks this item as the aggregate, and GetFilter drops it.
                item.Tag = null;
                // Checked only when every option is already checked, so a filter with one option
                // left unticked opens with this item unticked.
                item.Checked = OptionItems.All(i => i.Checked);
                item.ImageIndex = -1;
                OptionItems.Insert(0, item);
            }
        }

        /// <summary>
        /// Looks up the resource whose key is format filled with arg. When that resource is missing
        /// or empty, returns arg itself, so unknown values still show their raw text.
        /// </summary>
        private string GetResourceString(string format, string arg)
        {
            string resourceValue = Resources.ResourceManager.GetString(string.Format(format, arg));
            if (!string.IsNullOrEmpty(resourceValue))
            {
                return resourceValue;
            }
            return arg;
        }

        /// <summary>
        /// Options gets the Tag of every checked item with a non-null Tag, in list order. The
        /// aggregate item is skipped however it is ticked.
        /// </summary>
        public MergingFilter GetFilter()
        {
            return new MergingFilter
            {
                Id = id,
                Name = name,
                GroupBy = FilterGroup,
                Options = OptionItems.Where(i => i.Checked && i.Tag != null).Select(i => i.Tag as string).ToList()
            };
        }

        /// <summary>
        /// Flattens the Vlans of every entry into one list and keeps only the first VLAN for each
        /// ID and name pair. It compares through ContainsVlan, so the cost grows with the square of
        /// the VLAN count.
        /// </summary>
        private List<ValteMex.Topology.Pollers.Results.VlanItem> GetUniqueVlanItems(List<NTM.Data.Models.Topology.VlanEntry> vlanEntryList)
        {
            List<ValteMex.Topology.Pollers.Results.VlanItem> vlanList = new List<ValteMex.Topology.Pollers.Results.VlanItem>();

            foreach (var item in vlanEntryList)
            {
                foreach (var vlanItem in item.Vlans)
                {
                    if (!ContainsVlan(vlanItem, vlanList))
                    {
                        vlanList.Add(vlanItem);
                    }
                }
            }
            return vlanList;
        }
        
        /// <summary>
        /// Two VLANs count as the same when their IDs are equal and their names match, ignoring
        /// case under the current culture. VLAN 10 "Mgmt" and 10 "mgmt" merge, while 10 "Mgmt" and
        /// 10 "Core" stay separate.
        /// </summary>
        private bool ContainsVlan(ValteMex.Topology.Pollers.Results.VlanItem itemToCheck, List<ValteMex.Topology.Pollers.Results.VlanItem> vlanList)
        {
            foreach (var vlanEntry in vlanList)
            {
                if (vlanEntry.VlanID == itemToCheck.VlanID && string.Equals(vlanEntry.VlanName, itemToCheck.VlanName, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Groups addresses by the subnet built from each IP and mask, comparing subnets with
        /// Subnet.Equals, and gathers the node IDs found in each subnet. Addresses with no mask are
        /// skipped. The result is sorted by the subnet's network address.
        /// </summary>
        private IEnumerable<Tuple<Orion.Core.Models.Discovery.Subnet, List<int>>> GetSubnets(IEnumerable<NodeIPAddress> lstNodeIPAddress)
        {
            var subnets = new List<Tuple<Orion.Core.Models.Discovery.Subnet, List<int>>>();
            foreach (var nodeIPAddress in lstNodeIPAddress)
            {
                Orion.Core.Models.Discovery.Subnet subnet;
                if (!string.IsNullOrEmpty(nodeIPAddress.SubnetMask))
                {
                    subnet = new Orion.Core.Models.Discovery.Subnet(nodeIPAddress.IPAddress, nodeIPAddress.SubnetMask);

                    var subnetList = subnets.FirstOrDefault(s => s.Item1.Equals(subnet));

                    if (subnetList == null)
                    {
                        // The first address seen in a subnet creates its group; later addresses in
                        // that subnet only append their node ID.
                        subnets.Add(new Tuple<Orion.Core.Models.Discovery.Subnet, List<int>>(subnet, new List<int>() { nodeIPAddress.NodeId }));
                    }
                    else
                    {
                        subnetList.Item2.Add(nodeIPAddress.NodeId);
                    }
                }
                    
            }
            return subnets.OrderBy(n => n.Item1.SubnetIP);
        }
    }
}
