// Managed WinHost classes that the root Module1 glue keeps in its GCHandle slots or calls; the
// native engine creates and drives them through those slots. Only the members the glue uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace WinHost
{
    /// <summary>
    /// Canvas holding the engine's host controls (buttons, check boxes, trees, web pages...).
    /// </summary>
    internal class HostControlCanvas : Canvas, IHostControlContainer
    {
        public void AddHostControl(FrameworkElement control) => Children.Add(control);

        public void RemoveHostControl(FrameworkElement control) => Children.Remove(control);

        public ArrayList HostControls() => new ArrayList(Children);

        /// <summary>
        /// A control has one parent: takes it out of the container or panel holding it, if any.
        /// </summary>
        public static void RemoveHostControlFromContainer(FrameworkElement control)
        {
            if (control.Parent is IHostControlContainer container)
                container.RemoveHostControl(control);
            else if (control.Parent is Panel panel)
                panel.Children.Remove(control);
        }
    }

    /// <summary>
    /// Submenu of the engine's menus; IsMenuOpen tells whether any of them is open.
    /// </summary>
    internal class ELRORIASubMenu : MenuItem
    {
        private static int s_OpenCount;

        public static bool IsMenuOpen => s_OpenCount > 0;

        protected override void OnSubmenuOpened(RoutedEventArgs e)
        {
            s_OpenCount++;
            base.OnSubmenuOpened(e);
        }

        protected override void OnSubmenuClosed(RoutedEventArgs e)
        {
            if (s_OpenCount > 0)
                s_OpenCount--;
            base.OnSubmenuClosed(e);
        }
    }

    /// <summary>
    /// Enabled state of each edit command of a view, set by the engine through Module1.SetEditState.
    /// </summary>
    internal class EditStates
    {
        private readonly Dictionary<EditCode, bool> m_States = new Dictionary<EditCode, bool>();

        public void @set(EditCode code, bool enable) => m_States[code] = enable;

        /// <summary>What the engine last set for the code; true for a code it has not set.</summary>
        public bool isEnabled(EditCode code) => !m_States.TryGetValue(code, out bool enable) || enable;
    }

    /// <summary>
    /// Root of a host tree display's items; disposing it disposes the items.
    /// </summary>
    internal class RootViewModel<T> : IDisposable
    {
        public ObservableCollection<T> Items { get; } = new ObservableCollection<T>();

        public void Dispose()
        {
            foreach (T item in Items)
                (item as IDisposable)?.Dispose();
            Items.Clear();
        }
    }

    /// <summary>One item of a host tree display (the DataContext of its tree view item).</summary>
    internal class HostTreeDisplayViewModel
    {
    }

    internal class CancellableRadioButton : RadioButton
    {
    }

    internal class ClickThruScrollViewer : ScrollViewer
    {
    }

    internal class WPFScrollableUpdater
    {
    }

    internal class OpenGlHost : FrameworkElement
    {
    }

    internal class DataTableHolder
    {
    }

    /// <summary>
    /// What the recent files pane shows: the file types checked in its filter menu and the text of
    /// its search box (matched against the file name).
    /// </summary>
    internal class RecentFilesFilter
    {
        public RecentFileType FileTypes { get; set; } = RecentFileType.All;
        public SearchCriteria Search { get; set; }

        public bool IsFilteringTypes => FileTypes != RecentFileType.All;

        public bool passes(string fileName, RecentFileType type)
        {
            if ((FileTypes & type) == 0)
                return false;
            string text = Search?.MatchText;
            return string.IsNullOrEmpty(text) || fileName.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
