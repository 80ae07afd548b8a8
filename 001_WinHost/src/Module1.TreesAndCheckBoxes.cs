/*
 * Connects native display, list and PDF-canvas structures to managed WPF, Telerik and
 * PDF-generator objects. Most helpers keep a managed reference in a GCHandle whose IntPtr sits as
 * a 64-bit value in the first eight bytes of a native slot. The Alloc helpers create that handle
 * with no target, Set or Assign retarget it, Get or Read fetch it, and Free releases it and zeroes
 * the slot, so each slot must be allocated before use and freed at most once. The Set…Handle
 * helpers dispose the old target before retargeting the same handle. Other methods pass WPF
 * events, size changes and teardown on to native routines, and size-checked allocators back native
 * arrays. DrawTextWithMode writes PDF text operators with per-glyph font fallback.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

internal partial class Module1
{
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsHostAvailable(WinHost.HostCheckBoxDisplay* display)
    {
        // Always reports true; the display pointer is never read.
        return true;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.HostRadioBoxDisplay.delegate_proxy_type GetHostProxy(RadioBoxDisplayProxySlot* slot)
    {
        // The first eight bytes of the slot hold a GCHandle stored as a 64-bit integer; it
        // must have been filled by AllocHostProxyHandle and not yet freed.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // The handle is allocated with a null target, so this cast yields null until SetHostProxy
        // has stored a proxy.
        return (WinHost.HostRadioBoxDisplay.delegate_proxy_type)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.HostRadioBoxDisplay.delegate_proxy_type ReadHostProxy(RadioBoxDisplayProxySlot* slot)
    {
        // Decodes the slot exactly as GetHostProxy does. After FreeHostProxy has zeroed the slot,
        // the IntPtr-to-GCHandle conversion throws InvalidOperationException.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        return (WinHost.HostRadioBoxDisplay.delegate_proxy_type)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RadioBoxDisplayProxySlot* SetHostProxy(RadioBoxDisplayProxySlot* slot, WinHost.HostRadioBoxDisplay.delegate_proxy_type proxy)
    {
        // Retargeting reuses the handle already in the slot, so the slot keeps its value and
        // native code holding the slot stays valid.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // The handle is a normal (strong) handle, so storing the proxy here keeps it alive until
        // the slot is freed or retargeted.
        handle.Target = proxy;
        return slot;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeHostProxy(RadioBoxDisplayProxySlot* slot)
    {
        // The handle must still be allocated. Freeing it lets the proxy be collected.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // The slot is zeroed after the free, so a second FreeHostProxy or a later read fails at
        // the conversion rather than reusing a released handle value.
        handle.Free();
        *(long*)slot = 0L;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.HostCheckBoxDisplay.delegate_proxy_type GetTreeProxy(CheckBoxDisplayProxySlot* slot)
    {
        // Same slot layout as the radio proxy: the first eight bytes hold the GCHandle. The result
        // is null until SetTreeProxy has run on a slot made by AllocTreeProxyHandle.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        return (WinHost.HostCheckBoxDisplay.delegate_proxy_type)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.HostCheckBoxDisplay.delegate_proxy_type ReadTreeProxy(CheckBoxDisplayProxySlot* slot)
    {
        // Decodes the slot exactly as GetTreeProxy does.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        return (WinHost.HostCheckBoxDisplay.delegate_proxy_type)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe CheckBoxDisplayProxySlot* SetTreeProxy(CheckBoxDisplayProxySlot* slot, WinHost.HostCheckBoxDisplay.delegate_proxy_type proxy)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Retargets the existing handle, so the slot value seen by native code does not change.
        handle.Target = proxy;
        return slot;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeTreeProxy(CheckBoxDisplayProxySlot* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Releases the handle. The slot is then zeroed so a repeated free or read fails at the
        // conversion.
        handle.Free();
        *(long*)slot = 0L;
    }

    [SecuritySafeCritical]
    internal static unsafe Grid GetGridTarget(NativeZephyr* holder)
    {
        // The holder's first eight bytes are the GCHandle. AssignGridTarget or SetGridHandle fill
        // its target, and the cast fails if another type was stored.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)holder);
        return (Grid)handle.Target;
    }

    internal static unsafe void OnToggleButtonFocusChanged(WinHost.HostCheckBoxDisplay* display, object sender, KeyboardFocusChangedEventArgs args)
    {
        // The `as` cast makes the handler ignore any sender that is not a ToggleButton.
        ToggleButton button = sender as ToggleButton;
        if (button != null)
        {
            // Turns input-method support on for the button each time keyboard focus changes on it.
            InputMethod.SetIsInputMethodEnabled(button, true);
        }
    }

    internal static unsafe void OnDisplayEnabledChanged(WinHost.HostCheckBoxDisplay* display, object sender, DependencyPropertyChangedEventArgs args)
    {
        // Acts only when the display becomes enabled, and only if it is active and not suppressed.
        // A change to disabled does nothing here.
        if ((bool)args.NewValue && IsDisplayActive((DisplayBox*)display) && !IsDisplaySuppressed((DisplayBox*)display))
        {
            RestoreDisplayEnabled((DisplayBox*)display);
        }
    }

    internal static unsafe void ApplyControlSize(WinHost.HostCheckBoxDisplay* display, eControlSize size)
    {
        // The generic control size is stored first, so UpdateCheckBoxSize works from the new
        // value.
        SetControlSize((ControlDisplay*)display, size);
        UpdateCheckBoxSize(display);
    }

    internal static unsafe void RefreshCheckBoxDisplay(WinHost.HostCheckBoxDisplay* display)
    {
        // The native check-box state is updated before SyncCheckBoxControl copies it onto the WPF
        // control.
        UpdateCheckBoxDisplay((CheckBoxDisplay*)display);
        SyncCheckBoxControl(display);
    }

    internal static unsafe void OnRadioToggleFocusChanged(WinHost.HostRadioBoxDisplay* display, object sender, KeyboardFocusChangedEventArgs args)
    {
        // Same as the check-box handler: input methods are enabled on any ToggleButton sender
        // whenever its focus changes.
        ToggleButton button = sender as ToggleButton;
        if (button != null)
        {
            InputMethod.SetIsInputMethodEnabled(button, true);
        }
    }

    internal static unsafe void OnRadioEnabledChanged(WinHost.HostRadioBoxDisplay* display, object sender, DependencyPropertyChangedEventArgs args)
    {
        // Restores the enabled state only on a change to enabled while the display is active and
        // not suppressed.
        if ((bool)args.NewValue && IsDisplayActive((DisplayBox*)display) && !IsDisplaySuppressed((DisplayBox*)display))
        {
            RestoreDisplayEnabled((DisplayBox*)display);
        }
    }

    internal static unsafe void ApplyRadioControlSize(WinHost.HostRadioBoxDisplay* display, eControlSize size)
    {
        // Sets the shared control size before the radio-specific resize reads it.
        SetControlSize((ControlDisplay*)display, size);
        UpdateRadioBoxSize(display);
    }

    internal static unsafe void RefreshRadioBoxDisplay(WinHost.HostRadioBoxDisplay* display)
    {
        // Native radio state is refreshed first, then mirrored to the WPF control.
        UpdateRadioBoxDisplay((RadioBoxDisplay*)display);
        SyncRadioBoxControl(display);
    }

    internal static unsafe void CopyRangeToIterators(NativeLayouts.NodeList* list)
    {
        // The same list pointer is passed both as the list value and as its allocator.
        TidyNodeList((NativeLayouts.NodeListValue*)list, (NativeLayouts.NodeListAllocator*)list);
    }

    [SecuritySafeCritical]
    internal static unsafe Border GetBorderTarget(NativeUpland* holder)
    {
        // The holder's first eight bytes are the GCHandle for a Border. The result is null while
        // no border has been assigned.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)holder);
        return (Border)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeBorderHandle(NativeUpland* holder)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)holder);
        // Releases the Border handle and then zeroes the holder so a repeated free fails at the
        // conversion.
        handle.Free();
        *(long*)holder = 0L;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeGridHandle(NativeZephyr* holder)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)holder);
        // Same release-then-zero order as the Border holder.
        handle.Free();
        *(long*)holder = 0L;
    }

    internal static unsafe void ReleaseContainerBase(NativeLayouts.ContainerHolder* holder)
    {
        // Tears down the container through its base layout.
        ReleaseContainerProxy((NativeLayouts.ContainerBase*)holder);
    }

    internal static unsafe void ReleaseNodeBuffer(NativeLayouts.NodeBuffer* buffer)
    {
        // Node buffers share the container base, so they are released through the same routine.
        ReleaseContainerProxy((NativeLayouts.ContainerBase*)buffer);
    }

    internal static unsafe void SetBorderHandle(msclr.AutoBorderHandle* holder, Border newBorder)
    {
        // The current target is read through the holder's GCHandle, so the holder must already
        // hold an allocated handle.
        Border current = GetBorderTarget((NativeUpland*)holder);
        // If the same Border is assigned again, nothing happens and it is not disposed.
        if (current != newBorder)
        {
            if (current != null)
            {
                // The old Border is disposed only if it implements IDisposable. Otherwise it is
                // simply dropped from the handle.
                IDisposable disposable = current as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            // Retargets the existing handle, so the holder keeps its value. Passing null empties
            // it without freeing the handle.
            AssignBorderTarget((NativeUpland*)holder, newBorder);
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe NativeUpland* AssignBorderTarget(NativeUpland* holder, Border border)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)holder);
        // The handle is strong, so the border stays reachable from native code until it is
        // retargeted or freed.
        handle.Target = border;
        return holder;
    }

    internal static unsafe void ForwardCheckBoxDisplay(WinHost.HostCheckBoxDisplay* target, HostOnly* hostOnly, CheckBoxDisplay* display)
    {
        // The HostOnly value is copied out of its pointer and passed on together with the display.
        InvokeCheckBoxAction(target, *hostOnly, display);
    }

    internal static unsafe void ForwardRadioBoxDisplay(WinHost.HostRadioBoxDisplay* target, HostOnly* hostOnly, RadioBoxDisplay* display)
    {
        // As with the check-box forwarder, the HostOnly value is dereferenced and passed on with
        // the radio display.
        InvokeRadioBoxAction(target, *hostOnly, display);
    }

    internal static unsafe NativeLayouts.NodeListNode* AllocateNodeArray40(NativeLayouts.NodeListAllocator* allocator, ulong count)
    {
        // 461168601842738790 is the largest count whose size times 40 still fits in 64 bits (2^64
        // ÷ 40 ≈ 461168601842738790.4). Larger counts are rejected before the multiplication could
        // wrap.
        if (count > 461168601842738790ul)
        {
            ThrowBadArrayLength();
        }
        // Example: 100 nodes are 4000 bytes and go to OperatorNew, while 103 nodes are 4120 bytes
        // and reach the 4096-byte threshold for AllocateAligned.
        ulong size = count * 40ul;
        void* memory;
        if (size >= 4096ul)
        {
            memory = AllocateAligned(size);
        }
        else if (size != 0ul)
        {
            memory = OperatorNew(size);
        }
        else
        {
            // A zero count allocates nothing and returns a null array.
            memory = null;
        }
        return (NativeLayouts.NodeListNode*)memory;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and stores its IntPtr in the slot's first
    /// eight bytes. Every Get, Set and Free for this slot decodes that value, so this call must
    /// come first.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe RadioBoxDisplayProxySlot* AllocHostProxyHandle(RadioBoxDisplayProxySlot* slot)
    {
        *(long*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        return slot;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe CheckBoxDisplayProxySlot* AllocTreeProxyHandle(CheckBoxDisplayProxySlot* slot)
    {
        *(long*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        // Same layout as the radio proxy slot: the new handle starts with a null target.
        return slot;
    }

    internal static unsafe void SetGridHandle(msclr.AutoGridHandle* holder, Grid newGrid)
    {
        // Reads the grid now held by the holder's handle. The handle must already be allocated.
        Grid current = GetGridTarget((NativeZephyr*)holder);
        // Assigning the grid the holder already has is a no-op, so it is not disposed.
        if (current != newGrid)
        {
            if (current != null)
            {
                // Only a previous grid that implements IDisposable is disposed before it is
                // replaced.
                IDisposable disposable = current as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            // Points the same handle at the new grid. Null clears the target and keeps the handle.
            AssignGridTarget((NativeZephyr*)holder, newGrid);
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe NativeZephyr* AssignGridTarget(NativeZephyr* holder, Grid grid)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)holder);
        // Changes only the handle's target, not the holder's stored value.
        handle.Target = grid;
        return holder;
    }

    internal static void SetDefaultFindOptions2()
    {
        // Derives the second option set from DefaultFindOptions with the Recursive flag added. It
        // must run after DefaultFindOptions is set, or it captures the earlier value.
        DefaultFindOptions2 = DefaultFindOptions | DtFindOptions.Recursive;
    }

    internal static unsafe void RegisterAtExitHandler()
    {
        // Passes AtExitHandler's address to _atexit_m, which registers it to run at exit.
        _atexit_m((delegate*<void>)&AtExitHandler);
    }

    internal static unsafe void DispatchTextIfValid(WinHost.HostServices* services, DisplayWindow* dw, NativePoint16* boundary, JString* text)
    {
        // Both checks must pass: a null string and an empty string are each skipped, and only text
        // with content is shown.
        if (!IsNullString(text) && !IsEmptyString(text))
        {
            ShowTextInBoundary(GetTextDisplayService(), dw, boundary, text);
        }
    }

    internal static unsafe void FlushHostServices(WinHost.HostServices* services)
    {
        // Forwards to FlushPendingHostServices; the services pointer is not read.
        FlushPendingHostServices();
    }

    internal static void ForwardPointHandler(NativeIndexBlock point)
    {
        // Passes the point block by value to HandlePoint.
        HandlePoint(point);
    }

    internal static unsafe void ReplaceTimer(NativeLayouts.NativeBlock8_48* holder, ToolTipTimer* timer)
    {
        // The new timer is stored before the old one is torn down, so the holder never points at a
        // timer being destroyed.
        ToolTipTimer* previous = *(ToolTipTimer**)holder;
        *(ToolTipTimer**)holder = timer;
        if (previous != null)
        {
            // Runs the old timer's teardown and then releases its 88-byte block. A null previous
            // timer is skipped.
            DestroyToolTipTimer(previous);
            OperatorDelete(previous, 88ul);
        }
    }

    [SecuritySafeCritical]
    internal static unsafe ToolTipTimer.delegate_proxy_type GetTooltipProxy(ToolTipTimerProxySlot* slot)
    {
        // The tooltip proxy slot uses the same layout: its first eight bytes hold a GCHandle whose
        // target is null until SetTooltipProxy runs.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        return (ToolTipTimer.delegate_proxy_type)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe ToolTipTimer.delegate_proxy_type ReadTooltipProxy(ToolTipTimerProxySlot* slot)
    {
        // Decodes the slot exactly as GetTooltipProxy does.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        return (ToolTipTimer.delegate_proxy_type)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ToolTipTimerProxySlot* SetTooltipProxy(ToolTipTimerProxySlot* slot, ToolTipTimer.delegate_proxy_type proxy)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Retargets the existing handle, so native code holding the slot sees the new proxy
        // through the same value.
        handle.Target = proxy;
        return slot;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeTooltipProxy(ToolTipTimerProxySlot* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Frees the handle. The slot is then zeroed so a later read or free fails at the
        // conversion.
        handle.Free();
        *(long*)slot = 0L;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe ToolTipTimerProxySlot* AllocTooltipProxy(ToolTipTimerProxySlot* slot)
    {
        *(long*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        // Stores a new target-less handle in the slot. This must come before any Get, Set or Free
        // on it.
        return slot;
    }

    internal static unsafe void DisposeTimerState(HandleBlock8D* state)
    {
        // Hands the state block to ReleaseTimerState.
        ReleaseTimerState(state);
    }

    internal static unsafe void NoOpTimerCallback(TimerCallbackBase* callback)
    {
    }

    internal static unsafe void ReleaseHandleValue(NativeBasin* basin)
    {
        // A zero value means nothing is held, so the call does nothing.
        ulong value = *(ulong*)basin;
        if (value != 0ul)
        {
            *(long*)basin = 0L;
            // The slot is zeroed before the handle is released, so anything that reads the slot
            // during or after the release sees zero and does not release it twice.
            ReleaseHandle(value);
        }
    }

    internal static void SetSecondaryFindOptions2()
    {
        // Derived from SecondaryFindOptions with Recursive added, so it must run after
        // SecondaryFindOptions is set.
        SecondaryFindOptions2 = SecondaryFindOptions | DtFindOptions.Recursive;
    }

    internal static unsafe void NoOpTreeDisplayUpdate(WinHost.HostTreeDisplay* display)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTreeDisplayReady(WinHost.HostTreeDisplay* display)
    {
        // Always reports ready; the display is not read.
        return true;
    }

    internal static unsafe void ReleaseNodeContainer(NativeLayouts.TreeModelList* list)
    {
        // Treats the list as its node block and destroys those nodes.
        DestroyTreeModelNodes((NativeLayouts.TreeModelNodes*)list);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasPortableTreeNodes(WinHost.HostTreeDisplayModel* model)
    {
        // Reinterprets the host model as a portable tree model and reports whether it has nodes.
        return HasTreeNodes((PortableTreeModel*)model);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CanExpandPortableTree(WinHost.HostTreeDisplayModel* model)
    {
        // Uses the same cast and defers to CanExpandTree.
        return CanExpandTree((PortableTreeModel*)model);
    }

    internal static unsafe void ReleaseTreeNodeRange(NativeLayouts.TreeNodeList* list)
    {
        // The same list pointer is passed both as the list value and as its allocator.
        TidyTreeNodeList((NativeLayouts.TreeNodeListValue*)list, (NativeLayouts.TreeNodeAllocator*)list);
    }

    internal static unsafe void OnTreeContextMenu(WinHost.HostTreeDisplay* display, object sender, ContextMenuEventArgs args)
    {
        // Marking the event handled suppresses WPF's default context-menu handling, so only
        // OpenTreeContextMenu acts.
        args.Handled = true;
        // WPF reports both cursor coordinates as -1 when the menu is raised from the keyboard. Any
        // other pair is a mouse position.
        bool fromKeyboard = args.CursorLeft == -1d && args.CursorTop == -1d;
        OpenTreeContextMenu(display, fromKeyboard, args.OriginalSource, new Point(args.CursorLeft, args.CursorTop));
    }

    internal static unsafe void ClearDragData(WinHost.TreeDragClosure* closure, Telerik.Windows.DragDrop.DragInitializeEventArgs args)
    {
        // Clearing both the data and the visual leaves the drag with nothing to carry or show.
        args.Data = null;
        args.DragVisual = null;
    }

    internal static unsafe void NoOpContentFrameAttach(WinHost.HostTreeDisplay* display, DisplayContext* dsc, NativePoint16* contentFrame)
    {
    }

    internal static unsafe void UpdateDisplayOffset(WinHost.HostTreeDisplay* display, NativeIndexBlock* offset)
    {
        // Passes the offset on through the display's DisplayBox layout.
        SetDisplayOffset((DisplayBox*)display, offset);
    }

    internal static unsafe void ParseTreeStream(WinHost.HostTreeDisplay* display, WordStream* ws, ParseState* ps)
    {
        // The host display pointer is reused as the native TreeDisplay for parsing.
        ParseTreeDisplay((TreeDisplay*)display, ws, ps);
    }

    internal static unsafe WinHost.HostTreeDisplayViewModel FindTreeViewModel(WinHost.HostTreeDisplay* display, FrameworkElement element)
    {
        WinHost.HostTreeDisplayViewModel viewModel = null;
        // Walks up the visual tree from the element. The walk stops at the root, whose parent is
        // null.
        for (DependencyObject hit = element; hit != null; hit = VisualTreeHelper.GetParent(hit))
        {
            // The innermost RadTreeViewItem ancestor wins, which matters for nested items.
            if (typeof(Telerik.Windows.Controls.RadTreeViewItem).IsInstanceOfType(hit))
            {
                Telerik.Windows.Controls.RadTreeViewItem item = hit as Telerik.Windows.Controls.RadTreeViewItem;
                if (item != null)
                {
                    // The result is null if the item's DataContext is not a
                    // HostTreeDisplayViewModel.
                    viewModel = item.DataContext as WinHost.HostTreeDisplayViewModel;
                }
                // The loop stops at the first item even when no view model was found, so outer
                // items are never checked.
                break;
            }
        }
        return viewModel;
    }

    internal static unsafe void ApplyTreeControlSize(WinHost.HostTreeDisplay* display, eControlSize size)
    {
        // Stores the shared size before UpdateTreeSize resizes the tree.
        SetControlSize((ControlDisplay*)display, size);
        UpdateTreeSize(display);
    }

    internal static unsafe void ReleaseModifierKeyBuffer(NativeLayouts.NativeBlock8_56* block)
    {
        // The block's first field points to the helper, and null means there is nothing to
        // restore.
        WinHost.SetModifierKeyHelper* helper = *(WinHost.SetModifierKeyHelper**)block;
        if (helper != null)
        {
            // The helper's first two bytes hold the saved modifier-key state, which is restored
            // before the 2-byte helper is freed.
            RestoreModifierKeys(*(ushort*)helper);
            OperatorDelete(helper, 2ul);
        }
    }

    [SecuritySafeCritical]
    internal static unsafe Telerik.Windows.DragDrop.DragVisual GetDragVisual(DragVisualSlot* slot)
    {
        // The drag-visual slot's first eight bytes hold a GCHandle. The target is null until
        // SetDragVisual stores one.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        return (Telerik.Windows.DragDrop.DragVisual)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe Telerik.Windows.DragDrop.DragVisual ReadDragVisual(DragVisualSlot* slot)
    {
        // Decodes the slot exactly as GetDragVisual does.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        return (Telerik.Windows.DragDrop.DragVisual)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe DragVisualSlot* SetDragVisual(DragVisualSlot* slot, Telerik.Windows.DragDrop.DragVisual visual)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Retargets the existing handle, so the slot value stays the same.
        handle.Target = visual;
        return slot;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeDragVisual(DragVisualSlot* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Releases the handle and then zeroes the slot so a repeated free fails at the conversion.
        handle.Free();
        *(long*)slot = 0L;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe DragVisualSlot* AllocDragVisual(DragVisualSlot* slot)
    {
        *(long*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        // Stores a new target-less handle. This must precede any Get, Set or Free on the slot.
        return slot;
    }

    internal static unsafe void DestroyAbeContainer(NativeLayouts.NativeBlock24_90* block)
    {
        // Hands the block to TidyBlock24_90.
        TidyBlock24_90(block);
    }

    internal static unsafe void DestroyAbdContainer(NativeLayouts.NativeBlock24_76* block)
    {
        // Hands the block to TidyBlock24_76.
        TidyBlock24_76(block);
    }

    internal static unsafe void DestroyAbqNodes(NativeLayouts.TreeModelNodes* nodes)
    {
        // Destroys the nodes directly through DestroyTreeModelNodes.
        DestroyTreeModelNodes(nodes);
    }

    internal static unsafe void ReleaseAbfBuffer(NativeLayouts.TreeModelEntry* entry)
    {
        // Releases the entry through its base layout.
        ReleaseTreeModelEntry((NativeLayouts.TreeModelEntryBase*)entry);
    }

    internal static unsafe NativeLayouts.TreeNodeListIterator* InitIteratorNode(NativeLayouts.TreeNodeListIterator* iterator, NativeLayouts.TreeNodeListNode* node, NativeLayouts.TreeNodeListValue* list)
    {
        *(NativeLayouts.TreeNodeListNode**)iterator = node;
        // Only the node pointer is stored; the list argument is not read.
        return iterator;
    }

    internal static unsafe NativeLayouts.TreeModelPointerIterator* InitIteratorArg(NativeLayouts.TreeModelPointerIterator* iterator, TreeModelInterface** argument, NativeLayouts._Container_base0* vector)
    {
        *(TreeModelInterface***)iterator = argument;
        // Stores the element pointer as the iterator's only field; the vector is not read.
        return iterator;
    }

    internal static unsafe NativeLayouts.TreeModelEntryIterator* InitIteratorVector(NativeLayouts.TreeModelEntryIterator* iterator, NativeLayouts.TreeModelEntry* argument, NativeLayouts._Container_base0* vector)
    {
        *(NativeLayouts.TreeModelEntry**)iterator = argument;
        // Same pattern: the entry pointer becomes the iterator's position, and the vector is
        // ignored.
        return iterator;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.CSharp.ELRORIARadTreeView GetTreeViewTarget(RadTreeViewSlot* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // The tree-view slot's first eight bytes hold the GCHandle, so the cast fails if anything
        // other than this tree view was stored.
        return (WinHost.CSharp.ELRORIARadTreeView)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeTreeViewHandle(RadTreeViewSlot* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Frees the tree-view handle and zeroes the slot.
        handle.Free();
        *(long*)slot = 0L;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.RootViewModel<WinHost.HostTreeDisplayViewModel> GetRootViewModel(RootViewModelSlot* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Decodes the root-view-model GCHandle from the slot's first eight bytes.
        return (WinHost.RootViewModel<WinHost.HostTreeDisplayViewModel>)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeRootViewModelHandle(RootViewModelSlot* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Frees the handle and zeroes the slot so a repeated free fails at the conversion.
        handle.Free();
        *(long*)slot = 0L;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.HostTreeDisplay.delegate_proxy_type GetHostTreeProxy(TreeDisplayProxySlot* slot)
    {
        // The tree-display proxy slot holds a GCHandle whose target is null until SetHostTreeProxy
        // runs.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        return (WinHost.HostTreeDisplay.delegate_proxy_type)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.HostTreeDisplay.delegate_proxy_type ReadHostTreeProxy(TreeDisplayProxySlot* slot)
    {
        // Decodes the slot exactly as GetHostTreeProxy does.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        return (WinHost.HostTreeDisplay.delegate_proxy_type)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe TreeDisplayProxySlot* SetHostTreeProxy(TreeDisplayProxySlot* slot, WinHost.HostTreeDisplay.delegate_proxy_type proxy)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Retargets the handle in place, so the slot value native code holds stays valid.
        handle.Target = proxy;
        return slot;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeHostTreeProxy(TreeDisplayProxySlot* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Releases the handle and then zeroes the slot.
        handle.Free();
        *(long*)slot = 0L;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe TreeDisplayProxySlot* AllocHostTreeProxy(TreeDisplayProxySlot* slot)
    {
        *(long*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
        // Stores a target-less handle. This must run before any other access to the slot.
        return slot;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.HostTreeDisplayViewModel GetTreeViewModelTarget(TreeDisplayViewModelSlot* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Decodes the view-model GCHandle from the slot's first eight bytes.
        return (WinHost.HostTreeDisplayViewModel)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeTreeViewModelHandle(TreeDisplayViewModelSlot* slot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Frees the view-model handle and zeroes the slot.
        handle.Free();
        *(long*)slot = 0L;
    }

    internal static unsafe void SetTreeViewHandle(msclr.AutoTreeViewHandle* holder, WinHost.CSharp.ELRORIARadTreeView newTreeView)
    {
        // Reads the current tree view through the holder's handle, which must already be
        // allocated.
        WinHost.CSharp.ELRORIARadTreeView current = GetTreeViewTarget((RadTreeViewSlot*)holder);
        // Reassigning the same tree view does nothing and does not dispose it.
        if (current != newTreeView)
        {
            if (current != null)
            {
                // The old tree view is disposed only if it implements IDisposable.
                IDisposable disposable = current as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            // Retargets the handle. Null empties it but keeps the handle allocated.
            AssignTreeViewTarget((RadTreeViewSlot*)holder, newTreeView);
        }
    }

    internal static unsafe void SetRootViewModelHandle(msclr.AutoRootViewModelHandle* holder, WinHost.RootViewModel<WinHost.HostTreeDisplayViewModel> newModel)
    {
        // Reads the current root view model through the holder's handle.
        WinHost.RootViewModel<WinHost.HostTreeDisplayViewModel> current = GetRootViewModel((RootViewModelSlot*)holder);
        if (current != newModel)
        {
            // Unlike the Border, Grid and tree-view setters, this casts straight to IDisposable,
            // so a model that is not IDisposable makes the cast throw InvalidCastException before
            // retargeting.
            if (current != null)
            {
                ((IDisposable)current).Dispose();
            }
            // The new model is stored only after the old one has been disposed.
            AssignRootViewModel((RootViewModelSlot*)holder, newModel);
        }
    }

    internal static unsafe void AssignIsoValue(NativeLayouts.TreeNodeListHolder* holder)
    {
        *(void**)holder = CreateTreeNodeListHead((NativeLayouts.TreeNodeAllocator*)holder);
    }

    /// <summary>
    /// Replaces the tree view model with the same order as the root view model: the old one is
    /// disposed, then the handle is retargeted.
    /// </summary>
    internal static unsafe void SetTreeViewModelHandle(msclr.AutoTreeViewModelHandle* holder, WinHost.HostTreeDisplayViewModel newModel)
    {
        WinHost.HostTreeDisplayViewModel current = GetTreeViewModelTarget((TreeDisplayViewModelSlot*)holder);
        if (current != newModel)
        {
            // The direct IDisposable cast throws InvalidCastException if the current model does
            // not implement it.
            if (current != null)
            {
                ((IDisposable)current).Dispose();
            }
            AssignTreeViewModelTarget((TreeDisplayViewModelSlot*)holder, newModel);
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RadTreeViewSlot* AssignTreeViewTarget(RadTreeViewSlot* slot, WinHost.CSharp.ELRORIARadTreeView treeView)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Changes only the handle's target, not the slot.
        handle.Target = treeView;
        return slot;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe RootViewModelSlot* AssignRootViewModel(RootViewModelSlot* slot, WinHost.RootViewModel<WinHost.HostTreeDisplayViewModel> model)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Retargets the root-model handle in place.
        handle.Target = model;
        return slot;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe TreeDisplayViewModelSlot* AssignTreeViewModelTarget(TreeDisplayViewModelSlot* slot, WinHost.HostTreeDisplayViewModel model)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)slot);
        // Retargets the view-model handle in place.
        handle.Target = model;
        return slot;
    }

    internal static unsafe void NoOpDestroyRange(TreeModelInterface** first, TreeModelInterface** last, NativeLayouts.TreeModelPointerAllocator* allocator)
    {
    }

    internal static unsafe void DestroyAcfContainer(NativeLayouts.NativeListA* list)
    {
        // Both list layouts are tidied through the same base routine.
        TidyNativeList((NativeLayouts.NativeListBase*)list);
    }

    internal static unsafe NativeLayouts.TreeNodeListNode* AllocateTreeNodes48(NativeLayouts.TreeNodeAllocator* allocator, ulong count)
    {
        // 384307168202282325 × 48 = 18446744073709551600, the largest multiple of 48 that fits in
        // 64 bits, so larger counts are rejected before the size can wrap.
        if (count > 384307168202282325ul)
        {
            ThrowBadArrayLength();
        }
        // Example: 85 nodes are 4080 bytes and use OperatorNew, while 86 nodes are 4128 bytes and
        // use AllocateAligned.
        ulong size = count * 48ul;
        void* memory;
        if (size >= 4096ul)
        {
            memory = AllocateAligned(size);
        }
        else if (size != 0ul)
        {
            memory = OperatorNew(size);
        }
        else
        {
            // A zero count returns null without allocating.
            memory = null;
        }
        return (NativeLayouts.TreeNodeListNode*)memory;
    }

    internal static unsafe void DestroyAckContainer(NativeLayouts.NativeListB* list)
    {
        // Uses the same base tidy as the other native list.
        TidyNativeList((NativeLayouts.NativeListBase*)list);
    }

    internal static unsafe void DeleteAcoBuffer(NativeLayouts.ScalarBlock16* block, [MarshalAs(UnmanagedType.U1)] bool deallocate)
    {
        // The block is freed, as 16 bytes, only when deallocate is true. Otherwise the call does
        // nothing.
        if (deallocate)
        {
            OperatorDelete(block, 16ul);
        }
    }

    internal static unsafe NativeLayouts.TreeModelEntry* AllocateBytes16(NativeLayouts.TreeModelEntryAllocator* allocator, ulong count)
    {
        // 1152921504606846975 is 2^60 − 1, so count × 16 is at most 2^64 − 16 and cannot wrap.
        if (count > 1152921504606846975ul)
        {
            ThrowBadArrayLength();
        }
        // Example: 255 entries are 4080 bytes and use OperatorNew, while 256 entries are 4096
        // bytes and use AllocateAligned.
        ulong size = count * 16ul;
        void* memory;
        if (size >= 4096ul)
        {
            memory = AllocateAligned(size);
        }
        else if (size != 0ul)
        {
            memory = OperatorNew(size);
        }
        else
        {
            memory = null;
        }
        return (NativeLayouts.TreeModelEntry*)memory;
    }

    internal static unsafe TreeModelInterface** AllocatePointerArray8(NativeLayouts.TreeModelPointerAllocator* allocator, ulong count)
    {
        // 2305843009213693951 is 2^61 − 1, so count × 8 is at most 2^64 − 8 and cannot wrap.
        if (count > 2305843009213693951ul)
        {
            ThrowBadArrayLength();
        }
        // Example: 511 pointers are 4088 bytes and use OperatorNew, while 512 pointers are 4096
        // bytes and use AllocateAligned.
        ulong size = count * 8ul;
        void* memory;
        if (size >= 4096ul)
        {
            memory = AllocateAligned(size);
        }
        else if (size != 0ul)
        {
            memory = OperatorNew(size);
        }
        else
        {
            memory = null;
        }
        return (TreeModelInterface**)memory;
    }

    internal static unsafe void ForwardHostBoolFlag(WinHost.HostTreeDisplay* target, HostOnly* hostOnly, bool* flag)
    {
        // The flag is read as a raw byte, so any nonzero byte counts as true.
        InvokeHostTreeAction(target, *hostOnly, *(byte*)flag != 0);
    }

    internal static unsafe void ForwardTreeDisplay(WinHost.HostTreeDisplay* target, HostOnly* hostOnly, TreeDisplay* display)
    {
        // Dereferences the HostOnly value and forwards it with the tree display.
        InvokeHostTreeAction(target, *hostOnly, display);
    }

    internal static void SetTertiaryFindOptions()
    {
        // Derived from TertiaryFindOptions with Recursive added, so it must run after that value
        // is set.
        TertiaryFindOptions2 = TertiaryFindOptions | DtFindOptions.Recursive;
    }

    internal static unsafe void DestroyAcwContainer(NativeLayouts.NativeBlock40_20* block)
    {
        // Tidies the block through its base layout.
        TidyNativeBlock40((NativeLayouts.NativeBlockBase*)block);
    }

    internal static unsafe void DrawTextNormal(PdfGCanvas* canvas, JStringView text, double x, double y, EHorizontalJustify hAlignment, EVerticalJustify vAlignment)
    {
        // Forwards to DrawTextWithMode in Normal mode, which fills the text.
        DrawTextWithMode(canvas, text, x, y, hAlignment, vAlignment, GARRETRA.Pdf.Generator.PdfDocument.TextMode.Normal);
    }

    internal static unsafe void DrawTextAlternate(PdfGCanvas* canvas, JStringView text, double x, double y, EHorizontalJustify hAlignment, EVerticalJustify vAlignment)
    {
        // Forwards in Alternate mode, which writes render mode 3.
        DrawTextWithMode(canvas, text, x, y, hAlignment, vAlignment, GARRETRA.Pdf.Generator.PdfDocument.TextMode.Alternate);
    }

    /// <summary>
    /// Draws the text in the canvas's font on its last page, at (x, y) in the page's 96-dpi,
    /// y-down units, aligned to that point by the two justifications; a run of characters the font
    /// lacks is drawn in the fallback font that shaped it. Normal text is filled;
    /// Alternate text is invisible (PDF text render mode 3): it is found and copied, not seen.
    /// </summary>
    internal static unsafe void DrawTextWithMode(PdfGCanvas* canvas, JStringView text, double x, double y, EHorizontalJustify hAlignment, EVerticalJustify vAlignment, GARRETRA.Pdf.Generator.PdfDocument.TextMode mode)
    {
        // Fetches the managed document and font through the canvas's GCHandle-backed fields.
        GARRETRA.Pdf.Generator.PdfDocument doc = GetPdfDocumentHandle((afv*)&canvas->m_Document);
        GARRETRA.Pdf.Generator.Font font = GetFontHandle(&canvas->m_Font);
        // The PDF font is looked up by the canvas font's name, italic and bold flags. Its metrics
        // drive shaping, sizing and alignment.
        GARRETRA.Pdf.Generator.PdfType0Font pdfFont = doc.GetFont(font.Name, font.Italic, font.Bold);
        GARRETRA.Pdf.Generator.FontInfo fontInfo = pdfFont.FontInfo;
        // Shaping splits the text into glyph clusters, each carrying the FontInfo that shaped it
        // and one or more glyph ids.
        GARRETRA.Pdf.Generator.GlyphInfo[] glyphs = GARRETRA.Pdf.Generator.ScriptAdjust.GetGlyphs(JStringViewText(&text), fontInfo).ToArray();
        // Text goes on the last page, the one at m_PageCount − 1.
        GARRETRA.Pdf.Generator.PdfPage page = doc.GetPage(canvas->m_PageCount - 1);
        // The page must list the primary font as a resource before its name appears in the content
        // stream.
        page.AddFont(pdfFont);

        // The font size is in points, the page in 96-dpi units.
        double size = font.Size / 0.75;
        // Converts font design units to page units. Example: a 12-point font is 16 units, and with
        // 2048 units per em each design unit is 16 ÷ 2048 = 0.0078125.
        double unit = size / fontInfo.UnitsPerEm;
        // Each glyph is shown, and measured, in the font that shaped it.
        var shown = new System.Text.StringBuilder(string.Format(CultureInfo.InvariantCulture, "/{0} {1:0.###} Tf <", pdfFont.PdfName, size));
        GARRETRA.Pdf.Generator.PdfType0Font shownFont = pdfFont;
        double width = 0;
        foreach (GARRETRA.Pdf.Generator.GlyphInfo glyph in glyphs)
        {
            // The primary font is matched by FontInfo reference. Any other FontInfo is looked up
            // by its first font name and style flags.
            GARRETRA.Pdf.Generator.PdfType0Font glyphFont = glyph.FontInfo == fontInfo ? pdfFont
                : doc.GetFont(glyph.FontInfo.FontNames[0], glyph.FontInfo.IsItalic, glyph.FontInfo.IsBold);
            // Registers the glyph with the font that will show it.
            glyphFont.Add(glyph);
            // On a font change the open hex string is closed with Tj and a new Tf starts a fresh
            // string. Consecutive glyphs in the same font share one string.
            if (glyphFont != shownFont)
            {
                page.AddFont(glyphFont);
                shown.AppendFormat(CultureInfo.InvariantCulture, "> Tj /{0} {1:0.###} Tf <", glyphFont.PdfName, size);
                shownFont = glyphFont;
            }
            foreach (int id in glyph.Glyphs)
            {
                // Each glyph id is written as four hex digits, two bytes per glyph in the Type0
                // string.
                shown.Append(id.ToString("X4", CultureInfo.InvariantCulture));
                // The width adds up in page units from each glyph's own font metrics. Example: a
                // glyph 1024 units wide at size 16 with 2048 units per em adds 8.
                width += glyph.FontInfo.GlyphWidth(id) * size / glyph.FontInfo.UnitsPerEm;
            }
        }
        // Left alignment, and any other value, leaves x unchanged. Centre moves it back by half
        // the width and Right by the whole width, so a 40-unit run centred at x = 100 starts at
        // 80.
        if (hAlignment == EHorizontalJustify.Center)
            x -= width / 2;
        else if (hAlignment == EHorizontalJustify.Right)
            x -= width;
        // Descent is below the baseline, so it is negative.
        if (vAlignment == EVerticalJustify.Top)
            y += fontInfo.Ascent * unit;
        else if (vAlignment == EVerticalJustify.Center)
            y += (fontInfo.Ascent + fontInfo.Descent) * unit / 2;
        else if (vAlignment == EVerticalJustify.Bottom)
            y += fontInfo.Descent * unit;

        // The text matrix turns the glyphs upright again in the page's y-down space.
        page.AddContentLine(string.Format(CultureInfo.InvariantCulture, "BT {0:d} Tr 1 0 0 -1 {1:0.###} {2:0.###} Tm {3}> Tj ET",
            mode == GARRETRA.Pdf.Generator.PdfDocument.TextMode.Alternate ? 3 : 0,
            GARRETRA.Pdf.Generator.PdfDocument.ClampPdf(x), GARRETRA.Pdf.Generator.PdfDocument.ClampPdf(y), shown));
    }

    /// <summary>
    /// The text of an engine string view: a pointer to its UTF-16 characters and their count.
    /// </summary>
    internal static unsafe string JStringViewText(JStringView* view)
    {
        // The view's first eight bytes point to the characters and the next eight hold the count,
        // which is cast to int here.
        return new string(*(char**)view, 0, (int)((long*)view)[1]);
    }

    [SecuritySafeCritical]
    internal static unsafe GARRETRA.Pdf.Generator.PdfPageSetup GetPdfPageSetup(NativeLantern* lantern)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)lantern);
        // The lantern's first eight bytes hold the GCHandle of the page setup.
        return (GARRETRA.Pdf.Generator.PdfPageSetup)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe GARRETRA.Pdf.Generator.PdfPageSetup ReadPdfPageSetup(NativeLantern* lantern)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)lantern);
        // Decodes the handle exactly as GetPdfPageSetup does.
        return (GARRETRA.Pdf.Generator.PdfPageSetup)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreePdfPageSetupHandle(NativeLantern* lantern)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)lantern);
        // Frees the page-setup handle and then zeroes the slot so a repeated free fails at the
        // conversion.
        handle.Free();
        *(long*)lantern = 0L;
    }
}
