// Stand-in of Telerik UI for WPF's RadTreeViewItem (the real control library is not served): a WPF
// TreeViewItem (header, children, IsExpanded) with the two image sources the tree shows.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
	public partial class RadTreeViewItem : TreeViewItem
	{
		public static readonly DependencyProperty DefaultImageSrcProperty =
			DependencyProperty.Register(nameof(DefaultImageSrc), typeof(object), typeof(RadTreeViewItem));
		public static readonly DependencyProperty ExpandedImageSrcProperty =
			DependencyProperty.Register(nameof(ExpandedImageSrc), typeof(object), typeof(RadTreeViewItem));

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
