/*
 * Two attached properties hold a tree item's normal and expanded icons. Changing either one pushes
 * both onto a RadTreeViewItem's DefaultImageSrc and ExpandedImageSrc, and shows or collapses the
 * Image in its tree. If the item has not loaded yet, the update waits for its Loaded event,
 * because the Image is looked up inside the item's visual tree. Other element types store the
 * value but get no update.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Telerik.Windows.Controls;

namespace WinHost.CSharp
{
	public static class TreeViewUtilities
	{
		/// <summary>
		/// Each property's default is an empty BitmapImage shared by all elements. It is not null,
		/// so an item that is never given a source still counts as having an image in UpdateImage.
		/// </summary>
		private static readonly BitmapImage DefaultImageSourceBitmap = new BitmapImage();
		private static readonly BitmapImage DefaultExpandedImageSourceBitmap = new BitmapImage();

		public static readonly DependencyProperty DefaultImageSourceProperty =
			DependencyProperty.RegisterAttached("DefaultImageSource", typeof(ImageSource), typeof(TreeViewUtilities),
			new PropertyMetadata(DefaultImageSourceBitmap, OnDefaultImageSourceChanged));

		public static ImageSource GetDefaultImageSource(DependencyObject element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			return (ImageSource)element.GetValue(DefaultImageSourceProperty);
		}

		public static void SetDefaultImageSource(DependencyObject element, ImageSource value)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			element.SetValue(DefaultImageSourceProperty, value);
		}

		private static void OnDefaultImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var item = d as RadTreeViewItem;
			if (item != null)
			{
				if (item != null && !item.IsLoaded)
				{
					// Removing the handler before adding it keeps a single subscription when
					// several changes arrive before the item loads.
					item.Loaded -= Item_Loaded;
					item.Loaded += Item_Loaded;
				}
				else
				{
					// The new value is paired with the current expanded source, so both image
					// properties stay in step.
					UpdateImage(item, e.NewValue as ImageSource, GetExpandedImageSource(item));
				}
			}
		}

		public static readonly DependencyProperty ExpandedImageSourceProperty =
			DependencyProperty.RegisterAttached("ExpandedImageSource", typeof(ImageSource), typeof(TreeViewUtilities),
			new PropertyMetadata(DefaultExpandedImageSourceBitmap, OnExpandedImageSourceChanged));

		public static ImageSource GetExpandedImageSource(DependencyObject element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			return (ImageSource)element.GetValue(ExpandedImageSourceProperty);
		}

		public static void SetExpandedImageSource(DependencyObject element, ImageSource value)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			element.SetValue(ExpandedImageSourceProperty, value);
		}

		private static void OnExpandedImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var item = d as RadTreeViewItem;
			if (item != null)
			{
				if (item != null && !item.IsLoaded)
				{
					item.Loaded -= Item_Loaded;
					item.Loaded += Item_Loaded;
				}
				else
				{
					UpdateImage(item, GetDefaultImageSource(item), e.NewValue as ImageSource);
				}
			}
		}

		private static void Item_Loaded(object sender, RoutedEventArgs e)
		{
			var item = (RadTreeViewItem)sender;
			// Unsubscribing first means the handler runs once for each wait.
			item.Loaded -= Item_Loaded;
			// Both values are read now, so the latest settings apply no matter which property
			// started the wait.
			UpdateImage(item, GetDefaultImageSource(item), GetExpandedImageSource(item));
		}

		private static void UpdateImage(RadTreeViewItem item, ImageSource imageSource, ImageSource expandedImageSource)
		{
			var image = item.FindChildByType<Image>();
			if (image != null)
			{
				// The image is hidden only when both sources are null; either one being non-null
				// is enough to show it with a small margin.
				if (imageSource != null || expandedImageSource != null)
				{
					image.Visibility = Visibility.Visible;
					image.Margin = new Thickness(2.0, 1.0, 2.0, 1.0);
					item.DefaultImageSrc = imageSource;
					item.ExpandedImageSrc = expandedImageSource;
				}
				else
				{
					image.Visibility = Visibility.Collapsed;
					// Only the default source is cleared here; ExpandedImageSrc keeps its previous
					// value.
					item.DefaultImageSrc = null;
				}
			}
		}
	}
}
