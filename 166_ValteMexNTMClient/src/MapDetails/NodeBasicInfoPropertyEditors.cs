/*
 * Property-grid helpers for NodeBasicInfo. A string converter offers drop-down choices for three
 * properties, picked by comparing the descriptor's display name with localized resource strings.
 * An editor paints a small icon in front of node-role values. Because matching relies on display
 * names, changing one of those resource texts changes which property gets which list.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Client.Properties;
using System.Drawing;
using System.Windows.Forms;

namespace ValteMex.NTM.Client.MapDetails
{
    internal class NodeBasicInfoStringTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Lists are offered only for NodeBasicInfo properties titled by LSLIBCODE_MG0_1,
            // LSLIBCODE_MG0_5 or LSLIBCODE_VB0_63.
            return (context.Instance is NodeBasicInfo) &&
                (context.PropertyDescriptor.DisplayName == Strings.Resources.LSLIBCODE_MG0_1 ||
                 context.PropertyDescriptor.DisplayName == Strings.Resources.LSLIBCODE_MG0_5 ||
                 context.PropertyDescriptor.DisplayName == Strings.Resources.LSLIBCODE_VB0_63);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Only the LSLIBCODE_VB0_63 property accepts typed values outside its list; all other
            // cases limit input to the list.
            return !(context.Instance is NodeBasicInfo) ||
                !(context.PropertyDescriptor.DisplayName == Strings.Resources.LSLIBCODE_VB0_63);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // LSLIBCODE_VB0_63 gets the node-name history, LSLIBCODE_MG0_1 gets node roles, and
            // any other property gets IP addresses.
            if (context.PropertyDescriptor.DisplayName == Strings.Resources.LSLIBCODE_VB0_63)
            {
                return new StandardValuesCollection(
                    NodeDetailsHelper.GetNodeNamesHistoryCollection(context.Instance));
            }

            return new StandardValuesCollection(context.PropertyDescriptor.DisplayName == Strings.Resources.LSLIBCODE_MG0_1
                ? NodeDetailsHelper.GetNodeRolesCollection(context.Instance)
                : NodeDetailsHelper.GetIpAddressesCollection(context.Instance));
        }
    }

    internal class NodeRolePropertyGridEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            if (context.Instance is NodeBasicInfo)
            {
                var nodeBasicInfo = (NodeBasicInfo)context.Instance;
                // The property is read through reflection by its descriptor name; painting is
                // enabled for NodeRole values and non-empty strings.
                var propInfo = nodeBasicInfo.GetType().GetProperty(context.PropertyDescriptor.Name);
                var value = propInfo.GetValue(nodeBasicInfo, null);
                return value is NodeRole || !String.IsNullOrEmpty((String)value);
            }

            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            if (e.Value == null)
            {
                return;
            }

            // A NodeRole is turned into its localized text before NodeDetailsHelper looks up the
            // image, so the lookup uses the displayed text.
            var image = NodeDetailsHelper.GetPaintValue(e.Value is NodeRole ? I18nHelper.GetEnumText((NodeRole)e.Value, Properties.Resources.ResourceManager) : e.Value.ToString(), e.Context.Instance, e.Context.PropertyDescriptor.Name);

            if (image == null)
            {
                return;
            }

            image.MakeTransparent(Color.White); 
            // The icon is drawn at 14 by 14 pixels, 3 pixels in from the cell's left edge.
            e.Graphics.DrawImage(image, new Rectangle(e.Bounds.X + 3, e.Bounds.Y, 14, 14));

            // A strip up to 20 pixels wide is then removed from the clip, so later drawing in the
            // cell leaves the icon visible.
            e.Graphics.ExcludeClip(new Rectangle(e.Bounds.X, e.Bounds.Y, Math.Min(20, (int)e.Graphics.ClipBounds.Width), 14)); //Need for exclude mode    
        }
    }
}
