/*
 * Passes drag-and-drop events that reach this grid on to the View that owns it. The constructor
 * flag picks the event family: when previewing, the tunneling Preview overrides do the work and
 * the bubbling ones only call base, and the reverse when not previewing. All four handlers run the
 * same way. While the thread is modal and NativeMethods.modalDialogIsStillOnStack returns false,
 * they refuse the drag by setting Effects to None and marking the event handled. Otherwise they
 * look up the View through View.fromUIElement and call its matching method. The background comes
 * from a data binding, and Dispose does nothing beyond suppressing finalization.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WinHost
{
    internal sealed class DropTargetGrid : Grid, IDisposable
    {
        public DropTargetGrid(bool previewing)
        {
            // Fixed for the life of the grid; for each drag event, only one of the Preview or
            // bubbling overrides on this element reaches the shared handler.
            mPreviewing = previewing;
            // A Binding with only a path resolves against the inherited DataContext, so the grid
            // takes its Background from that object's Background property.
            Binding backgroundBinding = new Binding("Background");
            this.SetBinding(DropTargetGrid.BackgroundProperty, backgroundBinding);
        }

        #region Protected Methods
        protected sealed override void OnDragEnter(DragEventArgs e)
        {
            // Not previewing: handle the bubbling event here, because the matching Preview
            // override passes straight to base in this mode.
            if (!mPreviewing)
            {
                handleDragEnter(e);
            }
            else
            {
                base.OnDragEnter(e);
            }
        }
        protected sealed override void OnDragOver(DragEventArgs e)
        {
            if (!mPreviewing)
            {
                handleDragOver(e);
            }
            else
            {
                base.OnDragOver(e);
            }
        }
        protected sealed override void OnDrop(DragEventArgs e)
        {
            if (!mPreviewing)
            {
                handleDrop(e);
            }
            else
            {
                base.OnDrop(e);
            }
        }
        protected sealed override void OnDragLeave(DragEventArgs e)
        {
            if (!mPreviewing)
            {
                handleDragLeave(e);
            }
            else
            {
                base.OnDragLeave(e);
            }
        }

        /// <summary>
        /// Previewing: the tunneling event is handled here, before any child sees it, and the
        /// bubbling override in this mode passes straight to base.
        /// </summary>
        protected sealed override void OnPreviewDragEnter(DragEventArgs e)
        {
            if (mPreviewing)
            {
                handleDragEnter(e);
            }
            else
            {
                base.OnPreviewDragEnter(e);
            }
        }
        protected sealed override void OnPreviewDragOver(DragEventArgs e)
        {
            if (mPreviewing)
            {
                handleDragOver(e);
            }
            else
            {
                base.OnPreviewDragOver(e);
            }
        }
        protected sealed override void OnPreviewDrop(DragEventArgs e)
        {
            if (mPreviewing)
            {
                handleDrop(e);
            }
            else
            {
                base.OnPreviewDrop(e);
            }
        }
        protected sealed override void OnPreviewDragLeave(DragEventArgs e)
        {
            if (mPreviewing)
            {
                handleDragLeave(e);
            }
            else
            {
                base.OnPreviewDragLeave(e);
            }
        }
        #endregion

        private void handleDragEnter(DragEventArgs e)
        {
            // Both conditions must hold to refuse: the dispatcher reports the thread as modal and
            // the native check returns false. The View is then never consulted.
            if (System.Windows.Interop.ComponentDispatcher.IsThreadModal && !NativeMethods.modalDialogIsStillOnStack())
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                // Keeps the grid reachable until this point on the early-return path too.
                GC.KeepAlive(this);
                return;
            }

            // If no View is found for this element, enter, over and leave leave the event
            // untouched for other handlers.
            View v = View.fromUIElement(this);
            if (v != null)
            {
                v.handleDragEnter(e);
            }
            GC.KeepAlive(this);
        }
        private void handleDragOver(DragEventArgs e)
        {
            if (System.Windows.Interop.ComponentDispatcher.IsThreadModal && !NativeMethods.modalDialogIsStillOnStack())
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                GC.KeepAlive(this);
                return;
            }

            View v = View.fromUIElement(this);
            if (v != null)
            {
                v.handleDragOver(e);
            }
            GC.KeepAlive(this);
        }
        private void handleDrop(DragEventArgs e)
        {
            if (System.Windows.Interop.ComponentDispatcher.IsThreadModal && !NativeMethods.modalDialogIsStillOnStack())
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                GC.KeepAlive(this);
                return;
            }

            View v = View.fromUIElement(this);
            // Unlike the other three handlers, a drop with no View is refused outright, so the
            // drag source sees DragDropEffects.None.
            if (v == null)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
            else
            {
                v.handleDrop(e);
            }
            GC.KeepAlive(this);
        }
        private void handleDragLeave(DragEventArgs e)
        {
            if (System.Windows.Interop.ComponentDispatcher.IsThreadModal && !NativeMethods.modalDialogIsStillOnStack())
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                GC.KeepAlive(this);
                return;
            }

            View v = View.fromUIElement(this);
            if (v != null)
            {
                v.handleDragLeave(e);
            }
            GC.KeepAlive(this);
        }

        #region Data
        /// <summary>
        /// Set once in the constructor and never changed.
        /// </summary>
        private bool mPreviewing;
        #endregion

        #region Dispose
        /// <summary>
        /// Holds nothing to release; the public Dispose only calls this and suppresses
        /// finalization.
        /// </summary>
        protected void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion
    }
}
// END WinHost/DropTargetGrid.cs
