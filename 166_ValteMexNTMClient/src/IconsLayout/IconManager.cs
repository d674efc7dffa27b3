/*
 * Holds an ordered list of icon rules that decides which image each map node or node role gets,
 * loads and saves that list as XML, and builds images from it through ImageHelper. Lookups try the
 * loaded rules first. When none gives an image, they fall back to ImageHelper.DefaultRules and
 * append the matched default rule to Rules. Loading replaces Rules as a whole, so it has to run
 * before lookups that should see saved rules. IconRuleChanged fires only when a caller invokes
 * RaiseIconRuleChanged.
 */
using ValteMex.NTM.Client.IconsLayout.Contracts;
using ValteMex.NTM.Client.IconsLayout.IconRules;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace ValteMex.NTM.Client.IconsLayout
{
    public class IconManager : IIconManager
    {
        /// <summary>
        /// Lazy&lt;T&gt; builds the shared instance on first access through the public
        /// parameterless constructor, and its default mode makes that first creation thread-safe.
        /// </summary>
        private static readonly Lazy<IconManager> _instance = new Lazy<IconManager>();

        public static IconManager Instance => _instance.Value;

        /// <summary>
        /// Lookups take the first matching entry, so earlier rules win; both load paths assign a
        /// new list, so a reference kept from before a load no longer reflects Rules.
        /// </summary>
        public List<IIconRule> Rules { get; private set; }

        public IconManager()
        {
            Rules = new List<IIconRule>();
        }

        public event EventHandler<IconRuleChangedEventArgs> IconRuleChanged;

        /// <summary>
        /// Nothing in this class calls this; it does nothing when no handler is subscribed.
        /// </summary>
        public void RaiseIconRuleChanged(IconRuleChangedEventArgs e)
        {
            IconRuleChanged?.Invoke(this, e);
        }

        public void AddMissingMachineTypeRules(IEnumerable<string> machineTypes)
        {
            // Existing machine-type rules are captured once before the loop, so an input of [A, A]
            // with no rule for A adds two rules; matching is ordinal and case-sensitive.
            var rules = Rules.OfType<MachineTypeIconRule>().ToList();
            foreach (var machineType in machineTypes)
            {
                if (!rules.Any(r => string.Equals(r.Value, machineType)))
                {
                    // The empty FileName makes GetIcon pass over this rule and SaveConfiguration
                    // leave it out of the file.
                    var newRule = new MachineTypeIconRule()
                    {
                        Value = machineType,
                        FileName = string.Empty
                    };

                    Rules.Add(newRule);
                }
            }
        }

        private bool LoadDefaultConfiguration()
        {
            Rules = ImageHelper.DefaultRules.ToList();
            return true;
        }

        public bool LoadConfiguration(string filename)
        {
            // A blank name or a missing file is not treated as an error: the defaults are loaded
            // and true is returned.
            if (string.IsNullOrWhiteSpace(filename) || !File.Exists(filename))
            {
                return LoadDefaultConfiguration();
            }

            try
            {
                using (var reader = new StreamReader(filename))
                {
                    var serializer = new XmlSerializer(typeof(List<IconRuleBase>));
                    var iconRules = (List<IconRuleBase>)serializer.Deserialize(reader);

                    // Only machine-type and node-role rules are kept, machine-type ones first in
                    // file order; Union also drops duplicates by the rules' equality.
                    Rules = new List<IIconRule>(iconRules.Where(x => x is MachineTypeIconRule).Union(iconRules.Where(x => x is NodeRoleIconRule)));
                }

                return true;
            }
            catch (Exception)
            {
                // Read or parse failures also fall back to the defaults, so LoadConfiguration
                // returns true on every path.
                return LoadDefaultConfiguration();
            }
        }

        public bool SaveConfiguration(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename))
            {
                return false;
            }

            try
            {
                using (var writer = new StreamWriter(filename))
                {
                    // Rules with a blank FileName or Value are not written, such as placeholders
                    // from AddMissingMachineTypeRules, and rules not derived from IconRuleBase are
                    // skipped.
                    var iconRules = Rules.OfType<IconRuleBase>().Where(r =>
                        !string.IsNullOrWhiteSpace(r.FileName) && !string.IsNullOrWhiteSpace(r.Value)).ToList();

                    var serializer = new XmlSerializer(typeof(List<IconRuleBase>));
                    serializer.Serialize(writer, iconRules);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public Image GetIcon(NodeData nodeData, bool hasHiddenNeighbours = false, bool hovered = false)
        {
            Image icon = null;
            if (Rules != null)
            {
                // A machine-type rule is used only if its FileName names an image file that
                // exists; otherwise the first matching rule of another type is taken.
                IIconRule rule = Rules.OfType<MachineTypeIconRule>().FirstOrDefault(x => x.IsValid(nodeData));
                if (rule == null || string.IsNullOrWhiteSpace(rule.FileName) ||
                        !File.Exists(ImageHelper.GetImageFullPath(rule.FileName)))
                {
                    rule = Rules.FirstOrDefault(x => !(x is MachineTypeIconRule) && x.IsValid(nodeData));
                }

                icon = GetImage(nodeData, hasHiddenNeighbours, hovered, rule);
            }

            if (icon == null)
            {
                // Reached when no rule matched or no image could be made; the matching default
                // rule is appended to Rules before the image is built.
                var rule = ImageHelper.DefaultRules.FirstOrDefault(x => x.IsValid(nodeData));
                if (rule != null)
                {
                    Rules.Add(rule);

                    icon = GetImage(nodeData, hasHiddenNeighbours, hovered, rule);
                }
            }

            return icon;
        }

        private static Image GetImage(NodeData nodeData, bool hasHiddenNeighbours, bool hovered, IIconRule iconRule)
        {
            Image icon = null;

            if (iconRule != null)
            {
                // A node whose Size is empty is drawn at DefaultIconSize.
                var iconSize = nodeData.Size.IsEmpty ? ImageHelper.DefaultIconSize : nodeData.Size;
                icon = ImageHelper.GetImage(iconRule.FileName, iconSize, hasHiddenNeighbours, hovered);
                // When the rule's file gives no image, ImageHelper restores the rule's default
                // icon and the load is tried once more with FileName read again; a second failure
                // yields null.
                if (icon == null)
                {
                    ImageHelper.RestoreDefaultIconForRule(iconRule);

                    icon = ImageHelper.GetImage(iconRule.FileName, iconSize, hasHiddenNeighbours, hovered);
                }
            }

            return icon;
        }

        private Image GetIcon(NodeRole nodeRole, SizeF size)
        {
            Image icon = null;
            if (Rules != null)
            {
                // Any rule type matches here, the first one whose Value equals the enum member
                // name.
                var rule = Rules.FirstOrDefault(nodeRoleIcon => nodeRoleIcon.Value == nodeRole.ToString());
                icon = GetImage(size, rule);
                
            }

            if (icon == null)
            {
                var rule = ImageHelper.DefaultRules.FirstOrDefault(nodeRoleIcon => nodeRoleIcon.Value == nodeRole.ToString());
                if (rule != null)
                {
                    icon = GetImage(size, rule);
                    Rules.Add(rule);
                }
            }

            return icon;
        }

        /// <summary>
        /// Same single retry as the NodeData overload, at the given size with both overlay flags
        /// off.
        /// </summary>
        private static Image GetImage(SizeF size, IIconRule iconRule)
        {
            Image icon = null;

            if (iconRule != null)
            {
                icon = ImageHelper.GetImage(iconRule.FileName, size, false, false);
                if (icon == null)
                {
                    ImageHelper.RestoreDefaultIconForRule(iconRule);

                    icon = ImageHelper.GetImage(iconRule.FileName, size, false, false);
                }
            }

            return icon;
        }

        public Image GetIcon(NodeRole nodeRole)
        {       
            return GetIcon(nodeRole, ImageHelper.XtraSmallIconSize);
        }

        public Image GetIcon(List<NodeRole> nodeRoles, SizeF size)
        {
            // Only the first role decides the icon; an empty list gets the generic node resource
            // image.
            if (nodeRoles.Count > 0)
            {
                return GetIcon(nodeRoles.First(), size);
            }

            return Resources.node_ico;
        }

        public Image GetIcon(string nodeRoleName, SizeF size)
        {
            // Parsing ignores case; a name that does not parse as a NodeRole gets the generic node
            // image.
            if (Enum.TryParse(nodeRoleName, true, out NodeRole nodeRole))
            {
                return Instance.GetIcon(nodeRole, size);
            }

            return Resources.node_ico;
        }

        public SizeF GetDefaultIconSize(NodeData nodeData)
        {
            if (Rules == null)
            {
                return ImageHelper.DefaultIconSize;
            }

            // Chooses the rule by the same steps as GetIcon(NodeData).
            IIconRule rule = Rules.OfType<MachineTypeIconRule>().FirstOrDefault(x => x.IsValid(nodeData));
            if (rule == null || string.IsNullOrWhiteSpace(rule.FileName) ||
                    !File.Exists(ImageHelper.GetImageFullPath(rule.FileName)))
            {
                rule = Rules.FirstOrDefault(x => !(x is MachineTypeIconRule) && x.IsValid(nodeData));
            }

            if (rule != null)
            {
                // SVG files report DefaultIconSize, other files the size read from the image; with
                // no rule LargeIconSize is returned, unlike DefaultIconSize when Rules is null.
                if (rule.FileName.EndsWith(".svg", StringComparison.InvariantCultureIgnoreCase))
                {
                    return ImageHelper.DefaultIconSize;
                }

                return ImageHelper.GetImageSize(rule.FileName);
            }

            return ImageHelper.LargeIconSize;
        }
    }
}
