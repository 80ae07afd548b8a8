/*
 * Bridge functions called from the native core with a pointer to a native window, service or
 * storage object as `__this`. The window functions look up that object's `AnalysisView`, or its
 * edit box, and forward status text, visibility, floating state, edit commands, keystrokes and
 * clicks to it; when no view is found they do nothing or fall back to the native handler. The
 * storage functions treat the first 8 bytes of each native holder as an owned pointer or a
 * `GCHandle` value. A slot of 0 means nothing is held, and every free or release clears it. Proxy
 * setters dispose the old managed object before retargeting its handle. The custom-menu counters
 * are static state shared by the id allocator and the decrement function.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

using System.Windows;
using System.Windows.Controls;

using WinHost;
using WinHost.Util;
using WinHost.CSharp;
using TraceFilter = WinHost.Util.TraceFilter;

internal partial class Module1
{
    // WPFDisplayWindowImpl ==================================================================

    internal static unsafe void SetStatusBarVisibility(WPFDisplayWindowImpl* __this, [MarshalAs(UnmanagedType.U1)] bool visible)
    {
        // A null view means no managed view is attached to this native window, so the request is
        // dropped rather than raising an error.
        var view = WPFDisplayWindowImpl_getAnalysisView(__this);
        if (null != view)
        {
            view.setStatusBarOverride(visible);
        } // end if 
    }

    internal static unsafe void SetStatusText(WPFDisplayWindowImpl* __this, JString* inMsg, [MarshalAs(UnmanagedType.U1)] bool bImmediate)
    {
        var view = WPFDisplayWindowImpl_getAnalysisView(__this);
        if (null != view)
        {
            // The view is passed along with the message so the status manager knows which window's
            // status bar to update; `bImmediate` is forwarded unchanged.
            WinHost.StatusMgr.Instance.setStatusText(inMsg, bImmediate, view);
        } // end if 
    }

    /// <summary>
    /// The engine lays a transparent overlay and its buffer over the view and draws into their
    /// bitmaps; returns the layer's id, 0 with no view or while it has no size.
    /// </summary>
    internal static unsafe int AddViewLayer(WPFDisplayWindowImpl* __this, HBITMAP__** layerBitmap, HBITMAP__** bufferBitmap)
    {
        var view = WPFDisplayWindowImpl_getAnalysisView(__this);
        return null == view ? 0 : view.addLayer(layerBitmap, bufferBitmap);
    }

    /// <summary>The rectangle is left, top, right, bottom in the layer's pixels.</summary>
    internal static unsafe void InvalidateViewLayer(WPFDisplayWindowImpl* __this, int layerID, NativePoint16* rect)
    {
        int* r = (int*)rect;
        WPFDisplayWindowImpl_getAnalysisView(__this)?.invalidateLayer(layerID, new Rect(r[0], r[1], r[2] - r[0], r[3] - r[1]));
    }

    internal static unsafe void RemoveViewLayer(WPFDisplayWindowImpl* __this, int layerID)
    {
        WPFDisplayWindowImpl_getAnalysisView(__this)?.removeLayer(layerID);
    }

    internal static unsafe void EnableTouch(WPFDisplayWindowImpl* __this, GestureKind allowedGestures)
    {
        WPFDisplayWindowImpl_getAnalysisView(__this)?.enableTouch(allowedGestures);
    }

    /// <summary>
    /// The analysis view's grid turns the wheel into pixels, -12 per notch forward
    /// (ClientGrid.ScrollWheelDeltaToPixels); the engine takes WM_MOUSEWHEEL units, 120 per notch
    /// forward.
    /// </summary>
    internal static int ScrollPixelsToWheelDelta(int pixels)
    {
        return -pixels * 120 / 12;
    }

    internal static unsafe void RemoveDragHiliteStub(WPFDisplayWindowImpl* __this)
    {
        TraceFilter.NotImplemented("void WPFDisplayWindowImpl::removeDragHilite()", false);
    }

    internal static unsafe void ResizeDirtyView(WPFDisplayWindowImpl* __this)
    {
        var view = WPFDisplayWindowImpl_getAnalysisView(__this);
        if (null != view)
        {
            view.resizeDirty();
        } // end if 
    }

    internal static unsafe void TryClosePendingWindow(WPFDisplayWindowImpl* __this)
    {
        WinHost.AnalysisView view = WPFDisplayWindowImpl_getAnalysisView(__this);
        // The cursor is refreshed when there is no view at all, or when the view has no pending
        // events and already has a window handle. A view that still has queued events, or has no
        // HWND yet, is left alone.
        if ((view == null) || (!view.HasPendingEvents && (view.getHWND() != null)))
        {
            DisplayWindow_tryToSetMyActiveCursor((DisplayWindow*)__this);
        } // end if 
    }

    internal static uint GetMouseButtonDownFlags(DisplayWindow.SimulateMouseButton button)
    {
        // 23 = SM_SWAPBUTTON; 0x0002 = MOUSEEVENTF_LEFTDOWN, 0x0008 = MOUSEEVENTF_RIGHTDOWN
        if (button == DisplayWindow.SimulateMouseButton.Left)
        {
            // A nonzero swap metric reverses the mapping, so Left yields the right-button flag and
            // Right yields the left-button flag. Any other button value falls through and returns
            // 0, meaning no flag.
            return (GetSystemMetrics(23) == 0) ? 0x0002u : 0x0008u;
        }
        else if (button == DisplayWindow.SimulateMouseButton.Right)
        {
            return (GetSystemMetrics(23) == 0) ? 0x0008u : 0x0002u;
        }
        return 0;
    }

    internal static uint GetMouseButtonUpFlags(DisplayWindow.SimulateMouseButton button)
    {
        // 23 = SM_SWAPBUTTON; 0x0004 = MOUSEEVENTF_LEFTUP, 0x0010 = MOUSEEVENTF_RIGHTUP
        if (button == DisplayWindow.SimulateMouseButton.Left)
        {
            // Uses the same swap rule as the down flags, so a down/up pair built from one button
            // value always refers to the same physical button.
            return (GetSystemMetrics(23) == 0) ? 0x0004u : 0x0010u;
        }
        else if (button == DisplayWindow.SimulateMouseButton.Right)
        {
            return (GetSystemMetrics(23) == 0) ? 0x0010u : 0x0004u;
        }
        return 0;
    }

    internal static void ReinsertHostControl(IHostControlContainer activeCanvas, ArrayList leftovers, FrameworkElement elem)
    {
        // `leftovers` is consumed front to back as long as the elements arrive in its order; once
        // they diverge, every later element is moved. Example with [A,B]: A matches the head and
        // is only removed, leaving [B]. C does not match, so it is moved and null is inserted,
        // giving [null,B]. B then also fails against the null head and is moved.
        if (leftovers.Count == 0 || leftovers[0] != elem)
        {
            // The canvas does not permit more than one containment so extract the control
            // from any parent canvase before adding it to the active canvas...
            HostControlCanvas.RemoveHostControlFromContainer(elem);
            activeCanvas.AddHostControl(elem);
            // The null placed at the front guarantees that later calls see a head that differs
            // from any real element, so every remaining control is re-added to the active canvas.
            leftovers.Insert(0, null); // Prime the pump
        }
        // Removes the first occurrence only; if `elem` was never in the list, this does nothing.
        leftovers.Remove(elem);
    }

    internal static unsafe void SetHostControlsVisibility(WPFDisplayWindowImpl* __this, [MarshalAs(UnmanagedType.U1)] bool bVisible)
    {
        var view = WPFDisplayWindowImpl_getAnalysisView(__this);
        if (null != view)
        {
            var canvas = view.getClientCanvas();
            if (null != canvas)
            {
                // Every hosted control gets the same visibility. Hidden, rather than Collapsed,
                // keeps each control's layout space reserved while it is invisible.
                foreach (FrameworkElement elem in canvas.HostControls())
                {
                    Visibility vis = !bVisible ? Visibility.Hidden : Visibility.Visible;
                    elem.Visibility = vis;
                } // end foreach
            } // end if 
        } // end if 
    }

    internal static unsafe void ReparentAllChildViews(WPFDisplayWindowImpl* __this)
    {
        var view = WPFDisplayWindowImpl_getAnalysisView(__this);
        if (null != view)
        {
            view.reparentAllChildViews();
        } // end if 
    }

    // WPFDisplayWindowText ==================================================================

    internal static unsafe void ShowPartialOffscreen(WPFDisplayWindowText* __this, [MarshalAs(UnmanagedType.U1)] bool now)
    {
        var view = WPFDisplayWindowImpl_getAnalysisView((WPFDisplayWindowImpl*)__this);
        if (null != view)
        {
            view.partialOffscreenShow(now);
        }
    }

    internal static unsafe int ExecuteEditCommand(WPFDisplayWindowText* __this, EditCode command, Clipping* clipping)
    {
        // The null-conditional operator makes `edit` null when the view is missing (the view makes
        // its edit box on first use), and that case goes to the native handler.
        var edit = WPFDisplayWindowImpl_getAnalysisView((WPFDisplayWindowImpl*)__this)?.getEditBox();
        if (null != edit)
        {
            // The edit box gets the first chance, but only when text focus is allowed and it
            // reports that it handled the command. Otherwise the native text window handles it,
            // and its int result is returned as is.
            if (edit.getTextFocusAllowed() && edit.editCommand(command)) return 1;
        }
        return DisplayWindowText_onEditCommand((WPFDisplayWindowImpl*)__this, command, clipping); ;
    }

    internal static unsafe int ProcessCharacterInput(WPFDisplayWindowText* __this, int modifiers, int charCode)
    {
        // A nonzero result means the edit box consumed the key, and 1 is returned without the
        // native character handler ever seeing it.
        if (ProcessEditKey(__this, charCode) != 0) return 1; // ...else fall through
        return DisplayWindowText_onCharacter((WPFDisplayWindowImpl*)__this, modifiers, charCode);
    }

    internal static unsafe void RemoveTextDragHiliteStub(WPFDisplayWindowText* __this)
    {
        TraceFilter.NotImplemented("void WPFDisplayWindowText::removeDragHilite()", false);
    }

    internal static unsafe int ProcessEditKey(WPFDisplayWindowText* __this, int charcode)
    {
        JEditBox edit = WPFDisplayWindowImpl_getAnalysisView((WPFDisplayWindowImpl*)__this)?.getEditBox();
        // Returns 0 when there is no view or edit box, which tells `ProcessCharacterInput` to fall
        // through to native handling.
        return null == edit ? 0 : edit.processKey(charcode);
    }

    internal static unsafe int ClickEditBox(WPFDisplayWindowText* __this, ClickPoint* pt)
    {
        JEditBox edit = WPFDisplayWindowImpl_getAnalysisView((WPFDisplayWindowImpl*)__this)?.getEditBox();
        // The click point is copied by value from native memory, so `pt` must be non-null. With no
        // edit box the click is reported as unhandled (0).
        return null == edit ? 0 : edit.click(*pt);
    }

    /// <summary>
    /// The engine's text item opens the view's edit box over itself for in-place editing.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AcquireEditBoxFocus(WPFDisplayWindowText* __this, TextFocusable* client, GFont* font, JString* text, NativePoint16* rect, NativePoint16* clipRect, int options, [MarshalAs(UnmanagedType.U1)] bool bCanUndo)
    {
        JEditBox edit = WPFDisplayWindowImpl_getAnalysisView((WPFDisplayWindowImpl*)__this)?.getEditBox();
        if (null == edit) return false;
        edit.setClient(client);
        return edit.acquireFocus(font, text, rect, clipRect, options, bCanUndo);
    }

    /// <summary>
    /// Ends in-place editing: the box's text goes into `text` and the box closes. True when the
    /// text changed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CommitEditBox(WPFDisplayWindowText* __this, JString* text)
    {
        JEditBox edit = WPFDisplayWindowImpl_getAnalysisView((WPFDisplayWindowImpl*)__this)?.getEditBox();
        return null != edit && edit.getText(text) && edit.commitText(true);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CancelEditBox(WPFDisplayWindowText* __this)
    {
        JEditBox edit = WPFDisplayWindowImpl_getAnalysisView((WPFDisplayWindowImpl*)__this)?.getEditBox();
        return null != edit && edit.cancel();
    }

    internal static unsafe void SetEditBoxText(WPFDisplayWindowText* __this, JString* text, [MarshalAs(UnmanagedType.U1)] bool bSelectionOnly)
    {
        JEditBox edit = WPFDisplayWindowImpl_getAnalysisView((WPFDisplayWindowImpl*)__this)?.getEditBox();
        if (null == edit) return;
        if (bSelectionOnly) edit.replaceSelectedText(text); else edit.setText(text);
    }

    /// <summary>
    /// The selected text and its start and length; false when nothing is selected or there is no
    /// view.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetEditBoxSelection(WPFDisplayWindowText* __this, JString* text, int* start, int* length)
    {
        JEditBox edit = WPFDisplayWindowImpl_getAnalysisView((WPFDisplayWindowImpl*)__this)?.getEditBox();
        return null != edit && edit.getSelection(start, length) && edit.getSelectedText(text);
    }

    internal static unsafe void SelectEditBoxText(WPFDisplayWindowText* __this, int start, int length)
    {
        WPFDisplayWindowImpl_getAnalysisView((WPFDisplayWindowImpl*)__this)?.getEditBox().select(start, length);
    }

    /// <summary>
    /// The view scrolled or the item moved: the box moves to `rect`, and `outRect` gets where it
    /// now stands. Returns the item being edited, null with no view.
    /// </summary>
    internal static unsafe TextFocusable* MoveEditBox(WPFDisplayWindowText* __this, NativePoint16* rect, NativePoint16* outRect)
    {
        JEditBox edit = WPFDisplayWindowImpl_getAnalysisView((WPFDisplayWindowImpl*)__this)?.getEditBox();
        if (null == edit) return null;
        edit.move(rect);
        edit.getRect(outRect);
        return edit.getClient();
    }

    // WPFDisplayWindowModal =================================================================

    internal static unsafe AnalysisView GetModalView(WPFDisplayWindowModal* __this)
    {
        // Uses the base view lookup rather than `WPFDisplayWindowImpl_getAnalysisView`; the cast
        // is valid only because the native modal window is laid out as a `WPFDisplayWindowImpl`.
        return WPFDisplayWindowImpl_getAnalysisViewBase((WPFDisplayWindowImpl*)__this);
    }

    internal static unsafe void NotifyModalSizesChanged(WPFDisplayWindowModal* __this)
    {
        TraceFilter.NotImplemented("void WPFDisplayWindowModal::sizesChanged( /* void */ )", true);
    }

    // WPFDisplayWindowReport ==================================================================

    internal static unsafe WinHost.AnalysisView GetReportView(WPFDisplayWindowReport* __this)
    {
        return WPFDisplayWindowImpl_getAnalysisViewBase((WPFDisplayWindowImpl*)__this);
    }

    internal static unsafe void ShowReportDialog(WPFDisplayWindowReport* __this, [MarshalAs(UnmanagedType.U1)] bool bShowDialog)
    {
        // Showing or hiding the report dialog is simply the window's visibility, set through the
        // native implementation.
        WPFDisplayWindowImpl_setVisible((WPFDisplayWindowImpl*)__this, bShowDialog);
    }

    internal static unsafe void SetReportFloating(WPFDisplayWindowReport* __this, [MarshalAs(UnmanagedType.U1)] bool inWantFloating)
    {
        var view = WPFDisplayWindowImpl_getAnalysisView((WPFDisplayWindowImpl*)__this);
        if (null != view)
        {
            // Floating state is stored only on the managed view; with no view the request is
            // ignored.
            view.IsFloating = inWantFloating;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsReportFloating(WPFDisplayWindowReport* __this)
    {
        var view = WPFDisplayWindowImpl_getAnalysisView((WPFDisplayWindowImpl*)__this);
        // Reports not floating whenever there is no view, so callers cannot tell a missing view
        // from a docked one.
        if (null != view) return view.IsFloating;
        return false;
    }

    // Native container storage ====================================================================

    internal static unsafe void ReleaseOxBuffer(NativeStd.NativeBlock24AC* __this)
    {
        DestroyNativeBlock24AC(__this);
    }

    internal static unsafe void ReleasePfBuffer(NativeStd.NativeBlock24Z* __this)
    {
        DestroyNativeBlock24Z(__this);
    }

    internal static unsafe void ReleaseOtBuffer(NativeStd.NativeBlock24A* __this)
    {
        DestroyNativeBlock24A(__this);
    }

    internal static unsafe void ReleasePjBuffer(NativeStd.NodeListA* __this)
    {
        // The same holder address is passed both as the list value and as its allocator, so the
        // node-freeing routine reads the list and its allocator from one object.
        FreeListNodesA((NativeStd.NodeListAValue*)__this, (NativeStd.NodeAllocatorA*)__this);
    }

    internal static unsafe void ReleasePkBuffer(NativeStd.NodeListB* __this)
    {
        FreeListNodesB((NativeStd.NodeListBValue*)__this, (NativeStd.NodeAllocatorB*)__this);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeRoutedEventHandle(AnalysisViewHandle* __this)
    {
        // The slot's first 8 bytes hold the value of `GCHandle.ToIntPtr`; `FromIntPtr` throws on
        // 0, so this must not run on a slot that was already freed.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        // Freeing releases the managed object to the garbage collector; zeroing the slot next
        // marks it empty so later readers see nothing is held.
        handle.Free();
        *(long*)__this = 0L;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe AnalysisViewHandle* AllocEmptyHandle(AnalysisViewHandle* __this)
    {
        *(long*)__this = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        return __this;
    }

    internal static unsafe void ReleaseNativeBlock16C(NativeStd.NativeBlock16C* __this)
    {
        DestroyNativeBlock16C((NativeStd.NativeBlock16CValue*)__this);
    }

    [SecuritySafeCritical]
    internal static unsafe RoutedEventArgs GetRoutedEventArgs(RoutedEventArgsHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        // The cast fails with an exception if the handle targets an object of another type; a null
        // target returns null.
        return (RoutedEventArgs)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeHostMenuHandle(RoutedEventArgsHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        handle.Free();
        *(long*)__this = 0L;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.Document GetDocumentFromHandle(DocumentHandle* __this)
    {
        // Reads the handle without changing it. The document stays owned by the slot, and the
        // caller gets only a reference.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        return (WinHost.Document)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.Document GetDocumentTarget(DocumentHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        return (WinHost.Document)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe DocumentHandle* SetDocumentHandleTarget(DocumentHandle* __this, WinHost.Document target)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        // Retargeting keeps the same handle, so the slot value stays the same and native code
        // holding it sees the new document.
        handle.Target = target;
        return __this;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeDocumentHandle(DocumentHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        handle.Free();
        *(long*)__this = 0L;
    }

    internal static unsafe void ReleaseStdBufferPu(NativeStd.NativeBufferHolder* __this)
    {
        // A zero slot means no buffer was ever allocated, so the allocator is called only for a
        // real storage address.
        ulong storage = (ulong)(*(long*)__this);
        if (storage != 0ul)
        {
            DeallocateNativeBuffer((NativeStd.NativeBufferAllocator*)__this, storage);
        }
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.WpfApp.PushAutomationFlags GetPushAutomationFlags(PushAutomationFlagsHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        return (WinHost.WpfApp.PushAutomationFlags)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreePushAutomationHandle(PushAutomationFlagsHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        handle.Free();
        *(long*)__this = 0L;
    }

    [SecuritySafeCritical]
    internal static unsafe Canvas GetCanvasFromHandle(CanvasHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        return (Canvas)handle.Target;
    }

    /// <summary>
    /// The engine's automation scope: the flags hold until its slot is cleared (SetPushAutomationFlags
    /// with null disposes the scope, which puts the previous flags back). The first push allocates
    /// the slot's handle; a later push first ends the scope held, so the new one saves the flags
    /// from before both and its own flags stay.
    /// </summary>
    internal static unsafe void PushAutomationFlags(PushAutomationFlagsHandle* __this, OleFlags flags)
    {
        if (*(long*)__this == 0)
            AllocEmptyHandle((AnalysisViewHandle*)__this);
        SetPushAutomationFlags((msclr.ProxyPb*)__this, null);
        SetPushAutomationFlags((msclr.ProxyPb*)__this, new WinHost.WpfApp.PushAutomationFlags(flags));
    }

    internal static unsafe void SetPushAutomationFlags(msclr.ProxyPb* __this, WinHost.WpfApp.PushAutomationFlags newPtr)
    {
        // Compares references, not values, so installing the object already held is a no-op and
        // does not dispose the object being kept.
        if (GetPushAutomationFlags((PushAutomationFlagsHandle*)__this) != newPtr)
        {
            WinHost.WpfApp.PushAutomationFlags current = GetPushAutomationFlags((PushAutomationFlagsHandle*)__this);
            if (current != null)
            {
                ((IDisposable)current).Dispose();
            }
            SetPushAutomationHandleTarget((PushAutomationFlagsHandle*)__this, newPtr);
        }
    }

    internal static unsafe void DeallocateUshortBuffer(NativeStd.UshortAllocator* __this, ushort* _Ptr, ulong _Count)
    {
        // Converts an element count to bytes at 2 bytes per `ushort`: 10 elements free 20 bytes.
        DeallocateSized(_Ptr, _Count * 2ul);
    }

    internal static unsafe void DeallocateDisplayWindowBuffer(NativeStd.DisplayWindowPtrAllocator* __this, DisplayWindow** _Ptr, ulong _Count)
    {
        // Each element is an 8-byte pointer, so 4 elements free 32 bytes.
        DeallocateSized(_Ptr, _Count * 8ul);
    }

    /// <summary>
    /// Stores the address of a newly allocated head node in the list's first slot; any previous
    /// head is overwritten, not freed here.
    /// </summary>
    internal static unsafe void ResetOxPointer(NativeStd.NodeListA* __this)
    {
        *(long*)__this = AllocateHeadNodeA((NativeStd.NodeAllocatorA*)__this);
    }

    internal static unsafe void ResetPkPointer(NativeStd.NodeListB* __this)
    {
        *(long*)__this = AllocateHeadNodeB((NativeStd.NodeAllocatorB*)__this);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe PushAutomationFlagsHandle* SetPushAutomationHandleTarget(PushAutomationFlagsHandle* __this, WinHost.WpfApp.PushAutomationFlags target)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        handle.Target = target;
        return __this;
    }

    internal static unsafe void ReleaseJlBuffer(JWindowRef* __this)
    {
        // The slot is cleared before the reference is released, so anything reached during the
        // release sees an empty slot rather than a reference being torn down.
        ulong current = (ulong)(*(long*)__this);
        if (current != 0ul)
        {
            *(long*)__this = 0L;
            ReleaseWindowRef(current);
        }
    }

    /// <summary>
    /// Releases any current reference first, then acquires a new one through the window's owner.
    /// Passing null leaves the slot at 0.
    /// </summary>
    internal static unsafe void ReplaceJlBuffer(JWindowRef* __this, JWindow* obj)
    {
        ulong current = (ulong)(*(long*)__this);
        if (current != 0ul)
        {
            *(long*)__this = 0L;
            ReleaseWindowRef(current);
        }
        if (obj != null)
        {
            JWindowOwner* owner = GetWindowOwner(obj);
            *(long*)__this = AcquireWindowRef(owner, obj);
        }
    }

    internal static unsafe void ReleaseQmBuffer(NativeOwnedRecord* __this)
    {
        DestroyNativeRecord(__this);
    }

    internal static unsafe void DestroyUshortRange(ushort* _First, ushort* _Last, NativeStd.UshortAllocator* _Al)
    {
    }

    internal static unsafe void DestroyDisplayWindowRange(DisplayWindow** _First, DisplayWindow** _Last, NativeStd.DisplayWindowPtrAllocator* _Al)
    {
    }

    /// <summary>
    /// Copies one 8-byte pointer value from `_Val` into `_Obj`; the list node itself is not
    /// touched.
    /// </summary>
    internal static unsafe void AssignPvPointer(NativeStd.ListNodeA** _Obj, NativeStd.ListNodeA** _Val)
    {
        *(long*)_Obj = *(long*)_Val;
    }

    internal static unsafe void AssignPxPointer(NativeStd.ListNodeB** _Obj, NativeStd.ListNodeB** _Val)
    {
        *(long*)_Obj = *(long*)_Val;
    }

    internal static unsafe void ReleaseQvBuffer(NativeStd.NativeBlock24ZOwnerPtr* __this)
    {
        // The slot holds the address of a separately allocated block; it is destroyed only when
        // nonzero.
        ulong storage = (ulong)(*(long*)__this);
        if (storage != 0ul)
        {
            DestroyNativeBlock24Z((NativeStd.NativeBlock24Z*)storage);
        }
    }

    internal static unsafe void DeallocateQwBuffer(NativeStd.StdBlockQw* __this, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        // Memory is returned only when `_Dealloc` is true, so the caller can destroy the contents
        // without freeing the object itself.
        if (_Dealloc)
        {
            delete(__this, 32ul);
        } // end if 
    }

    /// <summary>
    /// These size limits are fixed constants and do not depend on the instance passed in.
    /// </summary>
    internal static unsafe ulong GetOxMaxSize(NativeStd.NativeBlock24AC* __this)
    {
        return 9223372036854775807ul;
    }

    internal static unsafe ulong GetOtMaxSize(NativeStd.NativeBlock24A* __this)
    {
        return 2305843009213693951ul;
    }

    internal static unsafe ulong GetPfMaxSize(NativeStd.NativeBlock24Z* __this)
    {
        return 461168601842738790ul;
    }

    internal static unsafe ulong GetPjMaxSize(NativeStd.NodeListA* __this)
    {
        return 461168601842738790ul;
    }

    internal static unsafe ulong GetPkMaxSize(NativeStd.NodeListB* __this)
    {
        return 461168601842738790ul;
    }

    internal static unsafe void AssignUshortValue(ushort* _Obj, ushort* _Val)
    {
        *_Obj = *_Val;
    }

    internal static unsafe void AssignDisplayWindowPointer(DisplayWindow** _Obj, DisplayWindow** _Val)
    {
        *(long*)_Obj = *(long*)_Val;
    }

    internal static unsafe void DeallocatePvNodes(NativeStd.NodeAllocatorA* _Al, NativeStd.ListNodeA* _Ptr)
    {
        // Nodes are freed with a fixed byte size that does not depend on the node's contents.
        DeallocateSized(_Ptr, 40ul);
    }

    internal static unsafe void DeallocatePxNodes(NativeStd.NodeAllocatorB* _Al, NativeStd.ListNodeB* _Ptr)
    {
        DeallocateSized(_Ptr, 40ul);
    }

    internal static unsafe void DestroyRbStub(NativeStd.EmptyNativeBlock* __this)
    {
    }

    internal static unsafe void AssignPvPointerAlt(NativeStd.ListNodeA** _Obj, NativeStd.ListNodeA** _Val)
    {
        *(long*)_Obj = *(long*)_Val;
    }

    internal static unsafe void AssignPxPointerAlt(NativeStd.ListNodeB** _Obj, NativeStd.ListNodeB** _Val)
    {
        *(long*)_Obj = *(long*)_Val;
    }

    // Find options ==============================================================================

    internal static void SetDtFindOptionsEfg()
    {
        // Combines the flags, so the base options stay unchanged and only the derived value gains
        // case sensitivity.
        findOptionsWithCase = findOptionsBase | DtFindOptions.Case_Sensitive;
    }

    internal static unsafe void ReleaseGaBuffer(NativeStd.NativeMapBlock* __this)
    {
        DestroyNativeMapValue((NativeStd.NativeMapValue*)__this);
    }

    // HostServices =============================================================================

    internal static unsafe void RemoveAllRecentFiles(HostServices* __this)
    {
        RecentFiles.removeAll(true);
    }

    internal static unsafe void ReleaseJStringBuffer(OpaqueRecord168* __this)
    {
        ElroriaStringHeapFree((JString*)__this);
    }

    internal static unsafe void WindowMenuSnapshotStub(WindowMenuSnapshot* __this)
    {
    }

    internal static unsafe void SetFactoryDefaultAccelerators(HostServices* __this, GMenuCommandList* menuBarCommands, GMenuCommandList* menuCommands)
    {
        WinHost.WpfApp.Instance.setFactoryDefaultAccelerators(menuBarCommands, menuCommands);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RevertToFactoryDefaultMenus(HostServices* __this)
    {
        // Returns the window manager's result unchanged, with `false` always passed as its
        // argument.
        return WindowMgr.Instance.revertToFactoryDefaultMenus(false);
    }

    internal static unsafe void ReloadMenusAndToolbars(HostServices* __this)
    {
        WindowMgr.Instance.onReloadMenusAndToolbars();
    }

    internal static unsafe void OnPortableMenuDestroyed(HostServices* __this)
    {
        WindowMgr.Instance.onPortableMenuDestroyed();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ExpandPortableToolbarDefs(HostServices* __this, GMenuCommandList* pToolbarList)
    {
        // Always reports success; nothing from the expansion decides the return value.
        WinHost.ToolBars.expandPortableToolbarDefs(pToolbarList);
        return true;
    }

    internal static unsafe void ComboBoxMenuStreamStub(ComboBoxMenuStream* __this)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsBitmapValid(GMenuBitmapWPF* __this)
    {
        // Always returns true, whatever the state of the bitmap.
        return true;
    }

    internal static unsafe void ReleaseSgBuffer(NativeStd.MenuBitmapOwnerPtr* __this)
    {
        ulong storage = (ulong)(*(long*)__this);
        // A zero slot means no bitmap is owned; otherwise the deleter stored at the same holder
        // address frees it.
        if (storage != 0ul)
        {
            DeleteMenuBitmap((NativeStd.MenuBitmapDeleter*)__this, storage);
        }
    }

    internal static unsafe void ReleaseSiBuffer(NativeStd.NativeVectorA* __this)
    {
        DestroyNativeVectorA(__this);
    }

    internal static unsafe void ReleaseSkBuffer(NativeStd.NativeVectorB* __this)
    {
        DestroyNativeVectorB(__this);
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.View GetViewFromHandle(ViewHandle* __this)
    {
        // Reads the view from its handle without freeing or retargeting it.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        return (WinHost.View)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.View GetViewTarget(ViewHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        return (WinHost.View)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeViewHandle(ViewHandle* __this)
    {
        // After this the slot is 0, and calling any lookup on it would throw because `FromIntPtr`
        // rejects a zero value.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        handle.Free();
        *(long*)__this = 0L;
    }

    internal static unsafe void ReleaseSmBuffer(NativeStd.NativeMapValue* __this)
    {
        DestroyNativeMapValue(__this);
    }

    [SecuritySafeCritical]
    internal static unsafe IList<string> GetStringListFromHandle(StringListHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        // The target is cast to `IList<string>`; a null target yields null.
        return (IList<string>)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeStringListHandle(StringListHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        handle.Free();
        *(long*)__this = 0L;
    }

    internal static unsafe NativeStd.FloatHolder* ZeroFloatValue(NativeStd.FloatHolder* __this)
    {
        *(float*)__this = 0f;
        return __this;
    }

    internal static unsafe NativeStd.MenuBitmapPtr* MoveBitmapPointer(NativeStd.MenuBitmapPtr* __this, NativeStd.MenuBitmapOwnerPtr* _Right)
    {
        // Transfers ownership: the source slot is cleared before the destination receives the
        // pointer, so exactly one holder owns the bitmap afterward.
        GMenuBitmapWPF* bitmap = *(GMenuBitmapWPF**)_Right;
        *(long*)_Right = 0L;
        *(GMenuBitmapWPF**)__this = bitmap;
        return __this;
    }

    internal static unsafe void AssignTdPointer(NativeStd.ListNodeC** _Obj, NativeStd.ListNodeC** _Val)
    {
        *(long*)_Obj = *(long*)_Val;
    }

    internal static unsafe void ReleaseTeStub(NativeStd.EmptyNativeBlockB* __this)
    {
    }

    internal static unsafe ulong GetSkMaxSize(NativeStd.NativeVectorB* __this)
    {
        return 768614336404564650ul;
    }

    internal static unsafe void ReleaseClearGuard(NativeStd.NativeListC._Clear_guard* __this)
    {
        // A nonzero guard slot means the list still needs releasing; a guard already cleared
        // leaves it alone.
        ulong target = (ulong)(*(long*)__this);
        if (target != 0ul)
        {
            ReleaseGuardedList(target);
        }
    }

    internal static unsafe ulong GetSiMaxSize(NativeStd.NativeVectorA* __this)
    {
        return 2305843009213693951ul;
    }

    internal static unsafe void DeallocateStNodes(NativeStd.NodeAllocatorC* _Al, NativeStd.ListNodeC* _Ptr)
    {
        // This node kind is freed with a fixed 24-byte size, smaller than the 40 bytes used for
        // the other two node lists.
        DeallocateSized(_Ptr, 24ul);
    }

    internal static unsafe void AssignTdPointerAlt(NativeStd.ListNodeC** _Obj, NativeStd.ListNodeC** _Val)
    {
        *(long*)_Obj = *(long*)_Val;
    }

    internal static unsafe void ResetIhBuffer(NativeStd.NativeHashBlock* __this)
    {
        DestroyNativeHashValue((NativeStd.NativeHashValue*)__this);
    }

    internal static void SetDtFindOptionsEjd()
    {
        // Sets a separate pair of option fields from the one set by `SetDtFindOptionsEfg`, using
        // the same rule: base flags plus case sensitivity.
        dtFindOptionsWithCase = dtFindOptionsBase | DtFindOptions.Case_Sensitive;
    }

    // Converts an ARGB color into a 0x00BBGGRR value
    internal unsafe static uint SwapColorChannels(Gdiplus.Color* a)
    {
        // The alpha byte is read but dropped, so the result's top byte is always 0.
        uint argb = *(uint*)a;
        uint red = (argb >> 16) & 0xff;
        uint green = (argb >> 8) & 0xff;
        uint blue = argb & 0xff;
        // Example: ARGB 0xFF112233 gives red 0x11, green 0x22 and blue 0x33, which pack to
        // 0x00332211.
        return (green << 8) | red | (blue << 16);
    }

    // Custom menus ============================================================================

    internal static int NextCustomMenuId(HostMenuKind kind)
    {
        // An unrecognized kind returns -1 and leaves every counter unchanged.
        int id = -1;
        switch (kind)
        {
            case HostMenuKind.Menu:
                // Each kind numbers from its own base plus its current count. The first custom
                // menu gets 30838 and the count becomes 1; the second gets 30839.
                id = numCustomMenus + 30838;
                numCustomMenus = numCustomMenus + 1;
                break;
            case HostMenuKind.Toolbar:
                id = numCustomToolbars + 30337;
                numCustomToolbars = numCustomToolbars + 1;
                break;
            case HostMenuKind.PopupMenu:
                id = numCustomPopupMenus + 31339;
                numCustomPopupMenus = numCustomPopupMenus + 1;
                break;
            case HostMenuKind.Palette:
                id = numCustomPalettes + 31840;
                numCustomPalettes = numCustomPalettes + 1;
                break;
        }
        return id;
    }

    internal static void wpfDecrementNumberCustomMenusOfType(HostMenuKind mKind)
    {
        // Undoes one allocation for the given kind. If two menus are numbered 30838 and 30839 and
        // one is decremented, the next `NextCustomMenuId` call reissues 30839.
        switch (mKind)
        {
            case HostMenuKind.Menu:
                numCustomMenus = numCustomMenus - 1;
                break;
            case HostMenuKind.Toolbar:
                numCustomToolbars = numCustomToolbars - 1;
                break;
            case HostMenuKind.PopupMenu:
                numCustomPopupMenus = numCustomPopupMenus - 1;
                break;
            case HostMenuKind.Palette:
                numCustomPalettes = numCustomPalettes - 1;
                break;
        }
    }

    internal static unsafe void BeginDisableElroria(HostServices* __this)
    {
        // Calls to begin and end are forwarded separately, so the caller is responsible for
        // pairing each begin with an end.
        WindowMgr.Instance.beginDisableELRORIA();
    }

    internal static unsafe void EndDisableElroria(HostServices* __this)
    {
        WindowMgr.Instance.endDisableELRORIA();
    }

    internal static unsafe void SetEditState(HostServices* __this, WContext* pWC, EditCode code, [MarshalAs(UnmanagedType.U1)] bool enable)
    {
        // Both a null context and a context without a view are ignored silently.
        if (pWC != null)
        {
            var view = WPFWContext_getAnalysisView((WPFWContext*)pWC);
            if (null != view)
            {
                EditStates states = view.getEditStates();
                int value = (int)code;
                // Only codes from 1 to 107 are stored; any other code, or a view without edit
                // states, leaves the states unchanged.
                if (states != null && value >= 1 && value <= 107)
                {
                    states.@set(code, enable);
                }
            }
        }
    }

    internal static unsafe void ReleaseWindowClassIterator(NativeStd.WindowClassIteratorOwnerPtr* __this)
    {
        ulong storage = (ulong)(*(long*)__this);
        if (storage != 0ul)
        {
            WindowClassIterator* iterator = (WindowClassIterator*)storage;
            // The iterator is destroyed before its 32 bytes are freed, so its cleanup runs while
            // its memory is still valid.
            WindowClassIterator_destroy(iterator);
            delete(iterator, 32ul);
        }
    }

    internal static unsafe void ReleaseWPFPopupMenu(NativeStd.PopupMenuOwnerPtr* __this)
    {
        ulong storage = (ulong)(*(long*)__this);
        if (storage != 0ul)
        {
            WPFPopupMenu* menu = (WPFPopupMenu*)storage;
            // The native popup menu is destroyed first and its 176 bytes are freed afterward; a
            // zero slot skips both.
            WPFPopupMenu_destroy(menu);
            delete(menu, 176ul);
        }
    }

    internal static unsafe void SetContextMenuHandle(msclr.ProxyTr* __this, ContextMenu newPtr)
    {
        // The old menu is disposed only when a different object is installed, and only if it
        // implements `IDisposable`, since `as` yields null otherwise.
        if (GetContextMenuFromHandle((ContextMenuHandle*)__this) != newPtr)
        {
            IDisposable current = (object)GetContextMenuFromHandle((ContextMenuHandle*)__this) as IDisposable;
            if (current != null)
            {
                current.Dispose();
            }
            SetContextMenuHandleTarget((ContextMenuHandle*)__this, newPtr);
        }
    }

    internal static unsafe void SetSearchTextBoxHandle(msclr.ProxyTs* __this, SearchTextBox newPtr)
    {
        // Uses the same replace rule as the context menu: the old search box is disposed only when
        // a different object takes its place.
        if (GetSearchTextBoxFromHandle((SearchTextBoxHandle*)__this) != newPtr)
        {
            IDisposable current = (object)GetSearchTextBoxFromHandle((SearchTextBoxHandle*)__this) as IDisposable;
            if (current != null)
            {
                current.Dispose();
            }
            SetSearchTextBoxHandleTarget((SearchTextBoxHandle*)__this, newPtr);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsMenuHandleEmpty(msclr.ProxyHg* __this)
    {
        // Empty means the handle's target is null; the handle itself must still be allocated for
        // the lookup to succeed.
        return null == GetElroriaSubMenuFromHandle((ElroriaSubMenuHandle*)__this);
    }

    [SecuritySafeCritical]
    internal static unsafe WPFPopupMenu.delegate_proxy_type GetPopupProxyFromHandle(PopupProxyHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        // The target is the popup menu's delegate proxy; reading it does not keep anything alive
        // beyond the handle that already exists.
        return (WPFPopupMenu.delegate_proxy_type)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe WPFPopupMenu.delegate_proxy_type GetPopupProxyTarget(PopupProxyHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        return (WPFPopupMenu.delegate_proxy_type)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe PopupProxyHandle* SetPopupProxyTarget(PopupProxyHandle* __this, WPFPopupMenu.delegate_proxy_type target)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        // Changes only the target, so the slot keeps the same handle value.
        handle.Target = target;
        return __this;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreePopupProxyHandle(PopupProxyHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        // Zeroing the slot after `Free` marks the proxy handle as released.
        handle.Free();
        *(long*)__this = 0L;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe PopupProxyHandle* AllocPopupProxyHandle(PopupProxyHandle* __this)
    {
        *(long*)__this = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        return __this;
    }

    [SecuritySafeCritical]
    internal static unsafe ContextMenu GetContextMenuFromHandle(ContextMenuHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        return (ContextMenu)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ContextMenuHandle* SetContextMenuHandleTarget(ContextMenuHandle* __this, ContextMenu target)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        // Changes only the target, so the menu previously held is neither disposed nor freed here.
        handle.Target = target;
        return __this;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeContextMenuHandle(ContextMenuHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        // After `Free` the slot is zeroed so it is never read again as a live handle.
        handle.Free();
        *(long*)__this = 0L;
    }

    [SecuritySafeCritical]
    internal static unsafe SearchTextBox GetSearchTextBoxFromHandle(SearchTextBoxHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        return (SearchTextBox)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe SearchTextBoxHandle* SetSearchTextBoxHandleTarget(SearchTextBoxHandle* __this, SearchTextBox target)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        // Replacing the target without disposing is done by `SetSearchTextBoxHandle` before it
        // calls this.
        handle.Target = target;
        return __this;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeSearchTextBoxHandle(SearchTextBoxHandle* __this)
    {
        // After this the slot is 0 and must be reallocated before any lookup.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        handle.Free();
        *(long*)__this = 0L;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.ELRORIASubMenu GetElroriaSubMenuFromHandle(ElroriaSubMenuHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        return (WinHost.ELRORIASubMenu)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeElroriaSubMenuHandle(ElroriaSubMenuHandle* __this)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        handle.Free();
        *(long*)__this = 0L;
    }

    internal static unsafe void SetElroriaSubMenuHandle(msclr.ProxyHg* __this, WinHost.ELRORIASubMenu newPtr)
    {
        if (GetElroriaSubMenuFromHandle((ElroriaSubMenuHandle*)__this) != newPtr)
        {
            // The submenu handle follows the same replace rule: a different object causes the old
            // one to be disposed if it is `IDisposable`, then the handle is retargeted.
            IDisposable current = (object)GetElroriaSubMenuFromHandle((ElroriaSubMenuHandle*)__this) as IDisposable;
            if (current != null)
            {
                current.Dispose();
            }
            SetElroriaSubMenuHandleTarget((ElroriaSubMenuHandle*)__this, newPtr);
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ElroriaSubMenuHandle* SetElroriaSubMenuHandleTarget(ElroriaSubMenuHandle* __this, WinHost.ELRORIASubMenu target)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)__this));
        // The slot keeps the same handle value, so `IsMenuHandleEmpty` reflects the new target as
        // soon as this returns.
        handle.Target = target;
        return __this;
    }

} // end partial class
