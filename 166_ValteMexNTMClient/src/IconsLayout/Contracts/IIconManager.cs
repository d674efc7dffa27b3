/*
 * Contract for a rule-based icon source. It loads and saves its configuration by file name and
 * reports success as a bool. It returns an image for a node, with hidden-neighbour and hover flags
 * that default to false. RaiseIconRuleChanged lets callers fire the IconRuleChanged event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.IconsLayout.Contracts
{
    public interface IIconManager
    {
        List<IIconRule> Rules { get; }
        event EventHandler<IconRuleChangedEventArgs> IconRuleChanged;

        bool LoadConfiguration(string filename);
        bool SaveConfiguration(string filename);
        Image GetIcon(NodeData nodeData, bool hasHiddenNeighbours = false, bool hovered = false);
        void RaiseIconRuleChanged(IconRuleChangedEventArgs e);
    }
}
