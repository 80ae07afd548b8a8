/*
 * The content of one Reveal overlay: a line of affordance text, the thumbnails of the open windows
 * in a wrapping grid, the minimized windows in a row below, and a large preview of the selected
 * window while IsPreviewShowing is set. Hovering a thumbnail selects it (ThumbnailSelected), a left
 * click picks it (ThumbnailClicked), a middle click closes it (ThumbnailMiddleClicked) and a click
 * outside every thumbnail raises BackgroundClicked.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WinHost.CSharp
{
	/// <summary>One window shown in a ThumbnailGrid.</summary>
	public class ThumbInfo
	{
		public string Title { get; set; }
		public Window Window { get; set; }
		public ImageSource ImageSource { get; set; }
	}

	/// <summary>Names the thumbnail an event is about; null for the background.</summary>
	public class ThumbnailEventArgs : EventArgs
	{
		/// <summary>
		/// BackgroundClicked passes null here.
		/// </summary>
		public ThumbnailEventArgs(ThumbInfo affectedItem)
		{
			AffectedItem = affectedItem;
		}

		public ThumbInfo AffectedItem { get; }
	}

	public class ThumbnailGrid : UserControl
	{
		/// <summary>
		/// Open-window thumbnails are 240 wide, and the minimized row uses half of that, 120.
		/// </summary>
		private const double ThumbnailWidth = 240;

		private readonly ItemsControl thumbnails = new ItemsControl();
		private readonly ItemsControl minimized = new ItemsControl();
		/// <summary>
		/// Because the preview is not hit-testable, pointer events over it reach the thumbnails
		/// underneath, so hovering and clicking still work while it shows.
		/// </summary>
		private readonly Image preview = new Image { Stretch = Stretch.Uniform, Margin = new Thickness(48), IsHitTestVisible = false };
		private bool isPreviewShowing;

		public event EventHandler<ThumbnailEventArgs> ThumbnailSelected;
		public event EventHandler<ThumbnailEventArgs> ThumbnailClicked;
		public event EventHandler<ThumbnailEventArgs> ThumbnailMiddleClicked;
		public event EventHandler<ThumbnailEventArgs> BackgroundClicked;

		public ThumbnailGrid(string affordance)
		{
			thumbnails.ItemsPanel = WrapPanelTemplate(Orientation.Horizontal);
			thumbnails.ItemTemplate = ThumbnailTemplate(ThumbnailWidth);
			minimized.ItemsPanel = WrapPanelTemplate(Orientation.Horizontal);
			minimized.ItemTemplate = ThumbnailTemplate(ThumbnailWidth / 2);

			// A non-null background makes the empty parts of the grid hit-testable. Clicks there
			// therefore reach OnMouseUp with a source that has no ThumbInfo, which raises
			// BackgroundClicked.
			var root = new Grid { Background = new SolidColorBrush(Color.FromArgb(0x99, 0, 0, 0)) };
			root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// The text and minimized rows size to their content, and the thumbnails take the
			// remaining height.
			root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var text = new TextBlock { Text = affordance, Foreground = Brushes.White, FontSize = 16, Margin = new Thickness(16), HorizontalAlignment = HorizontalAlignment.Center };
			Grid.SetRow(thumbnails, 1);
			Grid.SetRow(minimized, 2);
			// The preview spans all rows and is added last, so it draws over everything else.
			Grid.SetRowSpan(preview, 3);
			preview.Visibility = Visibility.Collapsed;
			root.Children.Add(text);
			root.Children.Add(thumbnails);
			root.Children.Add(minimized);
			root.Children.Add(preview);
			Content = root;

			MouseUp += OnMouseUp;
		}

		public ObservableCollection<ThumbInfo> ThumbnailList
		{
			get { return (ObservableCollection<ThumbInfo>)thumbnails.ItemsSource; }
			set { thumbnails.ItemsSource = value; }
		}

		public ObservableCollection<ThumbInfo> MinimizedList
		{
			get { return (ObservableCollection<ThumbInfo>)minimized.ItemsSource; }
			set { minimized.ItemsSource = value; }
		}

		public bool IsPreviewShowing
		{
			get { return isPreviewShowing; }
			// Both this setter and PreviewImageSource recompute visibility. The preview shows only
			// when the flag is set and a source exists.
			set { isPreviewShowing = value; UpdatePreview(); }
		}

		/// <summary>
		/// The owner sets this property; this class only compares hovered items against it.
		/// </summary>
		public ThumbInfo PreviewItem { get; set; }

		public ImageSource PreviewImageSource
		{
			get { return preview.Source; }
			set { preview.Source = value; UpdatePreview(); }
		}

		private void UpdatePreview()
		{
			preview.Visibility = isPreviewShowing && preview.Source != null ? Visibility.Visible : Visibility.Collapsed;
		}

		private static ItemsPanelTemplate WrapPanelTemplate(Orientation orientation)
		{
			var panel = new FrameworkElementFactory(typeof(WrapPanel));
			panel.SetValue(WrapPanel.OrientationProperty, orientation);
			panel.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
			return new ItemsPanelTemplate(panel);
		}

		private static DataTemplate ThumbnailTemplate(double width)
		{
			var border = new FrameworkElementFactory(typeof(Border));
			border.SetValue(Border.MarginProperty, new Thickness(8));
			border.SetValue(Border.PaddingProperty, new Thickness(4));
			// A transparent background, unlike none, makes the padding hit-testable, so pointing
			// between the image and the border still finds the thumbnail.
			border.SetValue(Border.BackgroundProperty, Brushes.Transparent);
			border.SetValue(WidthProperty, width);
			var stack = new FrameworkElementFactory(typeof(StackPanel));
			var image = new FrameworkElementFactory(typeof(Image));
			// The ItemsControl makes each ThumbInfo the item's DataContext, and these bindings
			// resolve against it.
			image.SetBinding(Image.SourceProperty, new System.Windows.Data.Binding(nameof(ThumbInfo.ImageSource)));
			var title = new FrameworkElementFactory(typeof(TextBlock));
			title.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(nameof(ThumbInfo.Title)));
			title.SetValue(TextBlock.ForegroundProperty, Brushes.White);
			title.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
			stack.AppendChild(image);
			stack.AppendChild(title);
			border.AppendChild(stack);
			return new DataTemplate(typeof(ThumbInfo)) { VisualTree = border };
		}

		/// <summary>The thumbnail under an element of the visual tree, or null.</summary>
		private static ThumbInfo ThumbAt(object source)
		{
			// DataContext is inherited, so the border, image or title of an item all yield its
			// ThumbInfo. Elements outside the items give null unless a ThumbInfo is the grid's own
			// DataContext.
			return (source as FrameworkElement)?.DataContext as ThumbInfo;
		}

		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			var info = ThumbAt(e.OriginalSource);
			// The event fires only for a thumbnail other than PreviewItem. If the owner never
			// updates PreviewItem, every move over a thumbnail raises it again.
			if (info != null && info != PreviewItem)
			{
				ThumbnailSelected?.Invoke(this, new ThumbnailEventArgs(info));
			}
			base.OnPreviewMouseMove(e);
		}

		private void OnMouseUp(object sender, MouseButtonEventArgs e)
		{
			var info = ThumbAt(e.OriginalSource);
			// Over the background, only the left button raises an event; other buttons are just
			// marked handled.
			if (info == null)
			{
				if (e.ChangedButton == MouseButton.Left)
				{
					BackgroundClicked?.Invoke(this, new ThumbnailEventArgs(null));
				}
			}
			else if (e.ChangedButton == MouseButton.Left)
			{
				ThumbnailClicked?.Invoke(this, new ThumbnailEventArgs(info));
			}
			else if (e.ChangedButton == MouseButton.Middle)
			{
				ThumbnailMiddleClicked?.Invoke(this, new ThumbnailEventArgs(info));
			}
			// The event is marked handled for every button, whether or not an event was raised, so
			// it does not bubble further.
			e.Handled = true;
		}
	}
}
