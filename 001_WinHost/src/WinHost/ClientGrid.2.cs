/*
 * Hosts an AnalysisView inside a WPF grid. An InteropCanvas fills the grid as its first child, and
 * an optional pair of InteropImage layers can be created at the grid's current size, with only the
 * front one placed in the visual tree. Mouse, wheel and touch manipulation events become calls on
 * the view, with positions taken relative to the grid and wheel deltas accumulated before being
 * converted to pixels. Touch behaviour depends on the gesture flags given to enableTouch, which
 * also changes a shared application resource that controls host scroll panning. Dispose releases
 * the canvas and any layer images.
 */
namespace WinHost
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows;

    internal sealed class ClientGrid : Grid, IDisposable
    {
        private AnalysisView m_View;
        private InteropCanvas m_Canvas;
        private InteropImage m_LayerImage;
        private InteropImage m_LayerImageBuffer;
        /// <summary>
        /// Set to false each time a manipulation starts; OnManipulationCompleted reports a gesture
        /// end to the view only when this is true, and otherwise cancels the manipulation.
        /// </summary>
        private bool m_gestureStarted;
        private GestureKind m_currentGesture;
        /// <summary>
        /// Bit flags set by enableTouch and tested by the helpers below; starts as None.
        /// </summary>
        private GestureKind m_allowedGestures;
        /// <summary>
        /// Sum of wheel deltas not yet turned into a scroll; cleared when the mouse enters, on a
        /// button press, and after each scroll sent to the view.
        /// </summary>
        private int m_accumulatedWheelDelta;

        /// <summary>
        /// Each helper tests one GestureKind flag in m_allowedGestures, so several can be true at
        /// once.
        /// </summary>
        private bool wantRawTouches()
        {
            return (m_allowedGestures & GestureKind.RawTouches) != 0;
        }

        private bool isTapAllowed()
        {
            return (m_allowedGestures & GestureKind.Tap) != 0;
        }

        private bool isLongTapAllowed()
        {
            return (m_allowedGestures & GestureKind.LongTap) != 0;
        }

        private bool isPinchAllowed()
        {
            return (m_allowedGestures & GestureKind.Pinch) != 0;
        }

        private bool isRotateAllowed()
        {
            return (m_allowedGestures & GestureKind.Rotate) != 0;
        }

        private bool isPanAllowed()
        {
            return (m_allowedGestures & GestureKind.Pan) != 0;
        }

        public ClientGrid(AnalysisView view)
        {
            m_accumulatedWheelDelta = 0;
            m_View = view;
            m_gestureStarted = false;
            m_currentGesture = GestureKind.Tap;
            m_allowedGestures = GestureKind.None;
            // The canvas follows the view's transparency setting and is clipped so its drawing
            // cannot spill past the grid.
            m_Canvas = new InteropCanvas(view.AllowsTransparency);
            Children.Add(m_Canvas);
            m_Canvas.ClipToBounds = true;
            AllowDrop = true;
            InputMethod.SetIsInputMethodSuspended(this, false);
            // Manipulation is on from the start even though no gestures are allowed yet;
            // enableTouch later sets it from the allowed flags.
            IsManipulationEnabled = true;    
        }

        private void disposeResources()
        {
            m_LayerImage?.Dispose();
            m_LayerImageBuffer?.Dispose();
            m_Canvas?.Dispose();
        }

        public InteropCanvas getCanvas()
        {
            return m_Canvas;
        }

        public InteropImage getLayerImage()
        {
            return m_LayerImage;
        }

        public InteropImage getLayerImageBuffer()
        {
            return m_LayerImageBuffer;
        }

        /// <summary>
        /// Layers are created only once the grid has a laid-out, non-zero size, so before layout
        /// the call does nothing. Sizes are truncated to whole pixels: a 300.7 by 200.4 grid gives
        /// 300 by 200 bitmaps.
        /// </summary>
        public void AddLayer()
        {
            if (ActualHeight != 0 && ActualWidth != 0)
            {
                m_LayerImage = new InteropImage(new ClickThruImage(), true, true);
                m_LayerImage.createBitmaps((int)ActualWidth, (int)ActualHeight);

                m_LayerImageBuffer = new InteropImage(new ClickThruImage(), true, true);
                m_LayerImageBuffer.createBitmaps((int)ActualWidth, (int)ActualHeight);

                m_LayerImage.getFrameworkElement().Visibility = Visibility.Visible;
                m_LayerImageBuffer.getFrameworkElement().Visibility = Visibility.Visible;

                // Only the front image joins the grid's children; the buffer stays out of the
                // visual tree and is reached through getLayerImageBuffer.
                this.Children.Add(m_LayerImage.getFrameworkElement());
            }
        }

        /// <summary>
        /// Undoes AddLayer: detaches the front image, disposes both images and clears the fields so
        /// the getters return null.
        /// </summary>
        public void RemoveLayer()
        {
            this.Children.Remove(m_LayerImage.getFrameworkElement());
            m_LayerImage?.Dispose();
            m_LayerImageBuffer?.Dispose();
            m_LayerImage = null;
            m_LayerImageBuffer = null;
        }

        /// <summary>
        /// Treats 120 units as one wheel notch worth 12 pixels and flips the sign, so a forward
        /// notch (120) gives -12 and two backward notches (-240) give 24. The int cast truncates
        /// toward zero, so 150 gives -15.
        /// </summary>
        public static int ScrollWheelDeltaToPixels(int wheelDelta)
        {
            return (int)(-(wheelDelta / 120.0 * 12.0));
        }

        /// <summary>
        /// Walks up the visual tree from element until it reaches this grid or runs out of parents.
        /// Returns true for the grid itself or any descendant, and false for null or an element in
        /// another tree.
        /// </summary>
        public bool isVisualChild(DependencyObject element)
        {
            var searchTarget = element;

            if (element != null)
            {
                while (searchTarget != this)
                {
                    searchTarget = VisualTreeHelper.GetParent(searchTarget);
                    if (searchTarget == null)
                        break;
                }
            }
            return (searchTarget == this);
        }

        /// <summary>
        /// With no gestures allowed, manipulation is turned off and the shared
        /// HostScrollPanningMode resource is set to Both, so the surrounding scroller handles touch
        /// panning. With any gesture allowed, panning is set to None so touches reach this grid.
        /// </summary>
        new public void enableTouch(GestureKind allowedGestures)
        {
            IsManipulationEnabled = (allowedGestures != GestureKind.None);
            m_allowedGestures = allowedGestures;

            var combinedGestures =
                (allowedGestures == GestureKind.None)
                    ? PanningMode.Both
                    : PanningMode.None;
            if ((PanningMode)WpfApp.Instance.Resources["HostScrollPanningMode"] != combinedGestures)
            {
                WpfApp.Instance.Resources["HostScrollPanningMode"] = combinedGestures;
            }
        }

        protected sealed override void OnMouseEnter(MouseEventArgs e)
        {
            m_accumulatedWheelDelta = 0;
            var position = e.GetPosition(this);

            base.OnMouseEnter(e);
        }

        protected sealed override void OnMouseMove(MouseEventArgs e)
        {
            var pos = e.GetPosition(this);
            // Buttons still held during the move are sent with the position, e.g.
            // LeftButton|RightButton when both are down.
            var buttons = getPressedButtons(e);

            m_View.OnMouseMove(buttons, pos);
      
            base.OnMouseMove(e);
        }

        protected sealed override void OnMouseDown(MouseButtonEventArgs e)
        {
            m_accumulatedWheelDelta = 0;
            var position = e.GetPosition(this);
            // A left double-click goes to the view's double-click handler instead of the
            // per-button handlers, and the grid does not take keyboard focus for it.
            if (e.ClickCount == 2 && e.ChangedButton == MouseButton.Left)
            {
                m_View.handleDoubleClick(e);
                base.OnMouseDown(e);
                return;
            }

            // Taking focus on every other press lets the grid receive the key and text input
            // events that follow the click.
            Keyboard.Focus(this);            
            // X buttons match no case and go straight to the base handler.
            switch (e.ChangedButton)
            {
                case MouseButton.Left:
                    if (m_View.OnLButtonDown(position) == MouseResult.Handled)
                    {
                        e.Handled = true;
                    }
                    break;
                case MouseButton.Middle:
                    if (m_View.OnMButtonDown(position) == MouseResult.Handled)
                    {
                        e.Handled = true;
                    }
                    break;
                case MouseButton.Right:
                    if (m_View.OnRButtonDown(position) == MouseResult.Handled)
                    {
                        e.Handled = true;
                    }
                    break;
            }
            // The base handler runs only when the view did not claim the press.
            if (!e.Handled)
            {
                base.OnMouseDown(e);
            }
        }

        protected sealed override void OnMouseUp(MouseButtonEventArgs e)
        {
            var position = e.GetPosition(this);
            // Every release is forwarded whatever the press returned; idle-time processing is then
            // queued on the application after the base handler.
            switch (e.ChangedButton)
            {
                case MouseButton.Left:
                    m_View.OnLButtonUp(position);
                    break;
                case MouseButton.Middle:
                    m_View.OnMButtonUp(position);
                    break;
                case MouseButton.Right:
                    m_View.OnRButtonUp(position);
                    break;
            }

            base.OnMouseUp(e);
            WpfApp.Instance.queueIdleTimeProcessing();
        }

        protected sealed override void OnMouseLeave(MouseEventArgs e)
        {
            var position = e.GetPosition(this);
            m_View.ELRORIAMouseLeave();

            base.OnMouseLeave(e);
        }

        protected sealed override void OnLostMouseCapture(MouseEventArgs e)
        {
            var position = e.GetPosition(this);
            base.OnLostMouseCapture(e);
        }

        /// <summary>
        /// Builds a flag set from the three standard buttons; X buttons are ignored, and NoButton
        /// is returned when none is pressed.
        /// </summary>
        protected MouseButtons getPressedButtons(MouseEventArgs e)
        {
            MouseButtons buttons = MouseButtons.NoButton;
            buttons = (e.LeftButton == MouseButtonState.Pressed) ? buttons | MouseButtons.LeftButton : buttons;
            buttons = (e.MiddleButton == MouseButtonState.Pressed) ? buttons | MouseButtons.MiddleButton : buttons;
            buttons = (e.RightButton == MouseButtonState.Pressed) ? buttons | MouseButtons.RightButton : buttons;
            return buttons;
        }

        protected sealed override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // accumulate deltas until we hit a threshold to emulate native scrolling behavior

            m_accumulatedWheelDelta += e.Delta;
            var accumulatedDelta = m_accumulatedWheelDelta;
            // Small deltas from fine-grained devices add up until they reach one notch in either
            // direction, and then the whole sum is converted. Deltas of 40, 40 and 40 send
            // nothing, nothing, then -12 pixels.
            if (Math.Abs(accumulatedDelta) >= 120)
            {
                var pixels = ScrollWheelDeltaToPixels(accumulatedDelta);
                m_accumulatedWheelDelta = 0;

                var position = e.GetPosition(this);
                // Only vertical scrolling is sent, with 0 as the horizontal amount.
                if (m_View.OnMouseWheel(position, 0, pixels) == MouseResult.Handled)
                {
                    e.Handled = true;
                }
            }

            // The base handler runs even after the view handles the wheel.
            base.OnMouseWheel(e);
        }

        protected sealed override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected sealed override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }

        protected sealed override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
        }

        protected sealed override void OnManipulationStarting(ManipulationStartingEventArgs e)
        {
            // Manipulation deltas are measured relative to this grid, and every translation,
            // rotation and scaling mode is allowed.
            e.ManipulationContainer = this;
            e.Mode = ManipulationModes.All;
        }

        protected sealed override void OnManipulationStarted(ManipulationStartedEventArgs e)
        {
            // Each new manipulation starts as a Tap that has not yet begun a gesture.
            m_currentGesture = GestureKind.Tap;
            m_gestureStarted = false;
        }

        protected sealed override void OnManipulationInertiaStarting(ManipulationInertiaStartingEventArgs e)
        {
        }

        protected sealed override void OnManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            // If no gesture began, cancelling the completed manipulation lets WPF promote the
            // touch to mouse events, so a plain tap reaches the mouse handlers above.
            if (m_gestureStarted)
            {
                m_View.gestureEnd(false);
            }
            else
            {
                e.Cancel();
            }
        }

        /// <summary>
        /// Only the managed path releases anything; with disposing false nothing is freed.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                disposeResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
