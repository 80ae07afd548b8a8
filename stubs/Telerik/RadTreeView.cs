// Stand-in of Telerik UI for WPF's RadTreeView (the real control library is not served): a plain
// ItemsControl with multi-selection kept in SelectedItems and a SelectionChanged event.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
	public partial class RadTreeView : ItemsControl
	{
		public RadTreeView()
		{
			SelectedItems.CollectionChanged += OnSelectedItemsChanged;
		}

		public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

		public event SelectionChangedEventHandler SelectionChanged;

		protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();

		protected override bool IsItemItsOwnContainerOverride(object item) => item is RadTreeViewItem;

		void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			var removed = e.Action == NotifyCollectionChangedAction.Reset ? new object[0] : (e.OldItems?.Cast<object>().ToArray() ?? new object[0]);
			var added = e.NewItems?.Cast<object>().ToArray() ?? new object[0];
			SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, removed, added));
		}
	}
}
