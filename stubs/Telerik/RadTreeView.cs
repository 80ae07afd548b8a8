// Stand-in of Telerik UI for WPF's RadTreeView (the real control library is not served): a WPF
// TreeView whose selection is also kept in SelectedItems. A click selects one item; Ctrl+click adds
// or removes it. Every change of SelectedItems raises SelectionChanged.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
	public partial class RadTreeView : TreeView
	{
		public RadTreeView()
		{
			SelectedItems.CollectionChanged += OnSelectedItemsChanged;
		}

		public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

		public event SelectionChangedEventHandler SelectionChanged;

		protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();

		protected override bool IsItemItsOwnContainerOverride(object item) => item is RadTreeViewItem;

		protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
		{
			base.OnSelectedItemChanged(e);
			var item = e.NewValue;
			if (item == null)
			{
				return;
			}
			if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
			{
				if (!SelectedItems.Remove(item))
				{
					SelectedItems.Add(item);
				}
			}
			else if (SelectedItems.Count != 1 || SelectedItems[0] != item)
			{
				SelectedItems.Clear();
				SelectedItems.Add(item);
			}
		}

		private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			var removed = e.OldItems?.Cast<object>().ToArray() ?? new object[0];
			var added = e.NewItems?.Cast<object>().ToArray() ?? new object[0];
			SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, removed, added));
		}
	}
}
