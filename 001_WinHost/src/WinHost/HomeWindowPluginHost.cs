/*
 * Wraps one plugin element for display in a docking pane: the element fills the second row of a
 * two-row grid. If the element implements IHomeWindowPlugin, its caption and toolbar elements are
 * taken from it, and the toolbar elements go into a right-aligned stack exposed through Tools. The
 * drag hooks do nothing, and wantCustomDragCalls returns false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WinHost
{
internal sealed class HomeWindowPluginHost : UserControl
{
    /// <summary>
    /// Hosts a plugin control inside a docking pane.
    /// </summary>
    /// <param name="plugin">the plugin provides the content.</param>
    /// <param name="tag">Serialization tag </param>
    public HomeWindowPluginHost(FrameworkElement plugin, string tag) : base()
    {
        // The component is built before the plugin is placed, because initializePlugin adds to
        // m_PluginHost and m_ToolsStack.
        m_HostedPlugin = plugin;
        SerializationTag = tag;
        initializeComponent();
        initializePlugin();
    }

    private void initializeComponent()
    {
        m_OuterGrid = new System.Windows.Controls.Grid();
        {

            // Row 0 is sized to its content and row 1 takes the remaining height.
            m_OuterGrid.RowDefinitions.Add(
                new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            m_OuterGrid.RowDefinitions.Add(
                new RowDefinition());

            m_ToolsStack = new System.Windows.Controls.StackPanel();
            m_ToolsStack.MaxHeight = 25;
            m_ToolsStack.Orientation = System.Windows.Controls.Orientation.Horizontal;
            m_ToolsStack.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            m_ToolsStack.Margin = new System.Windows.Thickness(0, 0, 0, 1);
            RenderOptions.SetBitmapScalingMode(m_ToolsStack, BitmapScalingMode.HighQuality);
            // Tools refers to the toolbar stack, which is not a child of m_OuterGrid, so it
            // appears only where a caller places it.
            Tools = m_ToolsStack;

            m_PluginHost = new System.Windows.Controls.Grid();
            m_PluginHost.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            m_PluginHost.SetValue(System.Windows.Controls.Grid.RowProperty, 1);
            m_PluginHost.SetValue(System.Windows.Controls.Grid.RowSpanProperty, 1);
            m_OuterGrid.Children.Add(m_PluginHost);

            this.MinWidth = 20;
            this.MinHeight = 20;
            this.Content = m_OuterGrid;
            // An empty caption is the default, replaced when the plugin implements
            // IHomeWindowPlugin.
            Caption = "";
        }
    }

    private void initializePlugin()
    {
        // Resets any grid placement so the plugin fills the single cell of m_PluginHost.
        m_HostedPlugin.SetValue(Grid.RowProperty, 0);
        m_HostedPlugin.SetValue(Grid.ColumnProperty, 0);
        m_HostedPlugin.SetValue(Grid.RowSpanProperty, 1);
        m_HostedPlugin.SetValue(Grid.ColumnSpanProperty, 1);

        m_PluginHost.Children.Add(m_HostedPlugin);

        IHomeWindowPlugin plugin = m_HostedPlugin as IHomeWindowPlugin;
        if (plugin != null)
        {
            Caption = plugin.Caption;

            IList<FrameworkElement> toolbarElements = plugin.getToolbarElements();
            if (toolbarElements != null)
            {
                // The first toolbar element keeps its own margin and each later one gets a 1-unit
                // left gap; with three buttons, the second and third are spaced by 1.
                bool noMargin = true;
                foreach (FrameworkElement toolbarElement in toolbarElements)
                {
                    if (!noMargin)
                    {
                        toolbarElement.Margin = new Thickness(1, 0, 0, 0);
                    }
                    // Tooltips still show while a toolbar element is disabled.
                    toolbarElement.SetValue(ToolTipService.ShowOnDisabledProperty, true);
                    m_ToolsStack.Children.Add(toolbarElement);
                    noMargin = false;
                }
            }
        }
        GC.KeepAlive(this);
    }


    public string Caption
    {
        get { return m_Caption; }
        set { m_Caption = value; }
    }
    public FrameworkElement Tools
    {
        get { return m_Tools; }
        set { m_Tools = value; }
    }
    public string SerializationTag
    {
        get { return m_SerializationTag; }
        set { m_SerializationTag = value; }
    }
    /// <summary>
    /// Returns false, so HomeWindow's drag entry points use the base View handling.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool wantCustomDragCalls()
    {
        return false;
    }

    public void handleDragEnter(DragEventArgs e)
    {
    }

    public void handleDragOver(DragEventArgs e)
    {
    }

    public void handleDrop(DragEventArgs e)
    {
    }

    public void handleDragLeave(DragEventArgs e)
    {
    }
    private FrameworkElement m_HostedPlugin;
    private System.Windows.Controls.Grid m_OuterGrid;
    private System.Windows.Controls.StackPanel m_ToolsStack;
    private System.Windows.Controls.Grid m_PluginHost;
    private string m_Caption;
    private FrameworkElement m_Tools;
    private string m_SerializationTag;
}

} // End of namespace WinHost
