/*
 * Shows Window items in a multi-select list that scrolls horizontally. Each item's container is
 * built in code and styled from application resources. It holds a small thumbnail and a tooltip
 * with a larger thumbnail and the item's ShortTitle, both rendered through WindowToRTBConverter.
 * ItemAdded announces each new container, and UpdateThumbnail must be called to refresh its
 * images. During drag and drop, the list raises DragHover while the cursor stays over the same
 * item for more than a second.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace WinHost.CSharp
{
	public sealed class VisualListBoxItem : ListBoxItem
	{
		/// <summary>
		/// Records whether the tooltip is showing, so UpdateThumbnail refreshes the larger image
		/// only while it is visible.
		/// </summary>
		private bool m_ToolTipIsOpen;

		protected override void OnToolTipOpening(ToolTipEventArgs e)
		{
			// The large thumbnail is rendered afresh each time the tooltip opens, rather than kept
			// current in the background.
			m_ToolTipIsOpen = true;
			UpdateToolTipThumbnail();
			base.OnToolTipOpening(e);
		}

		protected override void OnToolTipClosing(ToolTipEventArgs e)
		{
			m_ToolTipIsOpen = false;
			base.OnToolTipClosing(e);
		}

		private void UpdateToolTipThumbnail()
		{
			var tt = this.ToolTip as ToolTip;
			if (tt != null)
			{
				// The tooltip content is the Border built in GetContainerForItemOverride, and
				// TTImg is its 256 by 256 Image.
				var tt_image = VCFinder.FindVisualChildByName<Image>((DependencyObject)tt.Content, "TTImg");
				if (tt_image != null)
				{
					// ItemsControlFromItemContainer returns null for a container that is no longer
					// attached to a list; the check below skips that case.
					var parent = (ListBox)ItemsControl.ItemsControlFromItemContainer(this);
					if (parent != null)
					{
						var item = parent.ItemContainerGenerator.ItemFromContainer(this);
						// Only Window items get a thumbnail; for any other item the image is left
						// unchanged.
						if (item != null && item is Window)
						{
							var Converter = new WindowToRTBConverter();
							var thumbnail = (RenderTargetBitmap)Converter.Convert(item, null, "256", null);
							tt_image.Source = thumbnail;
						}
					}
				}
			}
		}

		public void UpdateThumbnail()
		{
			// ApplyTemplate builds the template first, so VisImg can be found even before the
			// container has been laid out.
			this.ApplyTemplate();

			var vis_image = VCFinder.FindVisualChildByName<Image>(this, "VisImg");
			if (vis_image != null)
			{
				var parent = (ListBox)ItemsControl.ItemsControlFromItemContainer(this);
				if (parent != null)
				{
					var item = parent.ItemContainerGenerator.ItemFromContainer(this);
					if (item != null && item is Window)
					{
						var Converter = new WindowToRTBConverter();
						var thumbnail = (RenderTargetBitmap)Converter.Convert(item, null, "48", null);
						vis_image.Source = thumbnail;
					}
				}
			}

			// The tooltip image is refreshed only while the tooltip is open; otherwise it is
			// rendered the next time the tooltip opens.
			if (m_ToolTipIsOpen)
			{
				UpdateToolTipThumbnail();
			}
		}
	}

	/// <summary>
	/// Carries the container under the cursor when DragHover fires.
	/// </summary>
	public sealed class DragHoverEventArgs : EventArgs
	{
		private ListBoxItem item;
		public ListBoxItem Item
		{
			get { return item; }
			set { item = value; }
		}

		public DragHoverEventArgs(ListBoxItem eventItem)
		{
			Item = eventItem;
		}
	}


	public sealed class VisualListBox : ListBox
	{
		#region EventHandler[DragHover]
		public event EventHandler<DragHoverEventArgs> DragHover;
		#endregion

		#region EventHandler[ItemAdded]
		public event EventHandler ItemAdded;
		#endregion

		#region Fields
		/// <summary>
		/// Drag-hover state: the item last under the cursor and the tick count when the cursor
		/// reached it. OnDragEnter and OnDragOver keep both values in step.
		/// </summary>
		private ListBoxItem m_LastDragOverItem;
		private UInt32 m_LastDragTick;
		private ScrollViewer m_scrollViewer;
		/// <summary>
		/// Wheel scaling: one standard notch of 120 moves the offset by 120 / 15 * 10 = 80 units.
		/// </summary>
		private const Double SCROLL_AMOUNT = 15.0;
		private const Double SCROLL_SCALE_FACTOR = 10;
		#endregion

		#region VisualListBox Contructor

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualListBox"/> class.
		/// </summary>
		public VisualListBox()
		{
			// Extended selection lets users pick several items with Shift and Ctrl.
			this.SelectionMode = SelectionMode.Extended;
		}
		#endregion

		#region IsItemItsOwnContainerOverride
		protected override Boolean IsItemItsOwnContainerOverride(Object item)
		{
			// Every item, Windows included, gets its container from GetContainerForItemOverride.
			return false;
		}
		#endregion

		#region GetContainerForItemOverride
		protected override DependencyObject GetContainerForItemOverride()
		{
			// Main Border
			var main_border = new Border
			{
				Margin = new Thickness(3.0),
			};
			// SetResourceReference keeps these as dynamic references, so a theme change updates
			// the visuals.
			main_border.SetResourceReference(Border.BorderBrushProperty, "ToolTipBorderBrush");
			main_border.SetResourceReference(Border.CornerRadiusProperty, "ControlCornerRadius");

			// Rectangle with rounded corners
			var main_rect = new Rectangle
			{
				StrokeThickness = 1,
				RadiusX = (double)Application.Current.FindResource("ControlCornerRadiusValue"),
				RadiusY = (double)Application.Current.FindResource("ControlCornerRadiusValue")
			};
			main_rect.SetResourceReference(Rectangle.FillProperty, "ListBoxItemSelectedBackgroundThemeBrush");
			main_rect.SetResourceReference(Rectangle.StrokeProperty, "ToolTipBorderBrush");

			// TextBlock to display short title
			var tb = new TextBlock
			{
				FontSize = 16.0,
				Margin = new Thickness(16.0, 2.0, 16.0, 2.0),
				MaxWidth = 220.0,
				TextWrapping = TextWrapping.Wrap,
				TextAlignment = TextAlignment.Center
			};
			tb.SetResourceReference(Control.ForegroundProperty, "ListBoxItemSelectedForegroundThemeBrush");

			// Set Binding
			var bind_short = new Binding
			{
				Path = new PropertyPath("ShortTitle")
			};
			// The binding names no source, so ShortTitle is read from whatever DataContext the
			// text block inherits.
			tb.SetBinding(TextBlock.TextProperty, bind_short);

			// Rect & TextBlock in a Grid
			var rect_text_grid = new Grid();
			rect_text_grid.Children.Add(main_rect);
			// The text is added after the rectangle, so it draws over the filled background.
			rect_text_grid.Children.Add(tb);

			// Border with margin set to be 50px above the bottom.
			var text_border = new Border
			{
				Margin = new Thickness(0.0, 0.0, 0.0, 50.0),
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Bottom,
				Child = rect_text_grid
			};

			// Image
			var toolTip_image = new Image
			{
				Name = "TTImg",
				Width = 256.0,
				Height = 256.0
			};

			// ToolTip Grid
			var toolTip_grid = new Grid();
			toolTip_grid.Children.Add(toolTip_image);
			// The title box is added after the image, so it draws on top of the thumbnail,
			// centered 50 pixels above its bottom.
			toolTip_grid.Children.Add(text_border);

			// Add content onto the border
			main_border.Child = toolTip_grid;

			// ToolTip
			var toolTip = new ToolTip
			{
				Content = main_border
			};

			// ListBoxItem
			var item = new VisualListBoxItem
			{
				Style = (Style)Application.Current.FindResource("ELRORIAVisualListBoxItemStyle"),
				AllowDrop = true,
				ToolTip = toolTip
			};

			// The tooltip appears after 500 ms, stays up to 60 seconds and opens below the item.
			ToolTipService.SetInitialShowDelay(item, 500);
			ToolTipService.SetShowDuration(item, 60000);
			ToolTipService.SetPlacement(item, PlacementMode.Bottom);

			// This fires each time a container is created, with the container as the sender, so it
			// can fire again for an item whose container is regenerated.
			ItemAdded?.Invoke(item, EventArgs.Empty);
			return item;
		}
		#endregion

		#region OnItemsChanged
		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			if (e == null) { throw new ArgumentNullException("e"); }

			base.OnItemsChanged(e);
			// Scrolls to the last item in the list, whatever index the Add inserted at.
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				// keep last added item in view
				this.ScrollIntoView(this.Items[this.Items.Count - 1]);
			}
		}
		#endregion

		#region OnMouseDown
		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			// Set the Focus to the Parent Control.  
			// This can be used to implment Enable/Disable
			// by checking the .IsFocused Property.
			this.Focus();
			base.OnMouseDown(e);
		}
		#endregion

		#region ScrollViewer_PreviewMouseWheel
		private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			if (m_scrollViewer != null)
			{
				// Example: a wheel notch up (Delta +120) from offset 200 gives 200 - 80 = 120. The
				// result is clamped to 0..ScrollableWidth, and marking the event handled stops the
				// viewer's own wheel scrolling.
				var offset = m_scrollViewer.HorizontalOffset - e.Delta / VisualListBox.SCROLL_AMOUNT * VisualListBox.SCROLL_SCALE_FACTOR;
				offset = Math.Max(0, Math.Min(offset, m_scrollViewer.ScrollableWidth));

				m_scrollViewer.ScrollToHorizontalOffset(offset);
				e.Handled = true;
			}
		}
		#endregion

		#region OnApplyTemplate
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// FindResource throws if the key is missing, so the null check below only catches a
			// resource that is stored as null.
			var sv_style = (Style)Application.Current.FindResource("ELRORIAVisualListBoxScrollViewerStyle");

			if (sv_style != null)
			{
				// An empty name matches the first descendant, searched depth first, whose Name is
				// empty. If that descendant is not a ScrollViewer, the cast gives null and no
				// wheel handler is attached.
				var sv = VCFinder.FindVisualChildByName<ScrollViewer>(this, string.Empty);
				if (sv != null)
				{
					sv.Style = sv_style;

					m_scrollViewer = sv;
					// The handler is attached each time a template is applied and removed in
					// OnTemplateChanged.
					m_scrollViewer.PreviewMouseWheel += ScrollViewer_PreviewMouseWheel;
				}
			}
		}
		#endregion

		#region OnTemplateChanged
		protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
		{
			base.OnTemplateChanged(oldTemplate, newTemplate);

			if (m_scrollViewer != null)
			{
				// Detaches from the old template's viewer; OnApplyTemplate then attaches to the
				// new one.
				m_scrollViewer.PreviewMouseWheel -= ScrollViewer_PreviewMouseWheel;
			}
		}
		#endregion

		#region ItemAtPoint
		/// <param name="point">The point in screen/Mouse/DragEventArgs coordinates</param>
		/// <returns>if some item exists at the given cursor, return that item, else return null.</returns>
		private ListBoxItem ItemAtPoint(Point point)
		{
			// InputHitTest takes coordinates relative to this list, which matches what callers get
			// from GetPosition(this).
			var element = this.InputHitTest(point) as UIElement;
			if (element != null)
			{
				// Walks up from the element that was hit to its enclosing container, or returns
				// null if the point is outside every item.
				return VCFinder.FindParentControl<ListBoxItem>(element);
			}
			else
			{
				return null;
			}
		}
		#endregion

		#region OnDragEnter
		protected override void OnDragEnter(DragEventArgs e)
		{
			if (e == null) { throw new ArgumentNullException("e"); }

			e.Handled = true;
			Point cursor = e.GetPosition(this);

			m_LastDragOverItem = this.ItemAtPoint(cursor);
			// Starts the hover clock for the item the drag enters on.
			m_LastDragTick = NativeMethods.GetTickCount();

		}
		#endregion

		#region OnDragOver
		protected override void OnDragOver(DragEventArgs e)
		{

			if (e == null) { throw new ArgumentNullException("e"); }

			e.Handled = true;
			Point cursor = e.GetPosition(this);
			ListBoxItem item = this.ItemAtPoint(cursor);

			if (item != null)
			{

				if (item == m_LastDragOverItem)
				{
					// Example: after entering an item at tick 5000, DragHover fires on every
					// DragOver past tick 6000 while the cursor stays on that item, not just once.
					if (NativeMethods.GetTickCount() - m_LastDragTick > 1000.0)
					{
						DragHoverEventArgs _eventArgs = new DragHoverEventArgs(item);
						DragHover?.Invoke(this, _eventArgs);
					}
				}
				else
				{
					m_LastDragOverItem = item;
					m_LastDragTick = NativeMethods.GetTickCount();
				}
			}
			else
			{
				m_LastDragOverItem = null;
				// Any item the cursor reaches next differs from null, so the hover clock restarts
				// there.
				m_LastDragTick = UInt32.MaxValue;
			}
		}
		#endregion

	}

}
