// Stand-in of Telerik UI for WPF's RadTreeViewItem (the real control library is not served): a
// HeaderedItemsControl with expansion state and the two image sources the tree shows.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
	public partial class RadTreeViewItem : HeaderedItemsControl
	{
		public static readonly DependencyProperty IsExpandedProperty =
			DependencyProperty.Register(nameof(IsExpanded), typeof(bool), typeof(RadTreeViewItem), new FrameworkPropertyMetadata(false));
		public static readonly DependencyProperty DefaultImageSrcProperty =
			DependencyProperty.Register(nameof(DefaultImageSrc), typeof(object), typeof(RadTreeViewItem));
		public static readonly DependencyProperty ExpandedImageSrcProperty =
			DependencyProperty.Register(nameof(ExpandedImageSrc), typeof(object), typeof(RadTreeViewItem));

		public bool IsExpanded
		{
			get { return (bool)GetValue(IsExpandedProperty); }
			set { SetValue(IsExpandedProperty, value); }
		}

		public object DefaultImageSrc
		{
			get { return GetValue(DefaultImageSrcProperty); }
			set { SetValue(DefaultImageSrcProperty, value); }
		}

		public object ExpandedImageSrc
		{
			get { return GetValue(ExpandedImageSrcProperty); }
			set { SetValue(ExpandedImageSrcProperty, value); }
		}

		protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();

		protected override bool IsItemItsOwnContainerOverride(object item) => item is RadTreeViewItem;
	}
}
