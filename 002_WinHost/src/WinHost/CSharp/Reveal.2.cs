/*
 * Shows a window-switcher overlay. Show creates one transparent, topmost, borderless window per
 * monitor, each holding a ThumbnailGrid, then captures each qualifying visible application window
 * to a bitmap (or uses its icon) and adds it to the grid of the screen it lies on, with minimized
 * windows kept in a separate list. Keys and grid events toggle preview and sort order across all
 * grids at once, or activate the chosen window. CreatePickerWindows must run before
 * FillPickerWindows, because filling looks up grids in the screen map. Choosing a window, Escape,
 * a background click or application deactivation all close every picker and detach the handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shell;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Interop;

using WinInterop = System.Windows.Interop;
using System.Globalization;
using System.Windows.Media.Effects;

namespace WinHost.CSharp
{
  public class Reveal
  {
    /// <summary>
    /// False means lists are ordered by screen position; the S key flips it for every grid.
    /// </summary>
    bool SortedByName = false;
    /// <summary>
    /// One flag shared by all grids so every monitor shows or hides its preview together.
    /// </summary>
    bool Previewing = false;
    readonly Window HomeWindow = null;
    readonly Action<WindowState> SetHomeWindowState = null;
    /// <summary>
    /// Last item reported by any grid's ThumbnailSelected; Enter activates it, and a null value
    /// makes Enter only close the pickers.
    /// </summary>
    ThumbInfo CurrentPreviewInfo = null;
    readonly CultureInfo SortCulture = null;
    readonly string AffordanceText = null;

    /// <summary>
    /// Pressing this key inside a picker closes all pickers without choosing a window.
    /// </summary>
    public KeyGesture ToggleKeyGesture { get; set; } = new KeyGesture(Key.F10, ModifierKeys.None);

    readonly List<Window> PickerWindows = new List<Window>();
    readonly List<ThumbnailGrid> PickerGrids = new List<ThumbnailGrid>();
    /// <summary>
    /// A screen that FillPickerWindows cannot find here throws KeyNotFoundException, which Show
    /// catches by closing all pickers.
    /// </summary>
    readonly Dictionary<System.Windows.Forms.Screen, ThumbnailGrid> mapScreenToThumbnailGrid = new Dictionary<System.Windows.Forms.Screen, ThumbnailGrid>();

    public Reveal(CultureInfo sortingCulture, Window homeWindow, Action<WindowState> setHomeWindowState, string affordanceText)
    {
      HomeWindow = homeWindow;
      SetHomeWindowState = setHomeWindowState;
      SortCulture = sortingCulture;
      AffordanceText = affordanceText;
    }

    /// <summary>
    /// Renders the target through a VisualBrush into a bitmap at the given DPI; returns null for a
    /// null target.
    /// </summary>
    static BitmapSource CaptureScreen(Visual target, double dpi, Size bounds)
    {
      if (target == null)
      {
        return null;
      }

      // For example, dpi 144 with bounds 800x600 gives scaling 1.5 and a bitmap of
      // (int)(1.5*801)=1201 by (int)(1.5*601)=901 pixels at 144 DPI.
      var scaling = dpi / 96.0;
      var renderTargetBitmap = new RenderTargetBitmap((int)(scaling * (bounds.Width + 1)),
      (int)(scaling * (bounds.Height + 1)),
      scaling * 96,
      scaling * 96,
      PixelFormats.Pbgra32);
      var drawingvisual = new DrawingVisual();
      using (var context = drawingvisual.RenderOpen())
      {
        var visualBrush = new VisualBrush(target);
        context.DrawRectangle(visualBrush, null, new Rect(new Point(), bounds));
      }
      renderTargetBitmap.Render(drawingvisual);
      return renderTargetBitmap;
    }



    public void FillPickerWindows()
    {
      // Picker windows already exist here but are not shown yet, so the IsVisible check skips
      // them.
      foreach(Window window in Application.Current.Windows)
      {
        // Skip if the window is not visible
        if(!window.IsVisible)
        {
          continue;
        }

        // Skip if it's an AppView Window
        if(window.WindowStyle == WindowStyle.None && window.ResizeMode == ResizeMode.NoResize)
        {
          continue;
        }

        // The int cast truncates, so a width or height below 1 is also skipped.
        if((int)window.Width == 0 || (int)window.Height == 0)
        {
          continue;
        }

        Visual visual = window;

        // Only the panel named m_ClientPanel is captured when present; otherwise the whole window
        // is.
        var clientPanel = VCFinder.FindVisualChildByName<Grid>(window, "m_ClientPanel");
        if (clientPanel != null)
        {
          visual = clientPanel;
        }

        bool useFallbackBitmapForThumbnail = false;
        Rect rbounds;
        if (window.WindowState == WindowState.Minimized)
        {
          // A minimized window has no current layout size, so its normal-state bounds size the
          // capture.
          rbounds = window.RestoreBounds;

          // if the window was never shown, the desiredsize is set to 0,0
          // The window has 0,0 when it's collapsed. The shell window's visibility is collapsed all the time and so
          // it's desiredsize is always 0,0. We dont want to issue pickers for such windows unless no other window is available
          // to acquire the focus or we have the window in our application
          if (DoubleUtil.AreClose(VisualTreeHelper.GetDescendantBounds(window).Size.Width, 0))
          {
            useFallbackBitmapForThumbnail = true;
          }
        }
        else
        {
          rbounds = VisualTreeHelper.GetDescendantBounds(visual);
        }

        ImageSource thumbReference = null;
        if(useFallbackBitmapForThumbnail)
        {
          thumbReference = window.Icon;
        }
        else
        {
          // Minimized windows that still have laid-out content are captured at their RestoreBounds
          // size.
          thumbReference = CaptureScreen(visual, Utilities.DPI_X, rbounds.Size);
        }

        var info = new ThumbInfo() { Title = window.Title, Window = window, ImageSource = thumbReference};
        // Screen is chosen from the window's rectangle in device pixels, truncated to int; the
        // nearest screen is returned when the window lies off every screen.
        var pixels = Utilities.DPI_X / 96;
        var screen = System.Windows.Forms.Screen.FromRectangle(new System.Drawing.Rectangle((int)(window.Left * pixels), (int)(window.Top * pixels), (int)(window.Width * pixels), (int)(window.Height * pixels)));

        // For example, at DPI_X 144 the factor is 1.5, so a window at Left 100 maps to device x
        // 150 before the screen lookup.
        var grid = mapScreenToThumbnailGrid[screen];
        var thumbnailList = grid.ThumbnailList;
        var minimizedList = grid.MinimizedList;

        // Both lists are created together in CreatePickerWindows, so a grid found in the map has
        // them set.
        if (thumbnailList != null)
        {
          if(window.WindowState == WindowState.Minimized)
          {
            minimizedList.Add(info);
          }
          else
          {
            thumbnailList.Add(info);
          }
        }

        // Running windows start ordered by position and minimized ones by title; SortedByName does
        // not change this first order.
        SortByScreenPosition(thumbnailList);
        SortByName(minimizedList);
      }
    }


    void CreatePickerWindows()
    {
      // PickerGrids and mapScreenToThumbnailGrid are cleared here, so each Show adds every screen
      // to the dictionary once.
      PickerWindows.Clear();
      PickerGrids.Clear();
      mapScreenToThumbnailGrid.Clear();

      foreach (var screen in System.Windows.Forms.Screen.AllScreens)
      {
        // Scale the window to the screen
        var scaleFactor = 96 / Utilities.DPI_X;

        var w = new Window
        {
          UseLayoutRounding = true,
          Background = Brushes.Transparent,
          Left = screen.Bounds.Left * scaleFactor,
          Top = screen.Bounds.Top * scaleFactor,
          Width = screen.Bounds.Width * scaleFactor,
          Height = screen.Bounds.Height * scaleFactor,
          WindowStartupLocation = WindowStartupLocation.Manual,
          WindowStyle = WindowStyle.None,
          Topmost = true,
          AllowsTransparency = true,
          ShowInTaskbar = false,
          ShowActivated = false,
        };

        w.PreviewKeyDown += PickerWindow_PreviewKeyDown;

        var grid = new Grid();
        var thumbnailGrid = new ThumbnailGrid(AffordanceText)
        {
          Name = "ThumbnailGrid",
          ThumbnailList = new List<ThumbInfo>(),
          MinimizedList = new List<ThumbInfo>()
        };

        // Every grid reports to this one instance, so selection and clicks from any monitor share
        // CurrentPreviewInfo.
        thumbnailGrid.ThumbnailSelected += UpdateSelectedThumbnailPreview;
        thumbnailGrid.ThumbnailClicked += WindowClicked;
        thumbnailGrid.BackgroundClicked += BackgroundClicked;

        PickerGrids.Add(thumbnailGrid);
        mapScreenToThumbnailGrid.Add(screen, thumbnailGrid);

        grid.Children.Add(thumbnailGrid);
        w.Content = grid;
        
        PickerWindows.Add(w);
      }
    }

    /// <summary>
    /// Handles keys for every picker window; each key listed below is marked handled so it goes no
    /// further.
    /// </summary>
    void PickerWindow_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        CloseAllPickers();
        e.Handled = true;
      }
      else if(e.Key == Key.Space)
      {
        TogglePreviewMode();
        e.Handled = true;
      }
      else if(e.Key == Key.Enter || e.Key == Key.Return)
      {
        DoWindowClicked(CurrentPreviewInfo);
        e.Handled = true;
      }
      else if (e.Key == Key.S)
      {
        ToggleSort();
        e.Handled = true;
      }
      else if (e.Key == ToggleKeyGesture.Key)
      {
        // close whatever the modifier is
        if (ToggleKeyGesture.Modifiers == ModifierKeys.None || 
            (Keyboard.Modifiers & ToggleKeyGesture.Modifiers) > 0)
        {
          DoWindowClicked(null);
        }

        e.Handled = true;
      }
    }

    /// <summary>
    /// Sorts through the list's default collection view, so views bound to it reorder while the
    /// list itself keeps insertion order; SortCulture governs how titles compare.
    /// </summary>
    void SortByName(IList<ThumbInfo> list)
    {
      ICollectionView view = CollectionViewSource.GetDefaultView(list);
      view.Culture = SortCulture;
      view.SortDescriptions.Clear();
      view.SortDescriptions.Add(new SortDescription("Title", ListSortDirection.Ascending));
    }

    /// <summary>
    /// Orders by the window's Top, and windows with equal Top by Left, using property paths on
    /// ThumbInfo.
    /// </summary>
    static void SortByScreenPosition(IList<ThumbInfo> list)
    {
      ICollectionView view = CollectionViewSource.GetDefaultView(list);
      view.SortDescriptions.Clear();
      view.SortDescriptions.Add(new SortDescription("Window.Top", ListSortDirection.Ascending));
      view.SortDescriptions.Add(new SortDescription("Window.Left", ListSortDirection.Ascending));
    }

    /// <summary>
    /// The same ordering goes to both lists of every grid, so after toggling back minimized windows
    /// are also ordered by position.
    /// </summary>
    void ToggleSort()
    {
      SortedByName = !SortedByName;
      foreach(var grid in PickerGrids)
      {
        if (SortedByName)
        {
          SortByName(grid.ThumbnailList);
          SortByName(grid.MinimizedList);
        }
        else
        {
          SortByScreenPosition(grid.ThumbnailList);
          SortByScreenPosition(grid.MinimizedList);
        }
      }
    }

    void TogglePreviewMode()
    {
      Previewing = !Previewing;
      foreach (var grid in PickerGrids)
      {
        grid.IsPreviewShowing = Previewing;
      }
    }

    /// <summary>
    /// Shows the preview only on grids whose lists hold the selected item and clears the rest; a
    /// null item clears every grid, since only non-null items are ever added.
    /// </summary>
    void UpdateSelectedThumbnailPreview(object sender, ThumbnailEventArgs e)
    {
      CurrentPreviewInfo = e.AffectedItem;

      foreach (var grid in PickerGrids)
      {
        if ((CurrentPreviewInfo != null && grid.ThumbnailList.Contains(CurrentPreviewInfo)) || grid.MinimizedList.Contains(CurrentPreviewInfo))
        {
          grid.PreviewItem = CurrentPreviewInfo;
          grid.PreviewImageSource = CurrentPreviewInfo.ImageSource;
        }
        else
        {
          grid.PreviewItem = null;
          grid.PreviewImageSource = null;
        }
      }
    }

    /// <summary>
    /// Pickers were created with ShowActivated false, so focus is set explicitly on the first one,
    /// the window for the first entry of Screen.AllScreens.
    /// </summary>
    void ShowPickerWindows()
    {
      foreach(Window w in PickerWindows)
      {
        w.Show();
      }

      // Choose the first window
      PickerWindows[0].Focus();
    }

    /// <summary>
    /// Deactivated is hooked first so switching to another application closes the overlay; any
    /// exception while building or showing is swallowed after closing all pickers.
    /// </summary>
    public void Show()
    {
      try
      {
        Application.Current.Deactivated += OnApplicationDeactivated;
        CreatePickerWindows();
        FillPickerWindows();
        ShowPickerWindows();
      }
      catch (Exception)
      {
        CloseAllPickers();
      }
    }

    /// <summary>
    /// Removes every handler added in CreatePickerWindows and Show, so closed pickers stop calling
    /// back into this instance.
    /// </summary>
    void UnhookEvents()
    {
      foreach (var w in PickerWindows)
      {
        w.PreviewKeyDown -= PickerWindow_PreviewKeyDown;
      }

      foreach(var grid in PickerGrids)
      {
        grid.ThumbnailClicked -= WindowClicked;
        grid.ThumbnailSelected -= UpdateSelectedThumbnailPreview;
        grid.BackgroundClicked -= BackgroundClicked;
      }

      Application.Current.Deactivated -= OnApplicationDeactivated;
    }

    /// <summary>
    /// Handlers are detached before the windows close. Only PickerWindows is cleared here; the
    /// grids and screen map stay until the next CreatePickerWindows, and a second call closes
    /// nothing.
    /// </summary>
    void CloseAllPickers()
    {
      UnhookEvents();

      foreach (var w in PickerWindows)
      {
        w.Close();
      }

      PickerWindows.Clear();
    }

    void OnApplicationDeactivated(object sender, EventArgs e)
    {
      CloseAllPickers();
    }

    /// <summary>
    /// Closes the overlay first, then brings the chosen window forward; a null item only closes.
    /// </summary>
    void DoWindowClicked(ThumbInfo info)
    {
      CloseAllPickers();
      if (info == null)
      {
        return;
      }

      // WPFToolkit.Conversion has a special check for ShowActivated to not focus after making a window visible.
      // But If we have to access a maximized window when ShowActivated is true, the task bar is brought up.
      // In such cases we have to ensure that we reset ShowActivated after making the window visible
      var wasShowActivated = info.Window.ShowActivated;
      if (!info.Window.ShowActivated && info.Window.WindowState == WindowState.Maximized)
      {
        info.Window.ShowActivated = true;
      }
      info.Window.Visibility = Visibility.Visible;
      if (!wasShowActivated && info.Window.WindowState == WindowState.Maximized)
      {
        info.Window.ShowActivated = false;
      }

      // The home window is restored through the supplied callback rather than by setting its
      // WindowState directly.
      if (info.Window.WindowState == WindowState.Minimized)
      {
        if (info.Window == HomeWindow)
        {
          SetHomeWindowState.Invoke(WindowState.Normal);
        }
        else
        {
          info.Window.WindowState = WindowState.Normal;
        }
      }
      // Activation comes after the visibility and state changes so the window is brought forward
      // in its restored state.
      info.Window.Activate();
    }

    void WindowClicked(object sender, ThumbnailEventArgs e)
    {
      DoWindowClicked(e.AffectedItem);
    }

    void BackgroundClicked(object sender, ThumbnailEventArgs e)
    {
      CloseAllPickers();
    }
  }

  /// <summary>
  /// Routed event arguments that carry the navigation key with the event.
  /// </summary>
  public class NavigateEventArgs : RoutedEventArgs
  {
    public Key NavigationKey { get; set; }

    public NavigateEventArgs(RoutedEvent navigateEvent, Key key) : base(navigateEvent)
    {
      NavigationKey = key;
    }
  }
}
