/*
 * Event data that pairs a tree check state with the nodes it applies to, exposing the nodes
 * through a read-only wrapper so handlers cannot add or remove entries.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;

namespace ValteMex.NTM.Client.UserControls.NetworkTree
{
    public class SelectAllEventArgs : EventArgs
    {
        #region NetworkTreeSelectAllEventArgs Members

        private readonly System.Windows.Forms.CheckState _checkedState;
        private readonly ReadOnlyCollection<UltraTreeNode> _selectedAllCollection;

        public ReadOnlyCollection<UltraTreeNode> SelectedAllNodes
        {
            get { return _selectedAllCollection; }
        }

        public CheckState CheckedState
        {
            get { return _checkedState; }
        }

        #endregion

        public SelectAllEventArgs(Infragistics.Win.UltraWinTree.UltraTreeNode[] array, System.Windows.Forms.CheckState checkedState)
        {
            // ReadOnlyCollection wraps the given array instead of copying it, so later writes to
            // that array appear in SelectedAllNodes; a null array throws ArgumentNullException.
            _selectedAllCollection = new ReadOnlyCollection<UltraTreeNode>(array);
            _checkedState = checkedState;
        }
    }
}
