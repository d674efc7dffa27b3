// Stands in for Infragistics UltraWinTabbedMdi: a tab strip (a Windows Forms TabControl) docked on top of
// the MDI parent, one tab per MDI child form, which selects, activates and closes the children and
// raises the manager's tab events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.IGControls;
using Infragistics.Win.UltraWinTabs;

namespace Infragistics.Win.UltraWinTabbedMdi
{
    public enum MdiTabDragStyle
    {
        None,
        WithinTabGroup
    }

    public enum ViewStyle
    {
        Standard,
        VisualStudio2005
    }

    public class TabGroupSettings
    {
        public TabCloseButtonLocation CloseButtonLocation { get; set; }

        public UIElementButtonStyle TabButtonStyle { get; set; }
    }

    public class MdiTabSettings
    {
        public MdiTabDragStyle AllowDrag { get; set; }
    }

    public class MdiTab
    {
        internal MdiTab(UltraTabbedMdiManager manager, Form form)
        {
            Manager = manager;
            Form = form;
        }

        public Form Form { get; private set; }

        public string Text
        {
            get { return Form.Text; }
            set { Form.Text = value; }
        }

        public MdiTabGroup TabGroup
        {
            get { return Manager.Group; }
        }

        internal UltraTabbedMdiManager Manager { get; private set; }

        public void Close()
        {
            Form.Close();
        }

        public void Activate()
        {
            Form.Activate();
        }

        /// <summary>The tab after this one, or the first tab when wrap is set and this is the last.</summary>
        public MdiTab GetNextTab(bool wrap)
        {
            var tabs = TabGroup.Tabs.ToList();
            var index = tabs.IndexOf(this) + 1;
            return index < tabs.Count ? tabs[index] : wrap && tabs.Count > 0 ? tabs[0] : null;
        }
    }

    public class MdiTabsCollection : IEnumerable<MdiTab>
    {
        private readonly List<MdiTab> _tabs;

        internal MdiTabsCollection(List<MdiTab> tabs)
        {
            _tabs = tabs;
        }

        public int Count
        {
            get { return _tabs.Count; }
        }

        public MdiTab this[int index]
        {
            get { return _tabs[index]; }
        }

        public object All
        {
            get { return _tabs.ToArray(); }
        }

        public IEnumerator<MdiTab> GetEnumerator()
        {
            return _tabs.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class MdiTabGroup
    {
        private readonly UltraTabbedMdiManager _manager;

        internal MdiTabGroup(UltraTabbedMdiManager manager)
        {
            _manager = manager;
        }

        public MdiTabsCollection Tabs
        {
            get { return new MdiTabsCollection(_manager.TabList); }
        }

        public MdiTab SelectedTab
        {
            get { return _manager.ActiveTab; }
        }
    }

    public class MdiTabGroupsCollection : IEnumerable<MdiTabGroup>
    {
        private readonly List<MdiTabGroup> _groups;

        internal MdiTabGroupsCollection(List<MdiTabGroup> groups)
        {
            _groups = groups;
        }

        public int Count
        {
            get { return _groups.Count; }
        }

        public MdiTabGroup this[int index]
        {
            get { return _groups[index]; }
        }

        public IEnumerator<MdiTabGroup> GetEnumerator()
        {
            return _groups.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class MdiTabEventArgs : EventArgs
    {
        public MdiTabEventArgs(MdiTab tab)
        {
            Tab = tab;
        }

        public MdiTab Tab { get; private set; }
    }

    public class CancelableMdiTabEventArgs : CancelEventArgs
    {
        public CancelableMdiTabEventArgs(MdiTab tab)
        {
            Tab = tab;
        }

        public MdiTab Tab { get; private set; }
    }

    public class MdiTabContextMenuEventArgs : EventArgs
    {
        public MdiTabContextMenuEventArgs(MdiTab tab, IGContextMenu contextMenu)
        {
            Tab = tab;
            ContextMenu = contextMenu;
        }

        public MdiTab Tab { get; private set; }

        public IGContextMenu ContextMenu { get; private set; }
    }

    public delegate void MdiTabEventHandler(object sender, MdiTabEventArgs e);

    public delegate void CancelableMdiTabEventHandler(object sender, CancelableMdiTabEventArgs e);

    public delegate void MdiTabContextMenuEventHandler(object sender, MdiTabContextMenuEventArgs e);

    public class UltraTabbedMdiManager : Component, ISupportInitialize
    {
        private readonly TabControl _strip = new TabControl { Dock = DockStyle.Top, Height = 24 };
        private readonly List<MdiTabGroup> _groups = new List<MdiTabGroup>();
        private Form _mdiParent;
        private bool _syncing;

        public UltraTabbedMdiManager()
        {
            TabList = new List<MdiTab>();
            Group = new MdiTabGroup(this);
            TabGroupSettings = new TabGroupSettings();
            TabSettings = new MdiTabSettings();
            _strip.Selecting += StripSelecting;
            _strip.SelectedIndexChanged += StripSelected;
            _strip.MouseUp += StripMouseUp;
        }

        public UltraTabbedMdiManager(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        public event MdiTabContextMenuEventHandler InitializeContextMenu;

        public event CancelableMdiTabEventHandler TabClosing;

        public event MdiTabEventHandler TabClosed;

        public event CancelableMdiTabEventHandler TabSelecting;

        public event MdiTabEventHandler TabSelected;

        public event MdiTabEventHandler TabActivated;

        public bool AllowHorizontalTabGroups { get; set; }

        public bool AllowVerticalTabGroups { get; set; }

        public Appearance Appearance { get; set; }

        public TabGroupSettings TabGroupSettings { get; private set; }

        public MdiTabSettings TabSettings { get; private set; }

        public DefaultableBoolean UseOsThemes { get; set; }

        public ViewStyle ViewStyle { get; set; }

        /// <summary>The groups of tabs; there is one group while any tab is open.</summary>
        public MdiTabGroupsCollection TabGroups
        {
            get
            {
                _groups.Clear();
                if (TabList.Count > 0)
                {
                    _groups.Add(Group);
                }

                return new MdiTabGroupsCollection(_groups);
            }
        }

        public MdiTab ActiveTab
        {
            get
            {
                var active = _mdiParent == null ? null : _mdiParent.ActiveMdiChild;
                return TabList.FirstOrDefault(t => t.Form == active) ?? TabList.ElementAtOrDefault(_strip.SelectedIndex);
            }
        }

        public Form MdiParent
        {
            get { return _mdiParent; }
            set
            {
                if (_mdiParent != null)
                {
                    _mdiParent.MdiChildActivate -= ParentMdiChildActivate;
                    _mdiParent.Controls.Remove(_strip);
                }

                _mdiParent = value;
                if (_mdiParent != null)
                {
                    _mdiParent.MdiChildActivate += ParentMdiChildActivate;
                    _mdiParent.Controls.Add(_strip);
                }
            }
        }

        internal List<MdiTab> TabList { get; private set; }

        public void BeginInit()
        {
        }

        /// <summary>A child gets its tab when it joins the parent's MDI area, before it is first activated.</summary>
        public void EndInit()
        {
            var client = _mdiParent == null ? null : _mdiParent.Controls.OfType<MdiClient>().FirstOrDefault();
            if (client != null)
            {
                client.ControlAdded += (s, e) => AddTab((Form)e.Control);
            }
        }

        internal MdiTabGroup Group { get; private set; }

        private void ParentMdiChildActivate(object sender, EventArgs e)
        {
            var form = _mdiParent.ActiveMdiChild;
            if (form == null)
            {
                return;
            }

            var tab = AddTab(form);
            Raise(TabActivated, tab);
        }

        private MdiTab AddTab(Form form)
        {
            var tab = TabList.FirstOrDefault(t => t.Form == form);
            if (tab == null)
            {
                tab = new MdiTab(this, form);
                TabList.Add(tab);
                form.WindowState = FormWindowState.Maximized;
                form.FormClosing += (s, args) => FormClosing(tab, args);
                form.FormClosed += (s, args) => FormClosed(tab);
                form.TextChanged += (s, args) => Sync();
            }

            Sync();
            return tab;
        }

        private void FormClosing(MdiTab tab, FormClosingEventArgs e)
        {
            var args = new CancelableMdiTabEventArgs(tab);
            if (TabClosing != null)
            {
                TabClosing(this, args);
            }

            e.Cancel = args.Cancel;
        }

        private void FormClosed(MdiTab tab)
        {
            TabList.Remove(tab);
            Sync();
            Raise(TabClosed, tab);
        }

        private void Sync()
        {
            _syncing = true;
            try
            {
                _strip.TabPages.Clear();
                foreach (var tab in TabList)
                {
                    _strip.TabPages.Add(new TabPage(tab.Form.Text));
                }

                var active = ActiveTab;
                if (active != null)
                {
                    _strip.SelectedIndex = TabList.IndexOf(active);
                }

                _strip.Visible = TabList.Count > 0;
            }
            finally
            {
                _syncing = false;
            }
        }

        private void StripSelecting(object sender, TabControlCancelEventArgs e)
        {
            var tab = TabList.ElementAtOrDefault(e.TabPageIndex);
            if (_syncing || tab == null || TabSelecting == null)
            {
                return;
            }

            var args = new CancelableMdiTabEventArgs(tab);
            TabSelecting(this, args);
            e.Cancel = args.Cancel;
        }

        private void StripSelected(object sender, EventArgs e)
        {
            var tab = TabList.ElementAtOrDefault(_strip.SelectedIndex);
            if (_syncing || tab == null)
            {
                return;
            }

            tab.Form.Activate();
            Raise(TabSelected, tab);
        }

        private void StripMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            for (var i = 0; i < _strip.TabCount; i++)
            {
                if (_strip.GetTabRect(i).Contains(e.Location))
                {
                    var menu = new IGContextMenu();
                    if (InitializeContextMenu != null)
                    {
                        InitializeContextMenu(this, new MdiTabContextMenuEventArgs(TabList[i], menu));
                    }

                    if (menu.MenuItems.Count > 0)
                    {
                        menu.Show(_strip, e.Location);
                    }

                    return;
                }
            }
        }

        private void Raise(MdiTabEventHandler handler, MdiTab tab)
        {
            if (handler != null)
            {
                handler(this, new MdiTabEventArgs(tab));
            }
        }
    }
}
