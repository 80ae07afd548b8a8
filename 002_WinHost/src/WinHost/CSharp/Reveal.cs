/*
 * Builds a set of transparent, topmost overlay windows, one per monitor, and fills each one's
 * ThumbnailGrid with images of the application's visible windows. Show hooks application
 * deactivation, creates the overlays and their grids, fills them, and then shows them. Key presses
 * and grid events all feed shared state that every grid mirrors: the sort mode, the preview mode
 * and the currently selected thumbnail. Every exit goes through CloseAllPickers, which unhooks the
 * handlers, closes the overlays and invokes the closed callback; picking a window also restores
 * and activates it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Application = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Rectangle = System.Drawing.Rectangle;

namespace WinHost.CSharp
{
    /// <summary>
    /// Drives one overlay session; the overlay windows and grids are built fresh on each Show.
    /// </summary>
    public class Reveal
    {
        /// <summary>
        /// One overlay window per screen, held in the same order as PickerGrids, so
        /// PickerWindows[0] is the first screen's overlay.
        /// </summary>
        private readonly List<Window> PickerWindows = new List<Window>();
        private readonly List<ThumbnailGrid> PickerGrids = new List<ThumbnailGrid>();

        private bool SortedByName;
        private bool Previewing;
        private readonly Window HomeWindow;
        private readonly Action<WindowState> SetHomeWindowState;
        private readonly Action RevealClosed;
        /// <summary>
        /// Routes each captured window to the grid of the monitor it sits on; a screen with no
        /// entry throws in FillPickerWindows, and Show catches that.
        /// </summary>
        private readonly Dictionary<Screen, ThumbnailGrid> mapScreenToThumbnailGrid = new Dictionary<Screen, ThumbnailGrid>();
        /// <summary>
        /// Last thumbnail reported by any grid's selection event; while it is null, the C key does
        /// nothing and Enter only closes the overlays.
        /// </summary>
        private ThumbInfo CurrentPreviewInfo;
        private readonly CultureInfo SortCulture;
        private readonly string AffordanceText;

        public KeyGesture ToggleKeyGesture { get; set; }

        /// <summary>
        /// F10 without modifiers is the default close gesture; callers can replace it through
        /// ToggleKeyGesture.
        /// </summary>
        public Reveal(CultureInfo sortingCulture, Window homeWindow, Action<WindowState> setHomeWindowState,
                      Action revealClosed, string affordanceText)
        {
            SortedByName = false;
            Previewing = false;
            ToggleKeyGesture = new KeyGesture(Key.F10, ModifierKeys.None);
            HomeWindow = homeWindow;
            SetHomeWindowState = setHomeWindowState;
            SortCulture = sortingCulture;
            AffordanceText = affordanceText;
            RevealClosed = revealClosed;
        }

        /// <summary>
        /// Scales from the 96-unit base: at dpi 144 the scale is 1.5, so 800x600 bounds give a
        /// 1201x901 pixel bitmap at 144 dpi. The +1 leaves room so that truncating to int does not
        /// cut off a partial edge row or column.
        /// </summary>
        internal static BitmapSource CaptureScreen(Visual target, double dpi, Size bounds)
        {
            if (target == null)
            {
                return null;
            }

            double scale = dpi / 96d;
            var rtb = new RenderTargetBitmap((int)(scale * (bounds.Width + 1)),
                                             (int)(scale * (bounds.Height + 1)),
                                             scale * 96,
                                             scale * 96,
                                             PixelFormats.Pbgra32);

            // Painting the target through a VisualBrush into a rectangle at the origin draws it at
            // (0,0) at the given size, instead of at its offset inside its parent.
            var dv = new DrawingVisual();
            using (DrawingContext ctx = dv.RenderOpen())
            {
                var vb = new VisualBrush(target);
                ctx.DrawRectangle(vb, null, new Rect(new Point(), bounds));
            }

            rtb.Render(dv);

            return rtb;
        }

        /// <summary>
        /// Must run after CreatePickerWindows, because it looks up grids in
        /// mapScreenToThumbnailGrid. The overlays are not yet shown at that point, so the IsVisible
        /// test keeps them out of the list.
        /// </summary>
        public void FillPickerWindows()
        {
            foreach (Window wnd in Application.Current.Windows)
            {
                if (wnd.IsVisible)
                {
                    // do not add our own windows since the user could select it
                    if (wnd.WindowStyle == WindowStyle.None && wnd.ResizeMode == ResizeMode.NoResize)
                    {
                        continue;
                    }

                    // The cast truncates, so any size below one unit also counts as zero and is
                    // skipped.
                    if ((int)wnd.Width == 0 || (int)wnd.Height == 0)
                    {
                        continue;
                    }

                    Visual visual = wnd;
                    // When the window has a grid named m_ClientPanel, only that panel is captured
                    // rather than the whole window.
                    Grid clientPanel = VCFinder.FindVisualChildByName<Grid>(wnd, "m_ClientPanel");
                    if (clientPanel != null)
                    {
                        visual = clientPanel;
                    }

                    var forceIcon = false;
                    Rect bounds;
                    // A minimized window takes its size from RestoreBounds. If its descendants
                    // have no rendered width, there is nothing to capture, so the window icon is
                    // used instead.
                    if (wnd.WindowState == WindowState.Minimized)
                    {
                        bounds = wnd.RestoreBounds;
                        if (DoubleUtil.AreClose(VisualTreeHelper.GetDescendantBounds(wnd).Size.Width, 0))
                        {
                            forceIcon = true;
                        }
                    }
                    else
                    {
                        bounds = VisualTreeHelper.GetDescendantBounds(visual);
                    }

                    ImageSource image;

                    if (forceIcon)
                    {
                        image = wnd.Icon;
                    }
                    else
                    {
                        image = CaptureScreen(visual, Utilities.DPI_X, bounds.Size);
                    }

                    // Screen.FromRectangle returns the monitor with the largest overlap with the
                    // window's rectangle, in device pixels, as CreatePickerWindows converts back.
                    double pixels = Utilities.DPI_X / 96;
                    Screen screen = Screen.FromRectangle(new Rectangle((int)(wnd.Left * pixels), (int)(wnd.Top * pixels), (int)(wnd.Width * pixels), (int)(wnd.Height * pixels)));
                    ThumbnailGrid grid = mapScreenToThumbnailGrid[screen];

                    ObservableCollection<ThumbInfo> thumbnail_list = grid.ThumbnailList;
                    ObservableCollection<ThumbInfo> minimized_list = grid.MinimizedList;
                    if (thumbnail_list != null)
                    {
                        var info = new ThumbInfo {
                                                     Title = wnd.Title,
                                                     Window = wnd,
                                                     ImageSource = image
                                                 };

                        // Minimized windows go to a separate list, which the grid can show apart
                        // from the live thumbnails.
                        if (wnd.WindowState == WindowState.Minimized)
                        {
                            minimized_list.Add(info);
                        }
                        else
                        {
                            thumbnail_list.Add(info);
                        }
                    }

                    // The initial order is always position for live thumbnails and title for
                    // minimized ones, whatever SortedByName holds; the descriptions are reset
                    // after each add.
                    SortByScreenPosition(thumbnail_list);
                    SortByName(minimized_list);
                }
            }
        }

        /// <summary>
        /// Each overlay covers its screen's full bounds and holds a single ThumbnailGrid. Every
        /// grid's events feed back into the shared handlers below.
        /// </summary>
        private void CreatePickerWindows()
        {
            PickerWindows.Clear();
            PickerGrids.Clear();
            mapScreenToThumbnailGrid.Clear();
            foreach (Screen screen in Screen.AllScreens)
            {
                // Converts device pixels to WPF units. At DPI_X 120 the factor is 0.8, so a
                // 1920-pixel screen at Left 1920 gives Left 1536 and Width 1536.
                double dpi = 96 / Utilities.DPI_X;

                var wnd = new Window
                // can be clicked onto and would consume the input events of the clicks, therefore
                // we should use transparency in order to let through mouse events
                          {
                              UseLayoutRounding = true,
                              Background = Brushes.Transparent,
                              Left = screen.Bounds.Left * dpi,
                              Top = screen.Bounds.Top * dpi,
                              Width = screen.Bounds.Width * dpi,
                              Height = screen.Bounds.Height * dpi,
                              WindowStartupLocation = WindowStartupLocation.Manual,
                              WindowStyle = WindowStyle.None,
                              Topmost = true,
                              AllowsTransparency = true,
                              ShowInTaskbar = false,
                              ShowActivated = false
                          };

                // Keyboard commands are caught on every overlay, so they work whichever overlay
                // has focus.
                wnd.PreviewKeyDown += PickerWindow_PreviewKeyDown;
                var grid = new Grid();

                var thumbnailGrid = new ThumbnailGrid(AffordanceText)
                                    {
                                        Name = "ThumbnailGrid",
                                        ThumbnailList = new ObservableCollection<ThumbInfo>(),
                                        MinimizedList = new ObservableCollection<ThumbInfo>()
                                    };
                thumbnailGrid.ThumbnailSelected += UpdateSelectedThumbnailPreview;
                thumbnailGrid.ThumbnailClicked += WindowClicked;
                thumbnailGrid.ThumbnailMiddleClicked += WindowClosed;
                thumbnailGrid.BackgroundClicked += BackgroundClicked;
                PickerGrids.Add(thumbnailGrid);
                mapScreenToThumbnailGrid.Add(screen, thumbnailGrid);

                grid.Children.Add(thumbnailGrid);

                wnd.Content = grid;
                PickerWindows.Add(wnd);
            }
        }

        /// <summary>
        /// Escape closes, C closes the selected window, Space toggles previews, Enter picks the
        /// selected window, and S toggles sorting. Each handled key returns early, so only one
        /// action runs per press.
        /// </summary>
        private void PickerWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                CloseAllPickers();
                e.Handled = true;
                return;
            }

            if (e.Key == Key.C)
            {
                DoWindowClosed(CurrentPreviewInfo);
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Space)
            {
                TogglePreviewMode();
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Enter)
            {
                DoWindowClicked(CurrentPreviewInfo);
                e.Handled = true;
                return;
            }

            if (e.Key == Key.S)
            {
                ToggleSort();
                e.Handled = true;
                return;
            }

            // The toggle gesture closes the overlays without activating anything. With no
            // modifiers required, any modifier state matches. Otherwise any overlap matches: for a
            // Ctrl+Shift gesture, Ctrl alone passes because the bitwise AND is nonzero. The key is
            // marked handled even when the modifiers do not match.
            if (e.Key == ToggleKeyGesture.Key)
            {
                if (ToggleKeyGesture.Modifiers == ModifierKeys.None || (Keyboard.Modifiers & ToggleKeyGesture.Modifiers) > 0)
                {
                    DoWindowClicked(null);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sorting goes through the collection's default view, so every binding to that list sees
        /// the order while the collection itself stays in insertion order. SortCulture decides how
        /// titles compare.
        /// </summary>
        private void SortByName(ObservableCollection<ThumbInfo> list)
        {
            ICollectionView src = CollectionViewSource.GetDefaultView(list);
            src.Culture = SortCulture;
            src.SortDescriptions.Clear();
            src.SortDescriptions.Add(new SortDescription("Title", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Sorts rows top to bottom, then left to right within equal Top values. For example,
        /// windows at (Top 0, Left 500), (Top 0, Left 100) and (Top 50, Left 0) come out as Left
        /// 100, then Left 500, then Top 50.
        /// </summary>
        private static void SortByScreenPosition(ObservableCollection<ThumbInfo> list)
        {
            ICollectionView src = CollectionViewSource.GetDefaultView(list);
            src.SortDescriptions.Clear();
            src.SortDescriptions.Add(new SortDescription("Window.Top", ListSortDirection.Ascending));
            src.SortDescriptions.Add(new SortDescription("Window.Left", ListSortDirection.Ascending));
        }

        /// <summary>
        /// One flag drives both lists of every grid, so all monitors always share the same sort
        /// mode.
        /// </summary>
        private void ToggleSort()
        {
            SortedByName = !SortedByName;

            foreach (ThumbnailGrid grid in PickerGrids)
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

        /// <summary>
        /// Preview mode is global; every grid gets the same IsPreviewShowing value.
        /// </summary>
        private void TogglePreviewMode()
        {
            Previewing = !Previewing;

            foreach (ThumbnailGrid grid in PickerGrids)
            {
                grid.IsPreviewShowing = Previewing;
            }
        }

        /// <summary>
        /// Only the grid whose lists contain the selected item shows it as a preview, and every
        /// other grid is cleared. A null selection clears all grids.
        /// </summary>
        private void UpdateSelectedThumbnailPreview(object sender, ThumbnailEventArgs e)
        {
            CurrentPreviewInfo = e.AffectedItem;
            foreach (ThumbnailGrid grid in PickerGrids)
            {
              if (CurrentPreviewInfo != null &&
                 (grid.ThumbnailList.Contains(CurrentPreviewInfo) || grid.MinimizedList.Contains(CurrentPreviewInfo)))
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
        /// The overlays are created with ShowActivated false, so the first overlay is focused
        /// explicitly; without this, the PreviewKeyDown handlers would get no keys.
        /// </summary>
        private void ShowPickerWindows()
        {
            foreach (Window wnd in PickerWindows)
            {
                wnd.Show();
            }

            PickerWindows[0].Focus();
        }

        /// <summary>
        /// The order matters: the grids must exist before they are filled, and every overlay is
        /// filled before any is shown.
        /// </summary>
        public void Show()
        {
            try
            {
                Application.Current.Deactivated += OnApplicationDeactivated;

                CreatePickerWindows();

                FillPickerWindows();

                // show all the windows at once
                ShowPickerWindows();
            }
            catch (System.Exception)
            {
                // Any failure while building or showing tears down whatever was created and still
                // reports the close through the callback.
                CloseAllPickers();
            }
        }

        /// <summary>
        /// Mirrors every subscription made in CreatePickerWindows and Show, so the overlays and
        /// grids no longer call back into this object.
        /// </summary>
        private void UnhookEvents()
        {
            foreach (Window wnd in PickerWindows)
            {
                wnd.PreviewKeyDown -= PickerWindow_PreviewKeyDown;
            }
            foreach (ThumbnailGrid grid in PickerGrids)
            {
                grid.ThumbnailClicked -= WindowClicked;
                grid.ThumbnailMiddleClicked -= WindowClosed;
                grid.ThumbnailSelected -= UpdateSelectedThumbnailPreview;
                grid.BackgroundClicked -= BackgroundClicked;
            }

            Application.Current.Deactivated -= OnApplicationDeactivated;
        }

        public void Close()
        {
            CloseAllPickers();
        }

        /// <summary>
        /// Reached from Escape, the toggle key, background clicks, deactivation, a pick, Close and
        /// failures. The handlers are removed before the windows close, so closing cannot re-enter
        /// this method through them.
        /// </summary>
        private void CloseAllPickers()
        {
            UnhookEvents();

            foreach (Window wnd in PickerWindows)
            {
                wnd.Close();
            }

            PickerWindows.Clear();

            RevealClosed?.Invoke();
        }

        private void OnApplicationDeactivated(object sender, EventArgs e)
        {
            CloseAllPickers();
        }

        /// <summary>
        /// Closes the real application window and then removes its entry from every grid, since the
        /// same item sits in only one grid's lists.
        /// </summary>
        private void DoWindowClosed(ThumbInfo info)
        {
            if (info == null)
            {
                return;
            }

            info.Window.Close();

            foreach (ThumbnailGrid grid in PickerGrids)
            {
                if (grid.ThumbnailList.Contains(info))
                {
                    grid.ThumbnailList.Remove(info);
                }

                if (grid.MinimizedList.Contains(info))
                {
                    grid.MinimizedList.Remove(info);
                }
            }
        }

        /// <summary>
        /// The overlays close first, so the picked window is not left behind topmost overlays. A
        /// null item only closes them.
        /// </summary>
        private void DoWindowClicked(ThumbInfo info)
        {
            CloseAllPickers();

            if (info != null)
            {
                // sometimes maximized windows do not properly activate
                // so we temporarily set this so the activation works
                // the setting is restored later
                bool restoreShowActivated = false;
                if (!info.Window.ShowActivated
                 && info.Window.WindowState == WindowState.Maximized)
                {
                    info.Window.ShowActivated = true;
                    restoreShowActivated = true;
                }

                info.Window.Visibility = Visibility.Visible;

                if (restoreShowActivated)
                {
                    info.Window.ShowActivated = false;
                }
                
                // A minimized home window is restored through the callback given to the
                // constructor rather than by setting its WindowState directly.
                if (info.Window.WindowState == WindowState.Minimized)
                {
                    if (info.Window == HomeWindow)
                    {
                        SetHomeWindowState(WindowState.Normal);
                    }
                    else
                    {
                        info.Window.WindowState = WindowState.Normal;
                    }                     
                }

                // Runs after visibility and state are fixed, so the window is shown and restored
                // before it is brought to the front.
                info.Window.Activate();
            }
        }


        /// <summary>
        /// A left click on a thumbnail behaves like Enter on the selection.
        /// </summary>
        private void WindowClicked(object sender, ThumbnailEventArgs e)
        {
            DoWindowClicked(e.AffectedItem);
        }

        /// <summary>
        /// A middle click on a thumbnail behaves like the C key on the selection.
        /// </summary>
        private void WindowClosed(object sender, ThumbnailEventArgs e)
        {
            DoWindowClosed(e.AffectedItem);
        }

        /// <summary>
        /// A click on empty space dismisses every overlay without activating any window.
        /// </summary>
        private void BackgroundClicked(object sender, ThumbnailEventArgs e)
        {
            CloseAllPickers();
        }
    }

    /// <summary>
    /// Routed event arguments that carry the key which triggered a navigation event.
    /// </summary>
    public class NavigateEventArgs : RoutedEventArgs
    {
        public NavigateEventArgs(RoutedEvent navigateEvent, Key key)
            : base(navigateEvent)
        {
            NavigationKey = key;
        }
        public Key NavigationKey { get; }
    }
}
