using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.NetworkScan.SchedulingFilters
{
    /// <summary>
    /// Edits the merging filter of each map a scheduled discovery feeds: the node property to group
    /// by and the values of it that pass. OK hands every map's filter to SaveMapFilterAction.
    /// </summary>
    public class SchedulingFiltersEditor : Form
    {
        private readonly List<MapData> maps;
        private readonly Dictionary<MapData, FilterViewItem> filters = new Dictionary<MapData, FilterViewItem>();
        private readonly ComboBox mapComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
        private readonly ComboBox groupComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private readonly ListView optionsListView = new ListView { Dock = DockStyle.Fill, View = View.List, CheckBoxes = true };
        private readonly Button okButton = new Button { Text = "OK", AutoSize = true };
        private readonly Button cancelButton = new Button { Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };
        private bool filling;

        public Action<MapData, MergingFilter> SaveMapFilterAction { get; set; }

        public SchedulingFiltersEditor(List<MapData> maps)
        {
            this.maps = maps;
            Text = "Merging Filters";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(460, 340);
            Padding = new Padding(8);

            var top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            top.Controls.Add(mapComboBox);
            top.Controls.Add(groupComboBox);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            Controls.Add(optionsListView);
            Controls.Add(top);
            Controls.Add(buttons);
            CancelButton = cancelButton;

            foreach (var map in maps)
            {
                mapComboBox.Items.Add(string.IsNullOrEmpty(map.Name) ? map.MapPath : map.Name);
            }
            foreach (MergeFilterGroupBy group in Enum.GetValues(typeof(MergeFilterGroupBy)))
            {
                groupComboBox.Items.Add(group);
            }
            mapComboBox.SelectedIndexChanged += (s, e) => ShowFilter(GetFilterItem(SelectedMap));
            groupComboBox.SelectedIndexChanged += GroupComboBoxSelectedIndexChanged;
            optionsListView.ItemChecked += OptionsListViewItemChecked;
            okButton.Click += OkButtonClick;
            if (maps.Count > 0)
                mapComboBox.SelectedIndex = 0;
        }

        private MapData SelectedMap
        {
            get { return maps[mapComboBox.SelectedIndex]; }
        }

        private FilterViewItem GetFilterItem(MapData map)
        {
            FilterViewItem item;
            if (!filters.TryGetValue(map, out item))
            {
                item = CreateFilterItem(map, map.MergingFilter.GroupBy);
                filters[map] = item;
            }
            return item;
        }

        private static FilterViewItem CreateFilterItem(MapData map, MergeFilterGroupBy group)
        {
            // The map's own options count only while its group is the one shown.
            var filter = map.MergingFilter;
            return new FilterViewItem(new MergingFilter
            {
                Id = filter.Id,
                Name = filter.Name,
                GroupBy = group,
                Options = filter.GroupBy == group && filter.Options != null ? filter.Options : new List<string>()
            }, map);
        }

        private void ShowFilter(FilterViewItem item)
        {
            filling = true;
            groupComboBox.SelectedItem = item.FilterGroup;
            optionsListView.Items.Clear();
            optionsListView.SmallImageList = item.OptionImages;
            optionsListView.Items.AddRange(item.OptionItems.ToArray());
            filling = false;
        }

        private void GroupComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (filling || mapComboBox.SelectedIndex < 0)
                return;
            var map = SelectedMap;
            optionsListView.Items.Clear();
            filters[map] = CreateFilterItem(map, (MergeFilterGroupBy)groupComboBox.SelectedItem);
            ShowFilter(filters[map]);
        }

        private void OptionsListViewItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // The first row (no Tag) checks or clears every option; the others keep it in step.
            if (filling)
                return;
            filling = true;
            var items = optionsListView.Items.Cast<ListViewItem>().ToList();
            if (e.Item.Tag == null)
            {
                foreach (var item in items.Skip(1))
                    item.Checked = e.Item.Checked;
            }
            else if (items.Count > 0 && items[0].Tag == null)
            {
                items[0].Checked = items.Skip(1).All(i => i.Checked);
            }
            filling = false;
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            if (SaveMapFilterAction != null)
            {
                foreach (var pair in filters)
                {
                    SaveMapFilterAction(pair.Key, pair.Value.GetFilter());
                }
            }
            DialogResult = DialogResult.OK;
        }
    }
}
