/*
 * The frame of a native analysis window (the engine's WPFDisplayWindowImpl): a View whose content
 * is a ClientGrid over an InteropCanvas, the bitmap surface the engine draws into. Mouse, wheel
 * and touch input in the grid is forwarded to the engine's display window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WinHost
{
    [Flags]
    internal enum GestureKind
    {
        None = 0,
        Tap = 1,
        LongTap = 2,
        Pinch = 4,
        Rotate = 8,
        Pan = 16,
        Raw = 32
    }

    internal enum MouseResult
    {
        NotHandled = 0,
        Handled = 1
    }

    internal unsafe partial class AnalysisView : View
    {
        private const int WM_MOUSEMOVE = 0x0200, WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202, WM_LBUTTONDBLCLK = 0x0203,
            WM_RBUTTONDOWN = 0x0204, WM_RBUTTONUP = 0x0205, WM_MBUTTONDOWN = 0x0207, WM_MBUTTONUP = 0x0208,
            WM_MOUSEWHEEL = 0x020A, WM_MOUSEHWHEEL = 0x020E, WM_MOUSELEAVE = 0x02A3;

        private readonly WPFDisplayWindowImpl* m_Impl;
        private readonly ClientGrid m_ClientGrid;
        private readonly EditStates m_EditStates = new EditStates();
        private bool m_StatusBarOverride = true;
        private DockPanel m_StatusBar;
        private TextBlock m_StatusText;
        private TextBlock m_LogNoteText;

        /// <summary>Made by the engine for one of its display windows.</summary>
        public AnalysisView(WPFDisplayWindowImpl* impl) : base(false)
        {
            m_Impl = impl;
            m_ClientGrid = new ClientGrid(this);
            Content = m_ClientGrid;
            createStatusBar();
            initComplete();
        }

        /// <summary>
        /// The status bar at the bottom: the engine's status text, a separator and the latest log
        /// note of the view's workspace, following StatusMgr's events.
        /// </summary>
        private void createStatusBar()
        {
            m_StatusText = new TextBlock { Margin = new Thickness(4, 1, 4, 1), TextTrimming = TextTrimming.CharacterEllipsis };
            m_LogNoteText = new TextBlock { Margin = new Thickness(4, 1, 4, 1) };
            DockPanel.SetDock(m_LogNoteText, Dock.Right);
            m_StatusBar = new DockPanel();
            m_StatusBar.Children.Add(m_LogNoteText);
            m_StatusBar.Children.Add(new StatusBarSeparator());
            m_StatusBar.Children.Add(m_StatusText);
            m_DockBottomStackPanel.Children.Add(m_StatusBar);
            StatusMgr.Instance.StatusTextChanged += onStatusTextChanged;
            StatusMgr.Instance.LogStatusNote += onLogStatusNote;
            StatusMgr.Instance.LogStatusCleared += onLogStatusCleared;
        }

        /// <summary>Shown while the engine wants it (setStatusBarOverride).</summary>
        public override bool SupportsStatusBar
        {
            get { return m_StatusBarOverride; }
        }

        private void onStatusTextChanged(object sender, StatusTextChangedEventArgs e)
        {
            if (e.View != null && e.View != this)
                return;
            m_StatusText.Text = e.Text;
            if (e.Immediate)
                WpfApp.DoEvents(System.Windows.Threading.DispatcherPriority.Render);
        }

        private void onLogStatusNote(object sender, StatusLogNoteEventArgs e)
        {
            if (m_Impl != null && e.Workspace == Module1.WPFDisplayWindowImpl_getWorkspace(m_Impl))
                m_LogNoteText.Text = new string(Module1.Note_getText(e.Note));
        }

        private void onLogStatusCleared(object sender, StatusLogClearedEventArgs e)
        {
            if (m_Impl != null && e.Workspace == Module1.WPFDisplayWindowImpl_getWorkspace(m_Impl))
                m_LogNoteText.Text = "";
        }

        /// <summary>The engine is closing the window (NotifyViewClosePending), or no longer is.</summary>
        public void setClosePending(bool bClosePending)
        {
            m_bClosePending = bClosePending;
        }

        public override bool isClosePending()
        {
            return m_bClosePending;
        }

        /// <summary>
        /// A close the user starts asks the engine first whether its display window may close (it
        /// prompts for a modified document); a refusal cancels the close. A close the engine started
        /// (close pending), or one asked for while already asking, goes ahead without asking.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!e.Cancel && !m_bClosePending && !m_bInOnClosing && m_Impl != null)
            {
                m_bInOnClosing = true;
                e.Cancel = !Module1.WPFDisplayWindowImpl_queryClose(m_Impl);
                m_bInOnClosing = false;
            }
            base.OnClosing(e);
        }

        /// <summary>A closed view releases what it holds (View.cleanup) and its bitmaps.</summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StatusMgr.Instance.StatusTextChanged -= onStatusTextChanged;
                StatusMgr.Instance.LogStatusNote -= onLogStatusNote;
                StatusMgr.Instance.LogStatusCleared -= onLogStatusCleared;
                m_ClientGrid.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>The active view when it is an analysis view, else null.</summary>
        public static AnalysisView getActiveAnalysisView()
        {
            return WindowMgr.Instance.getActiveWindow() as AnalysisView;
        }

        /// <summary>
        /// Sizes the window by hand from now on (no SizeToContent), so a maximize or a size set by
        /// the engine is kept.
        /// </summary>
        public static void setManualWPFSizing(Window window)
        {
            window.SizeToContent = SizeToContent.Manual;
        }

        public DisplayWindow* getDisplayWindow()
        {
            return m_Impl == null ? null : Module1.WPFDisplayWindowImpl_getDisplayWindow(m_Impl);
        }

        public override JWindowClass* getWindowClass()
        {
            return m_Impl == null ? null : Module1.WPFDisplayWindowImpl_getWindowClass(m_Impl);
        }

        /// <summary>The document made with the view for the same display window.</summary>
        public override Document getDocument()
        {
            foreach (Document document in Document.OpenDocuments)
            {
                if (document.getDisplayWindow() == m_Impl)
                    return document;
            }
            return null;
        }

        /// <summary>Tool windows (the engine says which classes are) have no main menu or toolbars.</summary>
        public override bool HasMainMenu
        {
            get { return !isToolWindow(); }
        }

        public override bool SupportsToolBars
        {
            get { return !isToolWindow(); }
        }

        public override bool isToolWindow()
        {
            return toolWindowKind() != 0;
        }

        public override bool isStandaloneToolWindow()
        {
            return toolWindowKind() == 1;
        }

        public override bool isParentedToolWindow()
        {
            return toolWindowKind() == 2;
        }

        private int toolWindowKind()
        {
            JWindowClass* windowClass = getWindowClass();
            return windowClass == null ? 0 : Module1.JWindowClass_toolWindowKind(windowClass);
        }

        public InteropCanvas getClientCanvas()
        {
            return m_ClientGrid.getCanvas();
        }

        /// <summary>The view's in-place text editor, made over the surface on first use.</summary>
        public JEditBox getEditBox()
        {
            if (m_EditBox == null)
            {
                var editBox = new WPFEditBox(this);
                m_ClientGrid.Children.Add(editBox.getFrameworkElement());
                m_EditBox = editBox;
            }
            return m_EditBox;
        }

        public EditStates getEditStates()
        {
            return m_EditStates;
        }

        /// <summary>Ends text editing in the view; false when the engine refuses the text.</summary>
        public bool textFocusCommit()
        {
            return m_Impl == null || Module1.WPFDisplayWindowImpl_textFocusCommit(m_Impl);
        }

        public bool isVisible()
        {
            return IsVisible;
        }

        public void inval()
        {
            invalidate();
        }

        /// <summary>The canvas shows again what the engine has drawn into the bitmap.</summary>
        public override void invalidate()
        {
            m_ClientGrid.getCanvas().invalidateBitmap();
            m_ClientGrid.getCanvas().InvalidateVisual();
        }

        /// <summary>Redraws now what inval marked.</summary>
        public void updateWindow()
        {
            m_ClientGrid.getCanvas().invalidateBitmap();
            UpdateLayout();
        }

        /// <summary>The engine's content changed size: the layout is measured again.</summary>
        public void resizeDirty()
        {
            m_ClientGrid.InvalidateMeasure();
            InvalidateMeasure();
        }

        /// <summary>Shows the window without activating it when it is partly off screen.</summary>
        public void partialOffscreenShow(bool bNow)
        {
            ShowActivated = false;
            if (bNow)
                Show();
            else
                Dispatcher.BeginInvoke(Show);
        }

        /// <summary>Whether the engine wants the status bar shown in this view.</summary>
        public void setStatusBarOverride(bool bVisible)
        {
            m_StatusBarOverride = bVisible;
            m_StatusBar.Visibility = SupportsStatusBar ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>Blinks the view once to draw the eye to a new log status note.</summary>
        public void animateLogStatusIndicator()
        {
            var blink = new System.Windows.Media.Animation.DoubleAnimation(1.0, 0.6, new Duration(TimeSpan.FromMilliseconds(150))) { AutoReverse = true };
            m_ClientGrid.BeginAnimation(OpacityProperty, blink);
        }

        private MouseResult forward(int message, MouseButtons buttons, Point pt, int wheelDelta)
        {
            if (m_Impl == null)
                return MouseResult.NotHandled;
            bool handled = Module1.WPFDisplayWindowImpl_mouseEvent(m_Impl, message, (int)buttons,
                (int)Math.Round(pt.X * WindowMgr.DPI_X_Scale), (int)Math.Round(pt.Y * WindowMgr.DPI_Y_Scale), wheelDelta);
            return handled ? MouseResult.Handled : MouseResult.NotHandled;
        }

        public MouseResult OnLButtonDown(Point pt) { return forward(WM_LBUTTONDOWN, MouseButtons.LeftButton, pt, 0); }
        public MouseResult OnLButtonUp(Point pt) { return forward(WM_LBUTTONUP, MouseButtons.NoButton, pt, 0); }
        public MouseResult OnMButtonDown(Point pt) { return forward(WM_MBUTTONDOWN, MouseButtons.MiddleButton, pt, 0); }
        public MouseResult OnMButtonUp(Point pt) { return forward(WM_MBUTTONUP, MouseButtons.NoButton, pt, 0); }
        public MouseResult OnRButtonDown(Point pt) { return forward(WM_RBUTTONDOWN, MouseButtons.RightButton, pt, 0); }
        public MouseResult OnRButtonUp(Point pt) { return forward(WM_RBUTTONUP, MouseButtons.NoButton, pt, 0); }
        public MouseResult OnMouseMove(MouseButtons buttons, Point pt) { return forward(WM_MOUSEMOVE, buttons, pt, 0); }

        /// <summary>A vertical (dx 0) or horizontal wheel turn at the point.</summary>
        public MouseResult OnMouseWheel(Point pt, int dx, int dy)
        {
            // The grid gives pixels, scrolling right or down for positive values; the engine takes
            // wheel units, positive for a turn forward (up) or to the right.
            return dx != 0 ? forward(WM_MOUSEHWHEEL, MouseButtons.NoButton, pt, -Module1.ScrollPixelsToWheelDelta(dx))
                : forward(WM_MOUSEWHEEL, MouseButtons.NoButton, pt, Module1.ScrollPixelsToWheelDelta(dy));
        }

        public void ELRORIAMouseLeave()
        {
            forward(WM_MOUSELEAVE, MouseButtons.NoButton, new Point(-1, -1), 0);
        }

        public void handleDoubleClick(MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                forward(WM_LBUTTONDBLCLK, MouseButtons.LeftButton, e.GetPosition(m_ClientGrid), 0);
        }

        /// <summary>A touch gesture ended (or was cancelled): the engine ends its gesture state.</summary>
        public void gestureEnd(bool bCancelled)
        {
            if (m_Impl != null)
                Module1.WPFDisplayWindowImpl_gestureEnd(m_Impl, bCancelled);
        }

        /// <summary>
        /// A step of a touch gesture at the point: its move, and its zoom and turn (degrees) since
        /// the last step. False when the engine does not take the gesture.
        /// </summary>
        public bool gesture(GestureKind kind, Point pt, Vector translation, double scale, double rotation)
        {
            return m_Impl != null && Module1.WPFDisplayWindowImpl_gesture(m_Impl, kind,
                (int)Math.Round(pt.X * WindowMgr.DPI_X_Scale), (int)Math.Round(pt.Y * WindowMgr.DPI_Y_Scale),
                (int)Math.Round(translation.X * WindowMgr.DPI_X_Scale), (int)Math.Round(translation.Y * WindowMgr.DPI_Y_Scale), scale, rotation);
        }

        /// <summary>The touch gestures the engine takes in this view.</summary>
        public void enableTouch(GestureKind allowedGestures)
        {
            m_ClientGrid.enableTouch(allowedGestures);
        }

        /// <summary>
        /// Lays a transparent, click-through layer and its buffer over the view at its size, in
        /// place of an earlier one; the engine draws into their bitmaps. Returns the layer's id, 0
        /// while the view has no size.
        /// </summary>
        public int addLayer(HBITMAP__** layerBitmap, HBITMAP__** bufferBitmap)
        {
            removeLayer(m_Layer == null ? 0 : m_Layer.layerID());
            m_ClientGrid.AddLayer();
            if (m_ClientGrid.getLayerImage() == null)
                return 0;
            *layerBitmap = m_ClientGrid.getLayerImage().getStickyHBITMAP();
            *bufferBitmap = m_ClientGrid.getLayerImageBuffer().getStickyHBITMAP();
            m_Layer = new WPFLayer(Rect.Empty);
            return m_Layer.layerID();
        }

        /// <summary>
        /// Shows the layer with what the engine drew into the rectangle (pixels) and the ones
        /// before it.
        /// </summary>
        public void invalidateLayer(int layerID, Rect dirty)
        {
            if (m_Layer == null || m_Layer.layerID() != layerID)
                return;
            m_Layer.invalidateRect(dirty);
            InteropImage layer = m_ClientGrid.getLayerImage();
            layer.getFrameworkElement().Visibility = Visibility.Visible;
            layer.invalidateBitmap(m_Layer.getInvalidRect());
        }

        public void removeLayer(int layerID)
        {
            if (m_Layer != null && m_Layer.layerID() == layerID)
            {
                m_ClientGrid.RemoveLayer();
                m_Layer = null;
            }
        }

        public override bool canSelectForArrange
        {
            get { return true; }
        }

        public override bool isSelectedForArrange
        {
            get { return m_bSelectedForArrange; }
        }

        public override void selectForArrange(bool bSelect)
        {
            if (m_bSelectedForArrange != bSelect)
            {
                m_bSelectedForArrange = bSelect;
                raise_SelectForArrangeChanged(this, EventArgs.Empty);
            }
        }

        private JEditBox m_EditBox;
        private WPFLayer m_Layer;
        private bool m_bSelectedForArrange;
        private bool m_bClosePending;
    }

    /// <summary>
    /// The bitmap surface of an analysis view: a DIB section the engine draws into (through
    /// getStickyHBITMAP), shown by WPF as an interop bitmap, and a canvas for the hosted controls
    /// the engine places over it.
    /// </summary>
    internal sealed unsafe class InteropCanvas : FrameworkElement, IDisposable
    {
        private readonly bool m_bTransparent;
        private readonly HostControlCanvas m_HostCanvas = new HostControlCanvas();
        private IntPtr m_hBitmap;
        private IntPtr m_hSection;
        private InteropBitmap m_Bitmap;

        public InteropCanvas(bool bTransparent)
        {
            m_bTransparent = bTransparent;
            AddVisualChild(m_HostCanvas);
            AddLogicalChild(m_HostCanvas);
            SizeChanged += (s, e) => createBitmap((int)Math.Ceiling(e.NewSize.Width * WindowMgr.DPI_X_Scale), (int)Math.Ceiling(e.NewSize.Height * WindowMgr.DPI_Y_Scale));
        }

        /// <summary>The controls the engine hosts on the view.</summary>
        public System.Collections.ArrayList HostControls()
        {
            return m_HostCanvas.HostControls();
        }

        /// <summary>The DIB section the engine draws the view into; it lives as long as this size.</summary>
        public HBITMAP__* getStickyHBITMAP()
        {
            return (HBITMAP__*)m_hBitmap;
        }

        private void createBitmap(int width, int height)
        {
            releaseBitmap();
            if (width <= 0 || height <= 0)
                return;
            m_hBitmap = InteropImage.CreateDib(width, height, m_bTransparent, out m_hSection, out m_Bitmap);
        }

        /// <summary>Shows what the engine has drawn into the DIB since.</summary>
        public void invalidateBitmap()
        {
            m_Bitmap?.Invalidate();
        }

        private void releaseBitmap()
        {
            m_Bitmap = null;
            InteropImage.FreeDib(ref m_hBitmap, ref m_hSection);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return m_HostCanvas;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            m_HostCanvas.Measure(availableSize);
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            m_HostCanvas.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (!m_bTransparent)
                dc.DrawRectangle(Brushes.White, null, new Rect(RenderSize));
            if (m_Bitmap != null)
                dc.DrawImage(m_Bitmap, new Rect(0, 0, m_Bitmap.PixelWidth * WindowMgr.DPI_X_Unscale, m_Bitmap.PixelHeight * WindowMgr.DPI_Y_Unscale));
        }

        public void Dispose()
        {
            releaseBitmap();
        }
    }

    /// <summary>
    /// A layer bitmap over an analysis view: an Image showing a 32-bit DIB section the engine
    /// draws into, optionally transparent and click-through.
    /// </summary>
    internal sealed unsafe class InteropImage : IDisposable
    {
        private readonly Image m_Image;
        private readonly bool m_bTransparent;
        private IntPtr m_hBitmap;
        private IntPtr m_hSection;

        public InteropImage(Image image, bool bTransparent, bool bClickThrough)
        {
            m_Image = image;
            m_bTransparent = bTransparent;
            m_Image.IsHitTestVisible = !bClickThrough;
            m_Image.Stretch = Stretch.None;
        }

        public FrameworkElement getFrameworkElement()
        {
            return m_Image;
        }

        /// <summary>The DIB section the engine draws the layer into.</summary>
        public HBITMAP__* getStickyHBITMAP()
        {
            return (HBITMAP__*)m_hBitmap;
        }

        /// <summary>Shows what the engine has drawn into the rectangle (pixels) of the DIB since.</summary>
        public void invalidateBitmap(Rect dirty)
        {
            if (m_Image.Source is InteropBitmap bitmap)
            {
                dirty.Intersect(new Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight));
                if (!dirty.IsEmpty)
                    bitmap.Invalidate(new Int32Rect((int)dirty.X, (int)dirty.Y, (int)Math.Ceiling(dirty.Width), (int)Math.Ceiling(dirty.Height)));
            }
        }

        /// <summary>Makes the bitmap of the given pixel size, dropping the previous one.</summary>
        public void createBitmaps(int width, int height)
        {
            releaseBitmap();
            if (width <= 0 || height <= 0)
                return;
            m_hBitmap = CreateDib(width, height, m_bTransparent, out m_hSection, out InteropBitmap source);
            m_Image.Source = source;
        }

        private void releaseBitmap()
        {
            m_Image.Source = null;
            FreeDib(ref m_hBitmap, ref m_hSection);
        }

        public void Dispose()
        {
            releaseBitmap();
        }

        /// <summary>
        /// A top-down 32-bit DIB section of the given size in a file mapping, and the WPF bitmap over
        /// the same memory: its Invalidate shows what was drawn into the DIB. A transparent bitmap
        /// reads the fourth byte as premultiplied alpha.
        /// </summary>
        internal static IntPtr CreateDib(int width, int height, bool bTransparent, out IntPtr section, out InteropBitmap bitmap)
        {
            var header = new BITMAPINFOHEADER
            {
                biSize = Marshal.SizeOf(typeof(BITMAPINFOHEADER)),
                biWidth = width,
                biHeight = -height,
                biPlanes = 1,
                biBitCount = 32
            };
            section = CreateFileMapping(new IntPtr(-1), IntPtr.Zero, PAGE_READWRITE, 0, (uint)(width * height * 4), null);
            IntPtr hBitmap = CreateDIBSection(IntPtr.Zero, ref header, 0, out IntPtr bits, section, 0);
            bitmap = (InteropBitmap)Imaging.CreateBitmapSourceFromMemorySection(section, width, height, bTransparent ? PixelFormats.Pbgra32 : PixelFormats.Bgr32, width * 4, 0);
            return hBitmap;
        }

        internal static void FreeDib(ref IntPtr hBitmap, ref IntPtr section)
        {
            if (hBitmap != IntPtr.Zero)
            {
                DeleteObject(hBitmap);
                hBitmap = IntPtr.Zero;
            }
            if (section != IntPtr.Zero)
            {
                CloseHandle(section);
                section = IntPtr.Zero;
            }
        }

        private const uint PAGE_READWRITE = 0x04;

        [StructLayout(LayoutKind.Sequential)]
        private struct BITMAPINFOHEADER
        {
            public int biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public int biCompression;
            public int biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public int biClrUsed;
            public int biClrImportant;
        }

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateDIBSection(IntPtr hdc, ref BITMAPINFOHEADER header, uint usage, out IntPtr bits, IntPtr section, uint offset);
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr handle);
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateFileMapping(IntPtr hFile, IntPtr attributes, uint protect, uint sizeHigh, uint sizeLow, string name);
        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr handle);
    }
}
