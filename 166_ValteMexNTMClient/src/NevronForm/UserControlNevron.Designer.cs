#region usings

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.MapModel;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.NTM.MapModel.Interface;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.NTM.Security;
using System.Collections.Generic;
using ValteMex.NTM.Client.NevronForm.DragAndDrop;

#endregion

namespace ValteMex.NTM.Client.NevronForm
{

public partial class UserControlNevron : UserControl, IMapLayout, IUndoRedo
{

    #region delegate
    public delegate bool OnManualConnectionAddingDelegate(int id1, int id2, ref string message);

    public delegate bool CheckIfNodeRoleCanBeUpdatedDelegate(int id, ref string message);
    #endregion delegate

    #region Visual Studio generated code

    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlNevron));
            this.NDrawDocument = new Nevron.Diagram.NDrawingDocument();
            this.nDrawingView = new Nevron.Diagram.WinForm.NDrawingView();
            this.MapContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.zoomInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tPasteStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.setBackgroundImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fitBackgroundToScreenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.removeBackgroundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.editMapPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.reCalculateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NodeContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.nodeDetailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addNeighborsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.summarizetoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unSummarizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveToSummarizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CopyStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.placeTextStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rightOfNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.leftOfNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.topOfNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bottomOfNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iconSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iconSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mediumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.largeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restoreDefaultSizeStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolsetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsetTracerouteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enhancedPingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lookupIPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lookupHostnameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cpuGaugeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.switchportMapperToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.getToolSetSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.getTheseToolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wintoolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.remoteDesktopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traceRouteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.telnetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.customToolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CustomConnectionContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.removeConnectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      MapContextMenu.SuspendLayout();
      NodeContextMenu.SuspendLayout();
      CustomConnectionContextMenu.SuspendLayout();
      SuspendLayout();

      NDrawDocument.DesignTimeState = ((Nevron.Diagram.NBinaryState)(resources.GetObject("NDrawDocument.DesignTimeState")));
      NDrawDocument.KeyDown += new Nevron.Diagram.NodeKeyEventHandler(NDrawDocumentKeyDown);
      // 
      // nDrawingView
      // 

      nDrawingView.AllowDrop = true;
      nDrawingView.BackColor = System.Drawing.Color.White;
      this.nDrawingView.ContextMenuStrip = this.MapContextMenu;
      this.nDrawingView.DesignTimeState = ((Nevron.Diagram.NBinaryState)(resources.GetObject("nDrawingView.DesignTimeState")));
      resources.ApplyResources(nDrawingView, "nDrawingView");
      nDrawingView.Document = NDrawDocument;
      nDrawingView.Name = "nDrawingView";
      nDrawingView.DragDrop += ControlDestinationDragDrop;
      nDrawingView.DragOver += ControlDestinationDragOver;
      nDrawingView.DoubleClick += NDrawingViewDoubleClick;
      nDrawingView.KeyDown += NDrawingViewKeyDown;
      nDrawingView.MouseClick += NDrawingViewMouseClick;
      // 
      // MapContextMenu
      // 
      this.MapContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zoomInToolStripMenuItem,
            this.zoomOutToolStripMenuItem,
            this.toolStripSeparator2,
            this.tPasteStripMenuItem,
            this.toolStripSeparator7,
            this.setBackgroundImageToolStripMenuItem,
            this.fitBackgroundToScreenToolStripMenuItem,
            this.toolStripSeparator3,
            this.removeBackgroundToolStripMenuItem,
            this.toolStripSeparator4,
            this.editMapPropertiesToolStripMenuItem,
            this.toolStripSeparator5,
            this.reCalculateToolStripMenuItem});
      this.MapContextMenu.Name = "contextMenuStrip1";
      resources.ApplyResources(this.MapContextMenu, "MapContextMenu");
      this.MapContextMenu.Opening += new System.ComponentModel.CancelEventHandler(MapContextMenuOpening);
      // 
      // zoomInToolStripMenuItem
      // 
      this.zoomInToolStripMenuItem.Name = "zoomInToolStripMenuItem";
      resources.ApplyResources(this.zoomInToolStripMenuItem, "zoomInToolStripMenuItem");
      this.zoomInToolStripMenuItem.Text = Resources.LSGUICODE_YP0_39;
      this.zoomInToolStripMenuItem.Click += new System.EventHandler(ZoomInToolStripMenuItemClick);
      // 
      // zoomOutToolStripMenuItem
      // 
      this.zoomOutToolStripMenuItem.Name = "zoomOutToolStripMenuItem";
      resources.ApplyResources(this.zoomOutToolStripMenuItem, "zoomOutToolStripMenuItem");
      this.zoomOutToolStripMenuItem.Text = Resources.LSGUICODE_YP0_40;
      this.zoomOutToolStripMenuItem.Click += new System.EventHandler(ZoomOutToolStripMenuItemClick);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
      // 
      // tPasteStripMenuItem
      // 
      resources.ApplyResources(this.tPasteStripMenuItem, "tPasteStripMenuItem");
      this.tPasteStripMenuItem.Name = "tPasteStripMenuItem";
      this.tPasteStripMenuItem.Click += new System.EventHandler(PasteStripMenuItemClick);
      // 
      // toolStripSeparator7
      // 
      this.toolStripSeparator7.Name = "toolStripSeparator7";
      resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
      // 
      // setBackgroundImageToolStripMenuItem
      // 
      this.setBackgroundImageToolStripMenuItem.Name = "setBackgroundImageToolStripMenuItem";
      resources.ApplyResources(this.setBackgroundImageToolStripMenuItem, "setBackgroundImageToolStripMenuItem");
      this.setBackgroundImageToolStripMenuItem.Click += new System.EventHandler(SetBackgroundImageToolStripMenuItemClick);
      // 
      // fitBackgroundToScreenToolStripMenuItem
      // 
      this.fitBackgroundToScreenToolStripMenuItem.Name = "fitBackgroundToScreenToolStripMenuItem";
      resources.ApplyResources(this.fitBackgroundToScreenToolStripMenuItem, "fitBackgroundToScreenToolStripMenuItem");
      this.fitBackgroundToScreenToolStripMenuItem.Text = Resources.LSGUICODE_YP0_36;
      this.fitBackgroundToScreenToolStripMenuItem.Click += new System.EventHandler(FitBackgroundToScreenToolStripMenuItemClick);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
      // 
      // removeBackgroundToolStripMenuItem
      // 
      this.removeBackgroundToolStripMenuItem.Name = "removeBackgroundToolStripMenuItem";
      resources.ApplyResources(this.removeBackgroundToolStripMenuItem, "removeBackgroundToolStripMenuItem");
      this.removeBackgroundToolStripMenuItem.Text = Resources.LSGUICODE_YP0_41;
      this.removeBackgroundToolStripMenuItem.Click += new System.EventHandler(RemoveBackgroundToolStripMenuItemClick);
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
      // 
      // editMapPropertiesToolStripMenuItem
      // 
      this.editMapPropertiesToolStripMenuItem.Name = "editMapPropertiesToolStripMenuItem";
      resources.ApplyResources(this.editMapPropertiesToolStripMenuItem, "editMapPropertiesToolStripMenuItem");
      this.editMapPropertiesToolStripMenuItem.Text = Resources.LSGUICODE_MB0_7;
      this.editMapPropertiesToolStripMenuItem.Click += new System.EventHandler(EditMapPropertiesToolStripMenuItemClick);
      // 
      // toolStripSeparator5
      // 
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
      // 
      // reCalculateToolStripMenuItem
      // 
      this.reCalculateToolStripMenuItem.Name = "reCalculateToolStripMenuItem";
      resources.ApplyResources(this.reCalculateToolStripMenuItem, "reCalculateToolStripMenuItem");
      this.reCalculateToolStripMenuItem.Click += new System.EventHandler(ReCalculateToolStripMenuItemClick);
      // 
      // NodeContextMenu
      // 
      this.NodeContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.nodeDetailsToolStripMenuItem,
            this.addNeighborsToolStripMenuItem,
            this.summarizetoolStripMenuItem,
            this.unSummarizeToolStripMenuItem,
            this.moveToSummarizeToolStripMenuItem,
            this.CopyStripMenuItem,
            this.toolStripSeparator8,
            this.placeTextStripMenuItem,
            this.iconSettingsToolStripMenuItem,
            this.iconSizeToolStripMenuItem,
            this.toolStripSeparator6,
            this.toolsetToolStripMenuItem,
            this.wintoolsToolStripMenuItem,
            this.customToolsToolStripMenuItem,
            this.toolStripSeparator1,
            this.deleteNodeToolStripMenuItem});
      this.NodeContextMenu.Name = "NodeContextMenu";
      resources.ApplyResources(this.NodeContextMenu, "NodeContextMenu");
      // 
      // nodeDetailsToolStripMenuItem
      // 
      this.nodeDetailsToolStripMenuItem.Name = "nodeDetailsToolStripMenuItem";
      resources.ApplyResources(this.nodeDetailsToolStripMenuItem, "nodeDetailsToolStripMenuItem");
      this.nodeDetailsToolStripMenuItem.Click += new System.EventHandler(NodeDetailsToolStripMenuItemClick);
      // 
      // addNeighborsToolStripMenuItem
      // 
      this.addNeighborsToolStripMenuItem.Name = "addNeighborsToolStripMenuItem";
      resources.ApplyResources(this.addNeighborsToolStripMenuItem, "addNeighborsToolStripMenuItem");
      this.addNeighborsToolStripMenuItem.Click += new System.EventHandler(AddNeighborsToolStripMenuItemClick);
      // 
      // summarizetoolStripMenuItem
      // 
      this.summarizetoolStripMenuItem.Name = "summarizetoolStripMenuItem";
      resources.ApplyResources(this.summarizetoolStripMenuItem, "summarizetoolStripMenuItem");
      this.summarizetoolStripMenuItem.Click += SummarizetoolStripMenuItemClick;
      // 
      // unSummarizeToolStripMenuItem
      // 
      this.unSummarizeToolStripMenuItem.Name = "unSummarizeToolStripMenuItem";
      resources.ApplyResources(this.unSummarizeToolStripMenuItem, "unSummarizeToolStripMenuItem");
      this.unSummarizeToolStripMenuItem.Click += UnSummarizeToolStripMenuItemClick;
      // 
      // moveToSummarizeToolStripMenuItem
      // 
      this.moveToSummarizeToolStripMenuItem.Name = "moveToSummarizeToolStripMenuItem";
      resources.ApplyResources(this.moveToSummarizeToolStripMenuItem, "moveToSummarizeToolStripMenuItem");
      this.moveToSummarizeToolStripMenuItem.Click += MoveToSummarizeToolStripMenuItemClick;
      // 
      // CopyStripMenuItem
      // 
      this.CopyStripMenuItem.Name = "CopyStripMenuItem";
      resources.ApplyResources(this.CopyStripMenuItem, "CopyStripMenuItem");
      this.CopyStripMenuItem.Click += CopyStripMenuItemClick;
      // 
      // toolStripSeparator8
      // 
      this.toolStripSeparator8.Name = "toolStripSeparator8";
      resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
      // 
      // placeTextStripMenuItem
      // 
      this.placeTextStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rightOfNodeToolStripMenuItem,
            this.leftOfNodeToolStripMenuItem,
            this.topOfNodeToolStripMenuItem,
            this.bottomOfNodeToolStripMenuItem});
      this.placeTextStripMenuItem.Name = "placeTextStripMenuItem";
      resources.ApplyResources(this.placeTextStripMenuItem, "placeTextStripMenuItem");
      // 
      // rightOfNodeToolStripMenuItem
      // 
      this.rightOfNodeToolStripMenuItem.Name = "rightOfNodeToolStripMenuItem";
      resources.ApplyResources(this.rightOfNodeToolStripMenuItem, "rightOfNodeToolStripMenuItem");
      this.rightOfNodeToolStripMenuItem.Click += new System.EventHandler(RightOfNodeToolStripMenuItemClick);
      // 
      // leftOfNodeToolStripMenuItem
      // 
      this.leftOfNodeToolStripMenuItem.Name = "leftOfNodeToolStripMenuItem";
      resources.ApplyResources(this.leftOfNodeToolStripMenuItem, "leftOfNodeToolStripMenuItem");
      this.leftOfNodeToolStripMenuItem.Click += new System.EventHandler(LeftOfNodeToolStripMenuItemClick);
      // 
      // topOfNodeToolStripMenuItem
      // 
      this.topOfNodeToolStripMenuItem.Name = "topOfNodeToolStripMenuItem";
      resources.ApplyResources(this.topOfNodeToolStripMenuItem, "topOfNodeToolStripMenuItem");
      this.topOfNodeToolStripMenuItem.Click += new System.EventHandler(TopOfNodeToolStripMenuItemClick);
      // 
      // bottomOfNodeToolStripMenuItem
      // 
      this.bottomOfNodeToolStripMenuItem.Name = "bottomOfNodeToolStripMenuItem";
      resources.ApplyResources(this.bottomOfNodeToolStripMenuItem, "bottomOfNodeToolStripMenuItem");
      this.bottomOfNodeToolStripMenuItem.Click += new System.EventHandler(BottomOfNodeToolStripMenuItemClick);
      // 
      // iconSettingsToolStripMenuItem
      // 
      this.iconSettingsToolStripMenuItem.Name = "iconSettingsToolStripMenuItem";
      resources.ApplyResources(this.iconSettingsToolStripMenuItem, "iconSettingsToolStripMenuItem");
      this.iconSettingsToolStripMenuItem.Click += new System.EventHandler(IconSettingsToolStripMenuItemClick);
      // 
      // iconSizeToolStripMenuItem
      // 
      this.iconSizeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smallToolStripMenuItem,
            this.mediumToolStripMenuItem,
            this.largeToolStripMenuItem,
            this.restoreDefaultSizeStripMenuItem});
      this.iconSizeToolStripMenuItem.Name = "iconSizeToolStripMenuItem";
      resources.ApplyResources(this.iconSizeToolStripMenuItem, "iconSizeToolStripMenuItem");
      // 
      // smallToolStripMenuItem
      // 
      this.smallToolStripMenuItem.Name = "smallToolStripMenuItem";
      resources.ApplyResources(this.smallToolStripMenuItem, "smallToolStripMenuItem");
      this.smallToolStripMenuItem.Click += new System.EventHandler(SmallToolStripMenuItemClick);
      // 
      // mediumToolStripMenuItem
      // 
      this.mediumToolStripMenuItem.Name = "mediumToolStripMenuItem";
      resources.ApplyResources(this.mediumToolStripMenuItem, "mediumToolStripMenuItem");
      this.mediumToolStripMenuItem.Click += new System.EventHandler(MediumToolStripMenuItemClick);
      // 
      // largeToolStripMenuItem
      // 
      this.largeToolStripMenuItem.Name = "largeToolStripMenuItem";
      resources.ApplyResources(this.largeToolStripMenuItem, "largeToolStripMenuItem");
      this.largeToolStripMenuItem.Click += new System.EventHandler(LargeToolStripMenuItemClick);
      // 
      // restoreDefaultSizeStripMenuItem
      // 
      this.restoreDefaultSizeStripMenuItem.Name = "restoreDefaultSizeStripMenuItem";
      resources.ApplyResources(this.restoreDefaultSizeStripMenuItem, "restoreDefaultSizeStripMenuItem");
      this.restoreDefaultSizeStripMenuItem.Click += new System.EventHandler(RestoreDefaultSizeStripMenuItemClick);
      // 
      // toolStripSeparator6
      // 
      this.toolStripSeparator6.Name = "toolStripSeparator6";
      resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
      // 
      // toolsetToolStripMenuItem
      // 
      this.toolsetToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolsetTracerouteToolStripMenuItem,
            this.enhancedPingToolStripMenuItem,
            this.lookupIPToolStripMenuItem,
            this.lookupHostnameToolStripMenuItem,
            this.cpuGaugeToolStripMenuItem,
            this.switchportMapperToolStripMenuItem,
            this.getToolSetSeparator,
            this.getTheseToolsMenuItem});
      this.toolsetToolStripMenuItem.Name = "toolsetToolStripMenuItem";
      resources.ApplyResources(this.toolsetToolStripMenuItem, "toolsetToolStripMenuItem");
      this.toolsetToolStripMenuItem.MouseHover += ToolsetToolStripMenuItemMouseHover;
      // 
      // toolsetTracerouteToolStripMenuItem
      // 
      this.toolsetTracerouteToolStripMenuItem.Name = "toolsetTracerouteToolStripMenuItem";
      resources.ApplyResources(this.toolsetTracerouteToolStripMenuItem, "toolsetTracerouteToolStripMenuItem");
      this.toolsetTracerouteToolStripMenuItem.Click += new System.EventHandler(ToolsetTracerouteToolStripMenuItemClick);
      // 
      // enhancedPingToolStripMenuItem
      // 
      this.enhancedPingToolStripMenuItem.Name = "enhancedPingToolStripMenuItem";
      resources.ApplyResources(this.enhancedPingToolStripMenuItem, "enhancedPingToolStripMenuItem");
      this.enhancedPingToolStripMenuItem.Click += new System.EventHandler(EnhancedPingToolStripMenuItemClick);
      // 
      // lookupIPToolStripMenuItem
      // 
      this.lookupIPToolStripMenuItem.Name = "lookupIPToolStripMenuItem";
      resources.ApplyResources(this.lookupIPToolStripMenuItem, "lookupIPToolStripMenuItem");
      this.lookupIPToolStripMenuItem.Click += new System.EventHandler(LookupIpToolStripMenuItemClick);
      // 
      // lookupHostnameToolStripMenuItem
      // 
      this.lookupHostnameToolStripMenuItem.Name = "lookupHostnameToolStripMenuItem";
      resources.ApplyResources(this.lookupHostnameToolStripMenuItem, "lookupHostnameToolStripMenuItem");
      this.lookupHostnameToolStripMenuItem.Click += new System.EventHandler(LookupHostnameToolStripMenuItemClick);
      // 
      // cpuGaugeToolStripMenuItem
      // 
      this.cpuGaugeToolStripMenuItem.Name = "cpuGaugeToolStripMenuItem";
      resources.ApplyResources(this.cpuGaugeToolStripMenuItem, "cpuGaugeToolStripMenuItem");
      this.cpuGaugeToolStripMenuItem.Click += new System.EventHandler(CpuGaugeToolStripMenuItemClick);
      // 
      // switchportMapperToolStripMenuItem
      // 
      this.switchportMapperToolStripMenuItem.Name = "switchportMapperToolStripMenuItem";
      resources.ApplyResources(this.switchportMapperToolStripMenuItem, "switchportMapperToolStripMenuItem");
      this.switchportMapperToolStripMenuItem.Click += new System.EventHandler(SwitchportMapperToolStripMenuItemClick);
      // 
      // getToolSetSeparator
      // 
      this.getToolSetSeparator.Name = "getToolSetSeparator";
      resources.ApplyResources(this.getToolSetSeparator, "getToolSetSeparator");
      // 
      // getTheseToolsMenuItem
      // 
      this.getTheseToolsMenuItem.Name = "getTheseToolsMenuItem";
      resources.ApplyResources(this.getTheseToolsMenuItem, "getTheseToolsMenuItem");
      this.getTheseToolsMenuItem.Click += new System.EventHandler(GetTheseToolsMenuItemClick);
      // 
      // wintoolsToolStripMenuItem
      //
      this.wintoolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.remoteDesktopToolStripMenuItem,
            this.traceRouteToolStripMenuItem,
            this.pingToolStripMenuItem,
            this.telnetToolStripMenuItem});
      this.wintoolsToolStripMenuItem.Name = "wintoolsToolStripMenuItem";
      resources.ApplyResources(this.wintoolsToolStripMenuItem, "wintoolsToolStripMenuItem");
      this.wintoolsToolStripMenuItem.MouseEnter += WintoolsToolStripMenuItemMouseEnter;
      // 
      // remoteDesktopToolStripMenuItem
      // 
      this.remoteDesktopToolStripMenuItem.Name = "remoteDesktopToolStripMenuItem";
      resources.ApplyResources(this.remoteDesktopToolStripMenuItem, "remoteDesktopToolStripMenuItem");
      this.remoteDesktopToolStripMenuItem.Click += new System.EventHandler(RemoteDesktopToolStripMenuItemClick);
      // 
      // traceRouteToolStripMenuItem
      // 
      this.traceRouteToolStripMenuItem.Name = "traceRouteToolStripMenuItem";
      resources.ApplyResources(this.traceRouteToolStripMenuItem, "traceRouteToolStripMenuItem");
      this.traceRouteToolStripMenuItem.Click += new System.EventHandler(TraceRouteToolStripMenuItemClick);
      // 
      // pingToolStripMenuItem
      // 
      this.pingToolStripMenuItem.Name = "pingToolStripMenuItem";
      resources.ApplyResources(this.pingToolStripMenuItem, "pingToolStripMenuItem");
      this.pingToolStripMenuItem.Click += new System.EventHandler(PingToolStripMenuItemClick);
      // 
      // telnetToolStripMenuItem
      // 
      this.telnetToolStripMenuItem.Name = "telnetToolStripMenuItem";
      resources.ApplyResources(this.telnetToolStripMenuItem, "telnetToolStripMenuItem");
      this.telnetToolStripMenuItem.Click += new System.EventHandler(TelnetToolStripMenuItemClick);
      // 
      // customToolsToolStripMenuItem
      //
      this.customToolsToolStripMenuItem.Name = "customToolsToolStripMenuItem";
      resources.ApplyResources(this.customToolsToolStripMenuItem, "customToolsToolStripMenuItem");
      this.customToolsToolStripMenuItem.MouseEnter += CustomToolsToolStripMenuItemMouseEnter;
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // deleteNodeToolStripMenuItem
      // 
      this.deleteNodeToolStripMenuItem.Name = "deleteNodeToolStripMenuItem";
      resources.ApplyResources(this.deleteNodeToolStripMenuItem, "deleteNodeToolStripMenuItem");
      this.deleteNodeToolStripMenuItem.Click += new System.EventHandler(DeleteNodeToolStripMenuItemClick);
      // 
      // CustomConnectionContextMenu
      // 
      this.CustomConnectionContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeConnectionToolStripMenuItem});
      this.CustomConnectionContextMenu.Name = "CustomConnectionContextMenu";
      resources.ApplyResources(this.CustomConnectionContextMenu, "CustomConnectionContextMenu");
      // 
      // removeConnectionToolStripMenuItem
      // 
      this.removeConnectionToolStripMenuItem.Name = "removeConnectionToolStripMenuItem";
      resources.ApplyResources(this.removeConnectionToolStripMenuItem, "removeConnectionToolStripMenuItem");
      this.removeConnectionToolStripMenuItem.Click += new System.EventHandler(RemoveConnectionToolStripMenuItemClick);
      // 
      // UserControlNevron
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.nDrawingView);
      this.Name = "UserControlNevron";
      this.Load += new System.EventHandler(UserControlNevronLoad);
      MapContextMenu.ResumeLayout(false);
      NodeContextMenu.ResumeLayout(false);
      CustomConnectionContextMenu.ResumeLayout(false);
      ResumeLayout(false);
    }

    #endregion Visual Studio generated code


  }

}




namespace ValteMex.NTM.Client.NevronForm.DragAndDrop
{
    public class NodesDrapDropManager
    {
        public List<Data.Models.Discovery.DiscoveredNodeEntry> Nodes { get; set; }

        private Dictionary<Control, Interfaces.IDragAndDropSourceControl> _soruceControlDictionary = new Dictionary<Control, Interfaces.IDragAndDropSourceControl>();

        private void InitializeDragAndDropSources(List<Interfaces.INodeDragAndDropControl> controlSources)
        {
            foreach (Interfaces.INodeDragAndDropControl item in controlSources)
            {
                foreach (Control control in item.GetSourceControl().GetNodeControls())
                {
                    _soruceControlDictionary[control] = item.GetSourceControl();
                    control.MouseDown += ControlSourceMouseDown;
                    control.MouseMove += ControlSourceMouseMove;
                }
            }
        }

        private void ControlSourceMouseDown(object sender, MouseEventArgs e)
        {
        }

        private void ControlSourceMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Control control = sender as Control;
                var sourceContrl = _soruceControlDictionary[control];
                if (sourceContrl.CanDragAndDropStarted(control))
                {
                    NodesForDragDrop dragAndDropData = sourceContrl.GetNodesToDrag(control);
                    if (dragAndDropData.NodeData is null)
                        dragAndDropData.Nodes = Nodes.Where(node => dragAndDropData.Nodes.FirstOrDefault(x => x.NodeID == node.NodeID) != null).ToList();

                    control.DoDragDrop(dragAndDropData, dragAndDropData.Effects);
                }
            }
        }

        public void SetDragAndDropSourceControls(List<Interfaces.INodeDragAndDropControl> controlSources)
        {
            InitializeDragAndDropSources(controlSources);
        }

        public void InformSourcesAboutDraggedNodes(NodesForDragDrop nodeDragInfo)
        {
            foreach (var control in _soruceControlDictionary.Values)
            {
                control.ProcessDraggedNodes(nodeDragInfo);
            }
        }

        public void ResetDragAndDropSourceControl(Interfaces.INodeDragAndDropControl nodeDragAndDropControl)
        {
            foreach (var control in nodeDragAndDropControl.GetSourceControl().GetNodeControls())
            {
                control.MouseDown -= ControlSourceMouseDown;
                control.MouseMove -= ControlSourceMouseMove;
                _soruceControlDictionary.Remove(control);
            }
        }
    }

    public class NodesForDragDrop
    {
        private DragDropEffects _effects = DragDropEffects.All;
        public NodesForDragDrop()
        { }
        public NodesForDragDrop(Control sourceControl)
        {
            SourceControl = sourceControl;
        }
        public DragDropEffects Effects
        {
            get { return _effects; }
            set { _effects = value; }
        }
        public List<Data.Models.Discovery.DiscoveredNodeEntry> Nodes { get; set; }
        public List<NodeData> NodeData { get; set; }
        public Control SourceControl { get; private set; }
        public Action ActionAfterDragDrop { get; set; }
    }


}
