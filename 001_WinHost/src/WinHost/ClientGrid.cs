/*
 * Hosts an AnalysisView in a WPF grid and passes it mouse presses, releases, moves, leaves and
 * wheel turns as positions relative to the grid. Events whose source is a WebView2 composition
 * control go straight to the base handlers instead. The grid owns an InteropCanvas from
 * construction, plus two InteropImage layers that AddLayer creates once the grid has a size and
 * RemoveLayer releases; Dispose releases all three. Wheel deltas are summed across events and
 * become a pixel scroll only once a full notch has built up. Touch gestures stay off until
 * enableTouch sets the allowed-gesture mask.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace WinHost
{
    sealed class ClientGrid : Grid, IDisposable
    {
        /// <summary>
        /// The view that receives every forwarded mouse event and gesture end; this grid stores it
        /// but never disposes it.
        /// </summary>
        AnalysisView m_View;
        /// <summary>
        /// Drawing surface, created in the constructor as the grid's first child, so anything added
        /// later draws on top of it.
        /// </summary>
        InteropCanvas m_Canvas;
        /// <summary>
        /// Overlay layer and its buffer. Both are null until AddLayer succeeds and again after
        /// RemoveLayer, and only m_LayerImage is ever placed in the visual tree.
        /// </summary>
        InteropImage m_LayerImage, m_LayerImageBuffer;

        /// <summary>
        /// Each check tests one bit of the mask stored by enableTouch, so allowed gestures combine
        /// freely; while the mask is None, as after construction, all of them return false.
        /// </summary>
        bool wantRawTouches()
        {
            return (m_allowedGestures & GestureKind.Raw) != 0;
        }

        bool isTapAllowed()
        {
            return (m_allowedGestures & GestureKind.Tap) != 0;
        }
        bool isLongTapAllowed()
        {
            return (m_allowedGestures & GestureKind.LongTap) != 0;
        }
        bool isPinchAllowed()
        {
            return (m_allowedGestures & GestureKind.Pinch) != 0;
        }
        bool isRotateAllowed()
        {
            return (m_allowedGestures & GestureKind.Rotate) != 0;
        }
        bool isPanAllowed()
        {
            return (m_allowedGestures & GestureKind.Pan) != 0;
        }

        // Constructor
        public ClientGrid(AnalysisView view)
        {
            // Starts at zero; OnMouseEnter and OnMouseDown also reset it, so leftover wheel
            // movement is not carried into a new interaction.
            m_accumulatedWheelDelta = 0;

            m_View = view;

            // Create the graphical content element.
            m_Canvas = new InteropCanvas(view.AllowsTransparency);
            base.Children.Add(m_Canvas);
            // Clipping keeps the canvas content inside the grid bounds even when the canvas is
            // larger than the grid.
            m_Canvas.ClipToBounds = true;

            // Set up this container for mouse/touch
            //  and keyboard input.
            this.AllowDrop = true;


            // Critically important: Permit characters to arrive as TextInput events, instead
            //   of being intercepted as IME composition strings. When this was not enabled,
            //   the user's ability to manipulate any text field would have been completely broken.
            InputMethod.SetIsInputMethodSuspended(this, false);


            // Reset the gesture state.  If user performs a gesture, this track whether we started
            //   recognizing that gesture or not.
            m_gestureStarted = false;
            m_currentGesture = GestureKind.None;
            m_allowedGestures = GestureKind.None;

            // Manipulation is switched on from the start even though the gesture mask is None;
            // enableTouch later sets it to match the mask.
            IsManipulationEnabled = true;

        }

        void Dispose(bool disposing)
        {
            // Resources are released only on the explicit Dispose path. Each field is checked for
            // null because the layers exist only between AddLayer and RemoveLayer.
            if (disposing) {
                {
                    InteropImage interopImage = m_LayerImage;
                    if (interopImage != null) {
                        interopImage.Dispose();
                    }
                }
                {
                    InteropImage interopImage = m_LayerImageBuffer;
                    if (interopImage != null) {
                        interopImage.Dispose();
                    }
                }
                {
                    InteropCanvas interopCanvas = m_Canvas;
                    if (interopCanvas != null) {
                        interopCanvas.Dispose();
                    }
                }
            }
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

        public void AddLayer()
        {
            // Requires a laid-out grid: with zero width or height nothing is created and the layer
            // fields keep their earlier values. Sizes are truncated, so a 300.7 x 200.4 grid gives
            // 300 x 200 bitmaps.
            if (ActualHeight != 0d && ActualWidth != 0d) {
                m_LayerImage = new InteropImage(new ClickThruImage(), true, true);
                m_LayerImage.createBitmaps((int)ActualWidth, (int)ActualHeight);

                m_LayerImageBuffer = new InteropImage(new ClickThruImage(), true, true);
                m_LayerImageBuffer.createBitmaps((int)ActualWidth, (int)ActualHeight);

                // Both images start hidden, so adding the layer changes nothing on screen until
                // something makes it visible.
                m_LayerImage.getFrameworkElement().Visibility = Visibility.Hidden;
                m_LayerImageBuffer.getFrameworkElement().Visibility = Visibility.Hidden;

                // Added after the canvas, so it sits above it; the buffer is never added to the
                // tree here.
                base.Children.Add(m_LayerImage.getFrameworkElement());
            }
        }

        public void RemoveLayer()
        {
            // The visible layer is taken out of Children, then both images are disposed and the
            // fields cleared, so the next AddLayer starts fresh. With no layer present, only the
            // null assignments have any effect.
            if (m_LayerImage != null)
                this.Children.Remove(m_LayerImage.getFrameworkElement());
            if (m_LayerImage != null)
                m_LayerImage.Dispose();
            if (m_LayerImageBuffer != null)
                m_LayerImageBuffer.Dispose();
            m_LayerImage = null;
            m_LayerImageBuffer = null;
        }

        public static int ScrollWheelDeltaToPixels(int wheelDelta)
        {
            // One wheel notch of 120 maps to 12 pixels, with the sign flipped so that a forward
            // turn gives a negative scroll: 120 gives -12 and -240 gives 24. Because the division
            // is done in floating point before truncation, 180 gives -18.
            return -(int)(wheelDelta / 120.0 * 12.0);
        }

        public bool isVisualChild(DependencyObject element)
        {
            // Walks parent links upward from element until it reaches this grid or runs out of
            // parents. True means element is the grid itself or one of its visual descendants; a
            // null element returns false.
            DependencyObject obj = element;
            if (element != null) {
                while (obj != this) {
                    obj = VisualTreeHelper.GetParent(obj);
                    if (obj == null) {
                        break;
                    }
                }
            }
            return obj == this;
        }

        public void enableTouch(GestureKind allowedGestures)
        {
            // Any non-empty mask turns manipulation on. None turns it off and stores an empty
            // mask, which disables every gesture check.
            bool enabled = allowedGestures != GestureKind.None;
            IsManipulationEnabled = enabled;
            m_allowedGestures = allowedGestures;

            // The shared HostScrollPanningMode resource is the reverse of touch here: None while
            // this grid handles gestures, Both when it does not.
            PanningMode panningMode = enabled ? PanningMode.None : PanningMode.Both;
            // The resource is written only when the stored value differs, so repeated calls with
            // the same mask leave the entry untouched. The cast expects the key to already hold a
            // PanningMode.
            if ((PanningMode)WpfApp.Instance.Resources["HostScrollPanningMode"] != panningMode) {
                WpfApp.Instance.Resources["HostScrollPanningMode"] = panningMode;
            }
        }


        // Handle keyboard/mouse input messages.

        protected sealed override void OnMouseEnter(MouseEventArgs e)
        {
            // Lovely bit of normalisation: Mouse & Touch scroll events get sent a little differently by the OS. Therefore I need to reset the wheel delta value when
            // you first move your mouse over the window, to make sure mouse scrolling works properly.
            m_accumulatedWheelDelta = 0;
            Point clampedMousePointInControl = e.GetPosition(this);
            base.OnMouseEnter(e);
        }

        protected sealed override void OnMouseMove(MouseEventArgs e)
        {
            // The position is relative to the grid, and it is sent together with the pressed
            // buttons as a flag set built by getPressedButtons.
            Point clampedMousePointInClient = e.GetPosition(this);
            m_View.OnMouseMove(getPressedButtons(e), clampedMousePointInClient);
            base.OnMouseMove(e);
        }

        protected sealed override void OnMouseDown(MouseButtonEventArgs e)
        {
            //
            // MousePointInClient should be equal to the passed value. From some DPI math
            // I did, in cases where it's not exactly equal it should differ by less than
            // a pixel, but there may be rounding errors which I have not accounted for.
            //
            m_accumulatedWheelDelta = 0;

            // Presses on the embedded WebView2 composition control are left to WPF; they never
            // reach the view and do not move focus.
            if (e.Source is Microsoft.Web.WebView2.Wpf.WebView2CompositionControl) {
                base.OnMouseDown(e);
                return;
            }

            Point clampedMousePointInClient = e.GetPosition(this);

            // Only the second click of a left double-click arrives here. The first click came with
            // ClickCount 1 and already went through the switch as a left press, so the view sees a
            // press followed by handleDoubleClick. Middle and right double-clicks fall through to
            // the switch.
            if (e.ClickCount == 2 && e.ChangedButton == MouseButton.Left) {
                m_View.handleDoubleClick(e);
                base.OnMouseDown(e);
                return;
            }

            // Focus is requested before the press reaches the view, whether or not the view then
            // handles it.
            Keyboard.Focus(this);

            // Only left, middle and right are forwarded. The extra X buttons skip the switch, stay
            // unhandled and go to the base handler.
            switch (e.ChangedButton) {
            case MouseButton.Left:
                // Left button down
                if (m_View.OnLButtonDown(clampedMousePointInClient) == MouseResult.Handled) {
                    e.Handled = true;
                }
                break;
            case MouseButton.Middle:
                // Middle button down
                if (m_View.OnMButtonDown(clampedMousePointInClient) == MouseResult.Handled) {
                    e.Handled = true;
                }
                break;
            case MouseButton.Right:
                // Right button down
                if (m_View.OnRButtonDown(clampedMousePointInClient) == MouseResult.Handled) {
                    e.Handled = true;
                }
                break;
            }

            // The base handler is skipped whenever the view claimed the press.
            if (!e.Handled) {
                base.OnMouseDown(e);
            }
        }

        protected sealed override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Releases over the WebView2 control bypass the view as presses do, and they also skip
            // the idle-time request below.
            if (e.Source is Microsoft.Web.WebView2.Wpf.WebView2CompositionControl) {
                base.OnMouseUp(e);
                return;
            }

            Point clampedMousePointInClient = e.GetPosition(this);

            // Releases are forwarded without checking the view's result, and the base handler
            // always runs afterwards.
            switch (e.ChangedButton) {
            case MouseButton.Left:
                // Left button up
                m_View.OnLButtonUp(clampedMousePointInClient);
                break;
            case MouseButton.Middle:
                // Middle button up
                m_View.OnMButtonUp(clampedMousePointInClient);
                break;
            case MouseButton.Right:
                // Right button up
                m_View.OnRButtonUp(clampedMousePointInClient);
                break;
            }

            base.OnMouseUp(e);

            // This is terrible, but, the control doesn't seem to get invalidated by us on left button up. Because of this,
            // the controls don't repaint pressed visual states after an event happens from within them.
            WpfApp.Instance.queueIdleTimeProcessing();

        }

        protected sealed override void OnMouseLeave(MouseEventArgs e)
        {
            Point clampedMousePointInClient = e.GetPosition(this);
            // The view is told about every leave, with no position and no button state.
            m_View.ELRORIAMouseLeave();
            base.OnMouseLeave(e);
        }

        protected sealed override void OnLostMouseCapture(MouseEventArgs e)
        {
            Point clampedMousePointInClient = e.GetPosition(this);
            // Capture loss is not reported to the view; only the base handler runs.
            base.OnLostMouseCapture(e);
        }

        protected MouseButtons getPressedButtons(MouseEventArgs e)
        {
            // Builds a flag set: left is assigned first and the others are OR-ed in. Left plus
            // right gives LeftButton | RightButton, and no pressed button gives NoButton.
            MouseButtons buttons = MouseButtons.NoButton;
            if (e.LeftButton == MouseButtonState.Pressed)
                buttons = MouseButtons.LeftButton;
            if (e.MiddleButton == MouseButtonState.Pressed)
                buttons |= MouseButtons.MiddleButton;
            if (e.RightButton == MouseButtonState.Pressed)
                buttons |= MouseButtons.RightButton;
            return buttons;
        }

        protected sealed override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // Wheel turns over the WebView2 control are left to it and do not touch the
            // accumulator.
            if (e.Source is Microsoft.Web.WebView2.Wpf.WebView2CompositionControl) {
                base.OnMouseWheel(e);
                return;
            }

            //
            // When accessing from windows 10, track the delta. The WheelDelta is set in groups of 120 (of which sometimes some value will remain unconsumed).
            // If the wheel is turned the other way, accumulatedWheelDelta will be negative.

            m_accumulatedWheelDelta += e.Delta;

            // it should still be the case that scrolls are handled "quicker" the faster the wheel is turned (ie, if you turn it twice as fast, the view will go exactly twice as far)
            // the view doesn't scroll until m_accumulatedWheelDelta passes a certain threshold, which is very unlikely in the slow case, but almost certain in the fast.
            if (System.Math.Abs(m_accumulatedWheelDelta) >= 120) {
                // The whole accumulated sum is converted and then cleared, remainder included.
                // Events of 40, 40 and 50 reach 130, giving -(130/120*12) = -13 pixels and leaving
                // the accumulator at 0.
                int wheelDelta = ScrollWheelDeltaToPixels(m_accumulatedWheelDelta);
                m_accumulatedWheelDelta = 0;

                Point mousePointInClient = e.GetPosition(this);
                // Only vertical scrolling is sent; the horizontal amount is always 0. The base
                // handler below runs whether or not the view claimed the wheel.
                if (m_View.OnMouseWheel(mousePointInClient, 0, wheelDelta) == MouseResult.Handled) {
                    e.Handled = true;
                }
            }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Key and text events are not forwarded to the view; they only pass on to the base class.
        /// </summary>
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


        // Handle gesture events.

        protected sealed override void OnManipulationStarting(ManipulationStartingEventArgs e)
        {
            // Manipulation positions are reported relative to this grid, and every manipulation
            // mode is requested; the base handler is not called.
            e.ManipulationContainer = this;
            e.Mode = ManipulationModes.All;
            // A view that wants raw touches gets them as mouse input: WPF promotes the touches of
            // a cancelled manipulation.
            if (wantRawTouches())
                e.Cancel();
        }

        /// <summary>
        /// Whether the view has been told that a gesture began; OnManipulationCompleted uses it to
        /// choose between ending the gesture and cancelling.
        /// </summary>
        private bool m_gestureStarted;
        private GestureKind m_currentGesture;
        /// <summary>
        /// Bit mask written only by enableTouch and read by the gesture checks above.
        /// </summary>
        private GestureKind m_allowedGestures;
        /// <summary>
        /// When the manipulation started (Environment.TickCount); a touch held this long without
        /// moving is a long tap.
        /// </summary>
        private int m_gestureStartTime;
        private const int LongTapTime = 500;

        // Manipulation Event Sequences
        //
        // single finger, respond to contact:
        //   (no starting event), started
        // single finger, ignore contact:
        //   single pointer maps to an action  —> no manipulation events at all
        // two fingers, first respond, then ignore:
        //   (no starting event), started, completed, inertia started, completed
        //
        // Position values are valid in started, delta and completed.
        //
        // Notes:
        //  - The Microsoft.Windows.Input.Gesture.Manipulation comment was not quite accurate. It says:
        //     > After receiving two additional touches, the e.Cancel() indicated the manipulation should
        //     > end. This is true, but also results in the receipt of the final event, Completed.
        //  - Receiving a finger touch down does not trigger a manipulation event until the touch has moved.
        //
        // Android Scrolling
        //
        // "active fingers" indicates the number of fingers which Windows has detected to match a defined
        // gesture or manipulation.
        //
        // Scenario 1: (no mystery)
        //   user touches two fingers at once
        //   gesture starts, updates last, and completes with last for each
        //
        // Scenario 2: (no mystery)
        //   user touches two fingers at once
        //   uses them to scroll
        //   removes the second finger while still scrolling
        //   ends scrolling with no inertia
        //
        // Scenario 3a: (SEEN, MYSTERIOUS)
        //   user touches two fingers at once
        //   gesture starts, updates
        //   removes a finger from his phone
        //   gesture update deltas have only the detals of the finger still on
        //   gesture never completes
        //   only the next time the user touches down do we see a complete for the first event
        //
        // Scenario 3b: (NOT VERIFIED, POSSIBLE SHARED CAUSE WITH SCENARIO 3a)
        //   user touches two fingers at once
        //   gesture starts, updates
        //   the fingers separate before the touch point locks onto a gesture
        //   gesture never completes
        //   only the next time the user touches down do we see a complete for the first event
        //
        // Scenario 3c: (NOT VERIFIED, POSSIBLE SHARED CAUSE WITH SCENARIO 3a)
        //   like scenario 3b, but the user evetually completes gesture manipulation by himself
        //
        // Scenario 4: variant of scenario 1
        //   user touches two fingers together
        //   gesture starts after a short delay
        //   deltas are accumulated since the start
        //   gesture completes
        //
        // Scenario 5: variant of scenario 3
        //   user touches two fingers together
        //   gesture starts after a short delay
        //   deltas are accumulated since the start
        //   removes a finger from his phone
        //   gesture update deltas have only the deltas of the finger still on
        //   gesture complete is called after the gesture already stopped updating
        //

        protected sealed override void OnManipulationStarted(ManipulationStartedEventArgs e)
        {
            // Every manipulation begins with no recognised gesture and nothing started, so a
            // previous sequence's state does not reach this one's completion.
            m_currentGesture = GestureKind.None;
            m_gestureStarted = false;
            m_gestureStartTime = Environment.TickCount;
        }

        protected sealed override void OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            // The first allowed gesture the fingers go far enough into is the one reported for the
            // rest of the manipulation. The view refusing its first step cancels the manipulation.
            if (m_currentGesture == GestureKind.None)
                m_currentGesture = recognizeGesture(e.CumulativeManipulation);
            if (m_currentGesture != GestureKind.None) {
                ManipulationDelta delta = e.DeltaManipulation;
                if (m_View.gesture(m_currentGesture, e.ManipulationOrigin, delta.Translation, delta.Scale.X, delta.Rotation))
                    m_gestureStarted = true;
                else if (!m_gestureStarted)
                    e.Cancel();
                e.Handled = true;
            }
        }

        GestureKind recognizeGesture(ManipulationDelta cumulative)
        {
            if (isPinchAllowed() && Math.Abs(cumulative.Scale.X - 1.0) > 0.05)
                return GestureKind.Pinch;
            if (isRotateAllowed() && Math.Abs(cumulative.Rotation) > 5.0)
                return GestureKind.Rotate;
            if (isPanAllowed() && cumulative.Translation.Length > 10.0)
                return GestureKind.Pan;
            return GestureKind.None;
        }

        protected sealed override void OnManipulationInertiaStarting(ManipulationInertiaStartingEventArgs e)
        {
        }

        protected sealed override void OnManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            // A touch that became no gesture and stayed in place (moved no further than a pan
            // needs) is a tap, or a long tap when held, if the view allows and takes it.
            if (m_currentGesture == GestureKind.None && e.TotalManipulation.Translation.Length <= 10.0) {
                GestureKind tap = Environment.TickCount - m_gestureStartTime >= LongTapTime ? GestureKind.LongTap : GestureKind.Tap;
                if ((tap == GestureKind.Tap ? isTapAllowed() : isLongTapAllowed()) && m_View.gesture(tap, e.ManipulationOrigin, new Vector(), 1.0, 0.0))
                    m_gestureStarted = true;
            }
            // The view gets gestureEnd only for a gesture it was told had started; otherwise the
            // manipulation is cancelled and WPF promotes its touches to mouse input. The false
            // argument is passed in every case.
            if (m_gestureStarted) {
                m_View.gestureEnd(false);
            } else {
                e.Cancel();
            }
        }

        public void Dispose()
        {
            // Releases the canvas and both layer images through the disposing path; the view is
            // not disposed here.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // If the mouse wheel is moving the webpages window in a smooth fashion, remove this member
        // and associated methods.
        int m_accumulatedWheelDelta;
    }
}
