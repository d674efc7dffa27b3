/*
 * Passes a list of icon rules to IconRuleChanged subscribers; the constructor stores the given
 * list reference as it is.
 */
using ValteMex.NTM.Client.IconsLayout.Contracts;
using System;
using System.Collections.Generic;

namespace ValteMex.NTM.Client.IconsLayout
{
    public class IconRuleChangedEventArgs : EventArgs
    {
        public IconRuleChangedEventArgs(List<IIconRule> iconRules)
        {
            IconRules = iconRules;
        }

        public List<IIconRule> IconRules { get; private set; }
    }
}
