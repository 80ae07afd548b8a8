/*
 * Static helpers on Module1 that native code calls to reach managed objects and WPF controls. Most
 * methods do one of two things: they reinterpret a native pointer and forward it to another
 * routine, or they treat the first eight bytes of a native structure as a stored GCHandle value
 * through which a managed object is read, retargeted or released. A handle slot follows a fixed
 * order: it is allocated or already filled, read and retargeted while in use, then freed. Freeing
 * also zeroes the slot, so a later read or free throws InvalidOperationException instead of
 * reaching a released handle. The Set…Handle wrappers dispose the object being replaced before
 * retargeting, so a slot owns its target. The remaining helpers hit-test Telerik tree items, route
 * context-menu requests, free native arrays by byte count, draw PDF text and scale pixel sizes to
 * the screen DPI.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{

    /// <summary>
    /// Forwards to ohc with the pointer reinterpreted as NativeStd.aea*. ReleaseAeaBuffer makes the
    /// same call without the cast, so both end in the same routine for the same address.
    /// </summary>
    internal static unsafe void ResetNativeBuffer(NativeStd.nz* __pu)
    {
        ohc((NativeStd.aea*)(__pu));
    }

    /// <summary>
    /// Casts the host model pointer to PortableTreeModel* with no offset change and returns qvk's
    /// answer. The U1 marshalling hands native callers a single-byte bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ModelHasPortableTree(WinHost.HostTreeDisplayModel* model)
    {
        return qvk((PortableTreeModel*)(model));
    }

    /// <summary>
    /// Same shape as ModelHasPortableTree, but the answer comes from qvi instead of qvk.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ModelIsPortableTreeBound(WinHost.HostTreeDisplayModel* model)
    {
        return qvi((PortableTreeModel*)(model));
    }

    /// <summary>
    /// Goes through ReleaseStdPair, which hands one address to oim under two pointer types.
    /// </summary>
    internal static unsafe void ReleaseTreeNodes(NativeStd.adl* that)
    {
        ReleaseStdPair((NativeStd.adx*)(that));
    }

    internal static unsafe void OnContextMenuOpening(WinHost.HostTreeDisplay* display, object sender, System.Windows.Controls.ContextMenuEventArgs args)
    {
        // Marking the event handled stops WPF from opening a menu of its own, so the menu is left
        // entirely to odc.
        args.Handled = true;
        int service = 0;
        // WPF reports both cursor coordinates as -1 when the menu is requested from the keyboard
        // rather than by a mouse click. So service becomes 1 only in that case; a click at (-1, 5)
        // keeps it 0, because both values must match.
        if (args.CursorLeft == -1 && args.CursorTop == -1)
        {
            service = 1;
        }

        // The point is built from the raw cursor values in both cases. In the keyboard case odc
        // therefore receives (-1, -1) together with a true flag, and must rely on the original
        // source element to place the menu.
        System.Windows.Point point = new System.Windows.Point(args.CursorLeft, args.CursorTop);
        OpenTreeContextMenu(display, service != 0, args.OriginalSource, point);
    }

    /// <summary>
    /// Nulls both the payload and the visual on the Telerik drag-initialize arguments, so a drag
    /// started from this source carries no data and shows no drag visual; self is not used.
    /// </summary>
    internal static unsafe void ClearDragPayload(WinHost.ae.__l2.adm* self, Telerik.Windows.DragDrop.DragInitializeEventArgs args)
    {
        args.Data = null;
        args.DragVisual = null;
    }

    /// <summary>
    /// Depth-first hit test over the realized item containers of parent. An item whose container
    /// has not been generated makes ContainerFromIndex return null, and that item is skipped. The
    /// first item in index order whose GetTreeItemBounds result contains point wins. Returns null when no
    /// container matches, including when Items is empty.
    /// </summary>
    internal static unsafe Telerik.Windows.Controls.RadTreeViewItem FindItemAtPoint(WinHost.HostTreeDisplay* self, System.Windows.Controls.ItemsControl parent, System.Windows.Point point)
    {
        int i = 0;
        Telerik.Windows.Controls.RadTreeViewItem radTreeViewItem;

        while (i < parent.Items.Count)
        {
            radTreeViewItem = parent.ItemContainerGenerator.ContainerFromIndex(i) as Telerik.Windows.Controls.RadTreeViewItem;

            if (radTreeViewItem != null && GetTreeItemBounds(self, radTreeViewItem).Contains(point))
            {
                // Descends only into expanded items that have children. If the point lies within
                // the item but in none of its children, the recursion returns null and the item
                // itself is returned. Example: for an expanded item A with child B, a point inside
                // B returns B, and a point on A outside B returns A.
                if (radTreeViewItem.IsExpanded && radTreeViewItem.Items.Count > 0)
                {
                    Telerik.Windows.Controls.RadTreeViewItem value = FindItemAtPoint(self, radTreeViewItem, point);
                    if (value != null)
                    {
                        return value;
                    }
                }
                return radTreeViewItem;
            }

            ++i;
        }
        return null;
    }

    /// <summary>
    /// Empty body: the display context and content frame are accepted and ignored.
    /// </summary>
    internal static unsafe void LayoutContentFrame(WinHost.HostTreeDisplay* self, DisplayContext* dsc, fw* contentFrame)
    {
    }

    /// <summary>
    /// Also empty; the chrome frame is left as passed.
    /// </summary>
    internal static unsafe void LayoutChromeFrame(WinHost.HostTreeDisplay* self, DisplayContext* dsc, fw* chromeFrame)
    {
    }

    internal static unsafe void ApplyScrollOffset(WinHost.HostTreeDisplay* self, fv* offset)
    {
        // Forwards the offset to qqw with self reinterpreted as DisplayBox*, applying no pointer
        // adjustment.
        qqw((DisplayBox*)(self), offset);
    }

    internal static unsafe void ApplyContentSize(WinHost.HostTreeDisplay* self, fv* newContentSize)
    {
        // Forwards the new size pointer to oei unchanged.
        oei(self, newContentSize);
    }

    internal static unsafe void ParseTreeWordStream(WinHost.HostTreeDisplay* self, WordStream* ws, ParseState* ps)
    {
        // Hands the word stream and parse state to quj with self viewed as TreeDisplay*.
        quj((TreeDisplay*)(self), ws, ps);
    }

    /// <summary>
    /// Walks up the visual tree from element, checking element itself first, until it meets a
    /// Telerik RadTreeViewItem or runs out of parents. Returns null when no such ancestor exists,
    /// or when that item's DataContext is not a HostTreeDisplayViewModel. The as-cast makes other
    /// data contexts yield null instead of throwing.
    /// </summary>
    internal static unsafe WinHost.HostTreeDisplayViewModel FindTreeViewItemViewModel(WinHost.HostTreeDisplay* self, System.Windows.FrameworkElement element)
    {
        WinHost.HostTreeDisplayViewModel hostTreeDisplayViewModel = null;
        System.Windows.DependencyObject dependencyObject = element;
        while (dependencyObject != null && !typeof(Telerik.Windows.Controls.RadTreeViewItem).IsInstanceOfType(dependencyObject))
        {
            dependencyObject = System.Windows.Media.VisualTreeHelper.GetParent(dependencyObject);
        }

        Telerik.Windows.Controls.RadTreeViewItem radTreeViewItem = dependencyObject as Telerik.Windows.Controls.RadTreeViewItem;
        if (radTreeViewItem != null)
        {
            hostTreeDisplayViewModel = (radTreeViewItem.DataContext as WinHost.HostTreeDisplayViewModel);
        }
        return hostTreeDisplayViewModel;
    }

    internal static unsafe void ApplyControlSize(WinHost.HostTreeDisplay* self, eControlSize size)
    {
        // The size goes to qmb through the ControlDisplay view of self, and only after that is ocw
        // called on the same display, so one call performs both steps in this order.
        qmb((ControlDisplay*)(self), size);
        ocw(self);
    }

    /// <summary>
    /// The first eight bytes of that hold a helper pointer. When it is non-null, the ushort at the
    /// helper's start is passed to qne and the helper is deleted with a size of 2. A null pointer
    /// makes the call do nothing.
    /// </summary>
    internal static unsafe void FreeModifierKeyHelper(NativeStd.ads* that)
    {
        WinHost.SetModifierKeyHelper* helper = (WinHost.SetModifierKeyHelper*)(*(long*)(that));

        if (helper != null)
        {
            qne(*(ushort*)(helper));
            delete(helper, 2ul);
        }
    }

    /// <summary>
    /// Returns one of the two msclr sentinel strings: the true one when the handle wrapped by self
    /// currently targets a UIElement, the false one when its target is null. Reading the handle
    /// throws if FreeUIElementHandle has already zeroed the slot.
    /// </summary>
    internal static unsafe string GetSafeBoolString(msclr.ProxyAdu* self)
    {
        if (GetUIElementHandle((aeg*)(self)) != null)
        {
            return msclr._detail_class._safe_true;
        }
        else
        {
            return msclr._detail_class._safe_false;
        }
    }

    internal static unsafe void ReleaseStdPair(NativeStd.adx* that)
    {
        // Passes the same address to oim twice, once as NativeStd.aee* and once as NativeStd.aej*,
        // so both arguments refer to one object.
        oim((NativeStd.aee*)(that), (NativeStd.aej*)(that));
    }

    internal static unsafe void ReleaseAdpBuffer(NativeStd.NativeBlock24Y* that)
    {
        // Forwards to ogt without a cast.
        ogt(that);
    }

    internal static unsafe void ReleaseAdoBuffer(NativeStd.NativeBlock24L* that)
    {
        // Forwards to ogu without a cast.
        ogu(that);
    }

    internal static unsafe void ReleaseAeaBuffer(NativeStd.aea* that)
    {
        ohc(that);
    }

    internal static unsafe void ReleaseAdqBuffer(NativeStd.adq* that)
    {
        // Forwards to ohf with the pointer viewed as NativeStd.aeb*.
        ohf((NativeStd.aeb*)(that));
    }

    /// <summary>
    /// Stores _Pnode in the first eight bytes of that and returns that. _Plist is ignored, so the
    /// iterator holds only the node address.
    /// </summary>
    internal static unsafe NativeStd.adh* InitIteratorNode(NativeStd.adh* that, NativeStd.aed* _Pnode, NativeStd.aee* _Plist)
    {
        *(long*)(that) = (long)(_Pnode);
        return that;
    }

    /// <summary>
    /// Same pattern: only the _Parg address is stored, and _Pvector is not used.
    /// </summary>
    internal static unsafe NativeStd.adc* InitTreeModelIterator(NativeStd.adc* that, TreeModelInterface** _Parg, NativeStd._Container_base0* _Pvector)
    {
        *(long*)(that) = (long)(_Parg);
        return that;
    }

    /// <summary>
    /// Same pattern for an adq element address; _Pvector is not used.
    /// </summary>
    internal static unsafe NativeStd.ada* InitAdqIterator(NativeStd.ada* that, NativeStd.adq* _Parg, NativeStd._Container_base0* _Pvector)
    {
        *(long*)(that) = (long)(_Parg);
        return that;
    }

    /// <summary>
    /// Reads the 64-bit handle value from self, turns it back into a GCHandle and casts its target.
    /// A zero slot makes the conversion throw InvalidOperationException, and a target of another
    /// type makes the cast throw InvalidCastException. A handle whose target is null returns null.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Windows.UIElement GetUIElementHandle(aeg* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (System.Windows.UIElement)(gcHandle.Target);
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeUIElementHandle(aeg* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Free();
        *(long*)(self) = 0;
    }

    /// <summary>
    /// Same read rule for the tree view slot; a zero slot or a mismatched target throws.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe WinHost.CSharp.ELRORIARadTreeView GetRadTreeViewHandle(aeh* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (WinHost.CSharp.ELRORIARadTreeView)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeRadTreeViewHandle(aeh* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Free();
        *(long*)(self) = 0;
    }

    /// <summary>
    /// Reads the root view model slot under the same rules as the other getters.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe WinHost.RootViewModel<WinHost.HostTreeDisplayViewModel> GetRootViewModelHandle(aei* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (WinHost.RootViewModel<WinHost.HostTreeDisplayViewModel>)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeRootViewModelHandle(aei* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Free();
        *(long*)(self) = 0;
    }

    /// <summary>
    /// Returns null between AllocateEmptyHandle and the first SetDelegateProxyTarget, because the
    /// allocated handle starts with a null target.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe WinHost.HostTreeDisplay.delegate_proxy_type GetDelegateProxyHandle(aem* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (WinHost.HostTreeDisplay.delegate_proxy_type)gcHandle.Target;
    }

    /// <summary>
    /// Identical to GetDelegateProxyHandle; both read the same slot and give the same result.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe WinHost.HostTreeDisplay.delegate_proxy_type GetDelegateProxyHandleAlt(aem* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (WinHost.HostTreeDisplay.delegate_proxy_type)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe aem* SetDelegateProxyTarget(aem* self, WinHost.HostTreeDisplay.delegate_proxy_type t)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Target = t;
        return self;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeDelegateProxyHandle(aem* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Free();
        *(long*)(self) = 0;
    }

    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe aem* AllocateEmptyHandle(aem* self)
    {
        System.IntPtr value = (System.IntPtr)GCHandle.Alloc(default(WinHost.HostTreeDisplay.delegate_proxy_type));
        *(long*)(self) = (long)(value);
        return self;
    }

    /// <summary>
    /// Reads the tree display view model slot; a null target returns null.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe WinHost.HostTreeDisplayViewModel GetTreeDisplayViewModelHandle(aen* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (WinHost.HostTreeDisplayViewModel)gcHandle.Target;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeTreeDisplayViewModelHandle(aen* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Free();
        *(long*)(self) = 0;
    }

    /// <summary>
    /// Replaces the UIElement held by the handle and does nothing when the new element is the same
    /// reference as the current one. Otherwise the current element, if non-null and IDisposable, is
    /// disposed first, and then the handle is retargeted. Passing null therefore disposes the old
    /// element and leaves the handle empty. Example: holding A, setting B disposes A if it is
    /// disposable and leaves B; setting B again changes nothing.
    /// </summary>
    internal static unsafe void SetUIElementHandle(msclr.ProxyAdu* self, System.Windows.UIElement _new_ptr)
    {
        if (GetUIElementHandle((aeg*)(self)) != _new_ptr)
        {
            if (GetUIElementHandle((aeg*)(self)) != null)
            {
                System.IDisposable disposable = GetUIElementHandle((aeg*)(self)) as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            SetUIElementTarget((aeg*)(self), _new_ptr);
        }
    }

    /// <summary>
    /// Same replace-and-dispose rule for the tree view. The as-cast means a tree view that does not
    /// implement IDisposable is simply replaced without disposal.
    /// </summary>
    internal static unsafe void SetRadTreeViewHandle(msclr.ProxyAdv* self, WinHost.CSharp.ELRORIARadTreeView _new_ptr)
    {
        if (GetRadTreeViewHandle((aeh*)(self)) != _new_ptr)
        {
            if (GetRadTreeViewHandle((aeh*)(self)) != null)
            {
                System.IDisposable disposable = GetRadTreeViewHandle((aeh*)(self)) as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            SetRadTreeViewTarget((aeh*)(self), _new_ptr);
        }
    }

    /// <summary>
    /// Here the old root view model is cast straight to IDisposable. If its type does not implement
    /// it, the cast throws InvalidCastException before the handle is retargeted.
    /// </summary>
    internal static unsafe void SetRootViewModelHandle(msclr.ProxyAdw* self, WinHost.RootViewModel<WinHost.HostTreeDisplayViewModel> _new_ptr)
    {
        if (GetRootViewModelHandle((aei*)(self)) != _new_ptr)
        {
            if (GetRootViewModelHandle((aei*)(self)) != null)
            {
                WinHost.RootViewModel<WinHost.HostTreeDisplayViewModel> disposable = GetRootViewModelHandle((aei*)(self));
                if (disposable != null)
                {
                    System.IDisposable toDispose = disposable;
                    toDispose.Dispose();
                }
            }
            SetRootViewModelTarget((aei*)(self), _new_ptr);
        }
    }

    /// <summary>
    /// Writes oiq's result, computed from the same address viewed as NativeStd.aej*, into the first
    /// eight bytes of that.
    /// </summary>
    internal static unsafe void AssignNativeHandle(NativeStd.adx* that)
    {
        *(long*)(that) = oiq((NativeStd.aej*)(that));
    }

    /// <summary>
    /// Passes the block to iin with a byte size of _Count × 16, so 4 elements give 64 bytes; self
    /// is not used.
    /// </summary>
    internal static unsafe void FreeAdqArray(NativeStd.aek* self, NativeStd.adq* _Ptr, ulong _Count)
    {
        iin(_Ptr, _Count * 16ul);
    }

    /// <summary>
    /// The size is _Count × 8, one pointer per element, so 3 pointers give 24 bytes.
    /// </summary>
    internal static unsafe void FreeTreeModelArray(NativeStd.ael* self, TreeModelInterface** _Ptr, ulong _Count)
    {
        iin(_Ptr, _Count * 8ul);
    }

    /// <summary>
    /// Same rule as SetRootViewModelHandle. Passing null disposes the current view model and leaves
    /// the handle's target null.
    /// </summary>
    internal static unsafe void SetTreeDisplayViewModelHandle(msclr.ProxyAdz* self, WinHost.HostTreeDisplayViewModel _new_ptr)
    {
        if (GetTreeDisplayViewModelHandle((aen*)(self)) != _new_ptr)
        {
            if (GetTreeDisplayViewModelHandle((aen*)(self)) != null)
            {
                WinHost.HostTreeDisplayViewModel disposable = GetTreeDisplayViewModelHandle((aen*)(self));
                if (disposable != null)
                {
                    System.IDisposable toDispose = (System.IDisposable)(disposable);
                    toDispose.Dispose();
                }
            }
            SetTreeDisplayViewModelTarget((aen*)(self), _new_ptr);
        }
    }

    /// <summary>
    /// Sets the target of the existing handle without reallocating it. Only the SetUIElementHandle
    /// path also disposes the old target.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe aeg* SetUIElementTarget(aeg* self, System.Windows.UIElement t)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Target = t;
        return self;
    }

    /// <summary>
    /// Retargets the tree view slot in place and returns self.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe aeh* SetRadTreeViewTarget(aeh* self, WinHost.CSharp.ELRORIARadTreeView t)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Target = t;
        return self;
    }

    /// <summary>
    /// Retargets the root view model slot in place and returns self.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe aei* SetRootViewModelTarget(aei* self, WinHost.RootViewModel<WinHost.HostTreeDisplayViewModel> t)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Target = t;
        return self;
    }

    /// <summary>
    /// Retargets the view model slot in place and returns self.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe aen* SetTreeDisplayViewModelTarget(aen* self, WinHost.HostTreeDisplayViewModel t)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Target = t;
        return self;
    }

    /// <summary>
    /// Empty: the range and allocator are ignored.
    /// </summary>
    internal static unsafe void ReserveTreeModelRange(TreeModelInterface** _First, TreeModelInterface** _Last, NativeStd.ael* _Al)
    {
    }

    /// <summary>
    /// Get maximum size
    /// </summary>
    internal static unsafe ulong MaxAdxSize(NativeStd.adx* that)
    {
        // The argument is ignored; every call returns the same fixed constant.
        return 384307168202282325;
    }

    /// <summary>
    /// Reads the pointer value stored at _Val and searches [_First, _Last) for the first eight-byte
    /// slot holding that same value. Matching is by address identity, not by comparing the objects
    /// pointed to. The helper's result is returned unchanged.
    /// </summary>
    internal static unsafe TreeModelInterface** FindTreeModelPointer(TreeModelInterface** _First, TreeModelInterface** _Last, TreeModelInterface** _Val)
    {
        long value = *(long*)(_Val);
        TreeModelInterface** ret;
        ret = (TreeModelInterface**)(__std_find_trivial_8(_First, _Last, (ulong)(value)));
        return ret;
    }

    /// <summary>
    /// Performs the same search as FindTreeModelPointer.
    /// </summary>
    internal static unsafe TreeModelInterface** FindTreeModelPointerAlt(TreeModelInterface** _First, TreeModelInterface** _Last, TreeModelInterface** _Val)
    {
        long value = *(long*)(_Val);
        TreeModelInterface** ret;
        ret = (TreeModelInterface**)(__std_find_trivial_8(_First, _Last, (ulong)(value)));
        return ret;
    }

    /// <summary>
    /// Copies the eight-byte pointer value from __args into _Obj.
    /// </summary>
    internal static unsafe void CopyAedPointer(NativeStd.aed** _Obj, NativeStd.aed** __args)
    {
        *(long*)(_Obj) = *(long*)(__args);
    }

    /// <summary>
    /// Free a node
    /// </summary>
    internal static unsafe void FreeAedNodes(NativeStd.aej* _Al, NativeStd.aed* _Ptr)
    {
        // Each node is released as a 48-byte block; _Al is not used.
        iin(_Ptr, 48ul);
    }

    /// <summary>
    /// Releases that as a 16-byte block only when _Dealloc is true; with false, the call does
    /// nothing.
    /// </summary>
    internal static unsafe void DeallocateAfaBuffer(NativeStd.StdBlockAfa* that, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(that, 16ul);
        }
    }

    internal static unsafe ulong MaxAdpSize(NativeStd.NativeBlock24Y* that)
    {
        // Ignores the argument and returns a fixed constant.
        return 1152921504606846975;
    }

    /// <summary>
    /// Get maximum size
    /// </summary>
    internal static unsafe ulong MaxAdoSize(NativeStd.NativeBlock24L* that)
    {
        // Ignores the argument and returns a fixed constant.
        return 2305843009213693951;
    }

    internal static unsafe void SetHostBoolOption(WinHost.HostTreeDisplay* _Obj, HostOnly* __args, bool* priorityArg)
    {
        // Reads the HostOnly value, and reads the bool from its stored byte so that any non-zero
        // byte counts as true, then forwards both to ocs.
        ocs(_Obj, (HostOnly)((int)(*__args)), *(byte*)(priorityArg) != 0);
    }

    internal static unsafe void SetHostTreeDisplayValue(WinHost.HostTreeDisplay* _Obj, HostOnly* __args, TreeDisplay* priorityArg)
    {
        // Unlike SetHostBoolOption, passes the TreeDisplay pointer itself to ocs rather than a
        // value read through it.
        ocs(_Obj, (HostOnly)((int)(*__args)), priorityArg);
    }

    internal static unsafe void SetHostModelValue(WinHost.HostTreeDisplayModel* _Obj, HostOnly* __args)
    {
        // Reads the HostOnly value through the pointer and forwards it to obx.
        obx(_Obj, (HostOnly)((int)(*__args)));
    }

    /// <summary>
    /// Copies the eight-byte pointer value from __args into _Obj.
    /// </summary>
    internal static unsafe void CopyTreeModelPointer(TreeModelInterface** _Obj, TreeModelInterface** __args)
    {
        *(long*)(_Obj) = *(long*)(__args);
    }

    /// <summary>
    /// The HostTreeDisplayModel address is stored as a TreeModelInterface* bit for bit, with no
    /// offset adjustment.
    /// </summary>
    internal static unsafe void CopyHostModelPointer(TreeModelInterface** _Obj, WinHost.HostTreeDisplayModel** __args)
    {
        *(long*)(_Obj) = *(long*)(__args);
    }

    /// <summary>
    /// Same eight-byte copy as CopyAedPointer.
    /// </summary>
    internal static unsafe void CopyAedPointerAlt(NativeStd.aed** _Obj, NativeStd.aed** __args)
    {
        *(long*)(_Obj) = *(long*)(__args);
    }

    internal static void SetFindOptionsDefault()
    {
        // Sets hdc to hde with the flag value 8 also set. hde is read only at call time, so later
        // changes to it reach hdc only if this runs again. Example: if hde holds 1, hdc becomes 9.
        hdc = hde | ((DtFindOptions)(8));
    }

    /// <summary>
    /// Ready to draw: the canvas has its document, a page started and a font.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsPdfCanvasReady(PdfGCanvas* t)
    {
        return *(long*)&t->m_Document != 0 && t->m_PageCount > 0 && GetFontHandle(&t->m_Font) != null;
    }

    /// <summary>
    /// Makes the canvas's document, written to the file on ClosePdfCanvas, every page width by
    /// height points.
    /// </summary>
    internal static unsafe void OpenPdfCanvas(PdfGCanvas* canvas, JStringView file, double width, double height)
    {
        OpenPdfCanvasFile(canvas, JStringViewText(&file), width, height);
    }

    private static unsafe void OpenPdfCanvasFile(PdfGCanvas* canvas, string file, double width, double height)
    {
        AllocatePdfCanvasHandle((afw*)&canvas->m_Document);
        AllocatePdfCanvasHandle((afw*)&canvas->m_Font);
        canvas->m_PageCount = 0;
        SetPdfDocumentHandle(&canvas->m_Document, new GARRETRA.Pdf.Generator.PdfDocument(
            System.IO.File.Create(file), new System.Windows.Rect(0, 0, width, height)));
    }

    /// <summary>
    /// Shows the page setup for the canvas, starting at the file and paper (points) given; on OK
    /// the canvas keeps the setup and opens its document for the file and paper chosen. False
    /// when cancelled.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RunPdfPageSetup(PdfGCanvas* canvas, JStringView file, double width, double height)
    {
        AllocatePdfCanvasHandle((afw*)&canvas->m_PageSetup);
        // The paper offered, in points, portrait; the engine's paper, when it is none of them, under
        // its size.
        var paperSizes = new System.Collections.Generic.List<GARRETRA.Pdf.Generator.PdfStandardPaperSizes>
        {
            new GARRETRA.Pdf.Generator.PdfStandardPaperSizes("Letter", "Letter", 612, 792),
            new GARRETRA.Pdf.Generator.PdfStandardPaperSizes("Legal", "Legal", 612, 1008),
            new GARRETRA.Pdf.Generator.PdfStandardPaperSizes("Tabloid", "Tabloid", 792, 1224),
            new GARRETRA.Pdf.Generator.PdfStandardPaperSizes("A3", "A3", 842, 1191),
            new GARRETRA.Pdf.Generator.PdfStandardPaperSizes("A4", "A4", 595, 842),
            new GARRETRA.Pdf.Generator.PdfStandardPaperSizes("A5", "A5", 420, 595),
        };
        double shorter = Math.Min(width, height), longer = Math.Max(width, height);
        if (!paperSizes.Exists(paper => WinHost.CSharp.DoubleUtil.AreClose(paper.Width, shorter) && WinHost.CSharp.DoubleUtil.AreClose(paper.Height, longer)))
        {
            string name = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.##} x {1:0.##}", shorter, longer);
            paperSizes.Add(new GARRETRA.Pdf.Generator.PdfStandardPaperSizes(name, name, shorter, longer));
        }
        // The dialog's texts in the user's language, in the order SetTranslatableStrings reads them.
        var texts = new string[39];
        for (int i = 0; i < texts.Length; i++)
            texts[i] = new string(getPdfPageSetupText(i));
        var setup = new GARRETRA.Pdf.Generator.PdfPageSetup(texts, paperSizes.AsReadOnly());
        SetPdfPageSetupHandle(&canvas->m_PageSetup, setup);
        setup.DestinationFile = JStringViewText(&file);
        setup.PageSize = new System.Windows.Size(width, height);
        setup.Landscape = width > height;
        if (setup.ShowDialog() != true)
        {
            ReleasePdfPageSetup(canvas);
            return false;
        }
        OpenPdfCanvasFile(canvas, setup.DestinationFile.Trim(), setup.PageSize.Width, setup.PageSize.Height);
        return true;
    }

    /// <summary>The margins and scale chosen in the canvas's page setup.</summary>
    internal static unsafe void GetPdfPageSetupLayout(PdfGCanvas* canvas, double* left, double* top, double* right, double* bottom, double* scale)
    {
        GARRETRA.Pdf.Generator.PdfPageSetup setup = GetPdfPageSetupHandle((afu*)&canvas->m_PageSetup);
        *left = setup.LeftMargin;
        *top = setup.TopMargin;
        *right = setup.RightMargin;
        *bottom = setup.BottomMargin;
        *scale = setup.PageScale;
    }

    /// <summary>The font the canvas draws text in from now on; the size is in points.</summary>
    internal static unsafe void SetPdfCanvasFont(PdfGCanvas* canvas, JStringView face, int size, [MarshalAs(UnmanagedType.U1)] bool bold, [MarshalAs(UnmanagedType.U1)] bool italic)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(long*)&canvas->m_Font);
        handle.Target = new GARRETRA.Pdf.Generator.Font(JStringViewText(&face), size) { Bold = bold, Italic = italic };
    }

    /// <summary>
    /// Starts a page; its user space is in 96-dpi units from the top left corner, y downwards.
    /// </summary>
    internal static unsafe void StartPdfCanvasPage(PdfGCanvas* canvas)
    {
        GARRETRA.Pdf.Generator.PdfDocument doc = GetPdfDocumentHandle((afv*)&canvas->m_Document);
        doc.NewPage().AddContentLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
            "0.75 0 0 -0.75 0 {0:0.###} cm", doc.MediaBox.Value.Height));
        canvas->m_PageCount++;
    }

    /// <summary>
    /// Saves the document to its file and lets it go with the font and the page setup; false when
    /// the file could not be written.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ClosePdfCanvas(PdfGCanvas* canvas)
    {
        bool saved = GetPdfDocumentHandle((afv*)&canvas->m_Document).Save(out string errorMessage);
        if (!saved)
            System.Diagnostics.Trace.WriteLine(errorMessage);
        SetPdfDocumentHandle(&canvas->m_Document, null);
        FreePdfDocumentHandle((afv*)&canvas->m_Document);
        FreeFontHandle(&canvas->m_Font);
        if (*(long*)&canvas->m_PageSetup != 0)
            ReleasePdfPageSetup(canvas);
        canvas->m_PageCount = 0;
        return saved;
    }

    private static unsafe void ReleasePdfPageSetup(PdfGCanvas* canvas)
    {
        SetPdfPageSetupHandle(&canvas->m_PageSetup, null);
        FreePdfPageSetupHandle((afu*)&canvas->m_PageSetup);
    }

    internal static unsafe void ReleaseAffBuffer(NativeStd.aff* that)
    {
        // Forwards to ooh with the pointer viewed as NativeStd.afs*.
        ooh((NativeStd.afs*)(that));
    }

    /// <summary>
    /// Reads the JPEG encoder slot; a zero slot or a mismatched target throws.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Windows.Media.Imaging.JpegBitmapEncoder GetJpegEncoderHandle(afk* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (System.Windows.Media.Imaging.JpegBitmapEncoder)gcHandle.Target;
    }

    /// <summary>
    /// Identical to GetJpegEncoderHandle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Windows.Media.Imaging.JpegBitmapEncoder GetJpegEncoderHandleAlt(afk* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (System.Windows.Media.Imaging.JpegBitmapEncoder)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeJpegEncoderHandle(afk* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Free();
        *(long*)(self) = 0;
    }

    /// <summary>
    /// Reads the bitmap frame slot under the usual rules.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Windows.Media.Imaging.BitmapFrame GetBitmapFrameHandle(afl* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (System.Windows.Media.Imaging.BitmapFrame)gcHandle.Target;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeBitmapFrameHandle(afl* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Free();
        *(long*)(self) = 0;
    }

    /// <summary>
    /// Reads the bitmap source slot under the usual rules.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Windows.Media.Imaging.BitmapSource GetBitmapSourceHandle(afm* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (System.Windows.Media.Imaging.BitmapSource)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeBitmapSourceHandle(afm* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Free();
        *(long*)(self) = 0;
    }

    internal static unsafe void ReleaseAfnBuffer(NativeStd.NativeBlock24I* that)
    {
        // Forwards to oot unchanged.
        oot(that);
    }

    /// <summary>
    /// Reads the interop canvas slot under the usual rules.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe WinHost.InteropCanvas GetInteropCanvasHandle(afp* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (WinHost.InteropCanvas)gcHandle.Target;
    }

    /// <summary>
    /// Identical to GetInteropCanvasHandle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe WinHost.InteropCanvas GetInteropCanvasHandleAlt(afp* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (WinHost.InteropCanvas)gcHandle.Target;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe afp* SetInteropCanvasTarget(afp* self, WinHost.InteropCanvas t)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Target = t;
        return self;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeInteropCanvasHandle(afp* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Free();
        *(long*)(self) = 0;
    }

    /// <summary>
    /// Reads the PDF font slot under the usual rules.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe GARRETRA.Pdf.Generator.Font GetFontHandle(afe* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (GARRETRA.Pdf.Generator.Font)gcHandle.Target;
    }

    /// <summary>
    /// Identical to GetFontHandle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe GARRETRA.Pdf.Generator.Font GetFontHandleAlt(afe* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (GARRETRA.Pdf.Generator.Font)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeFontHandle(afe* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Free();
        *(long*)(self) = 0;
    }

    internal static unsafe void ReleaseAftBuffer(NativeStd.NativeBlock24F* that)
    {
        // Forwards to opf unchanged.
        opf(that);
    }

    internal static unsafe void ReleaseIbBuffer(NativeStd.NativeBlock24AA* that)
    {
        // The cast is to the type that already has, so opf-style forwarding happens with no
        // change.
        oph(that);
    }

    /// <summary>
    /// Reads the PDF page setup slot under the usual rules.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe GARRETRA.Pdf.Generator.PdfPageSetup GetPdfPageSetupHandle(afu* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (GARRETRA.Pdf.Generator.PdfPageSetup)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreePdfPageSetupHandle(afu* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Free();
        *(long*)(self) = 0;
    }

    /// <summary>
    /// Reads the PDF document slot under the usual rules.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe GARRETRA.Pdf.Generator.PdfDocument GetPdfDocumentHandle(afv* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (GARRETRA.Pdf.Generator.PdfDocument)gcHandle.Target;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreePdfDocumentHandle(afv* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Free();
        *(long*)(self) = 0;
    }

    /// <summary>
    /// Returns null until SetPdfCanvasDelegateTarget gives a target to the handle made by
    /// AllocatePdfCanvasHandle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe PdfGCanvas.delegate_proxy_type GetPdfCanvasDelegateHandle(afw* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (PdfGCanvas.delegate_proxy_type)gcHandle.Target;
    }

    /// <summary>
    /// Identical to GetPdfCanvasDelegateHandle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe PdfGCanvas.delegate_proxy_type GetPdfCanvasDelegateHandleAlt(afw* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        return (PdfGCanvas.delegate_proxy_type)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe afw* SetPdfCanvasDelegateTarget(afw* self, PdfGCanvas.delegate_proxy_type t)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Target = t;
        return self;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreePdfCanvasDelegateHandle(afw* self)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Free();
        *(long*)(self) = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe afw* AllocatePdfCanvasHandle(afw* self)
    {
        System.IntPtr value = (System.IntPtr)GCHandle.Alloc(default(PdfGCanvas.delegate_proxy_type));
        *(long*)(self) = (long)(value);
        return self;
    }

    /// <summary>
    /// Replaces the page setup using the same direct-cast disposal rule as SetRootViewModelHandle;
    /// the same reference is a no-op.
    /// </summary>
    internal static unsafe void SetPdfPageSetupHandle(msclr.ProxyAfo* self, GARRETRA.Pdf.Generator.PdfPageSetup _new_ptr)
    {
        if (GetPdfPageSetupHandle((afu*)(self)) != _new_ptr)
        {
            if (GetPdfPageSetupHandle((afu*)(self)) != null)
            {
                GARRETRA.Pdf.Generator.PdfPageSetup disposable = GetPdfPageSetupHandle((afu*)(self));
                if (disposable != null)
                {
                    System.IDisposable toDispose = disposable;
                    toDispose.Dispose();
                }
            }
            SetPdfPageSetupTarget((afu*)(self), _new_ptr);
        }
    }

    /// <summary>
    /// The old document is disposed before the new one is stored, so no moment exists where the
    /// handle targets a disposed document.
    /// </summary>
    internal static unsafe void SetPdfDocumentHandle(msclr.ProxyAfq* self, GARRETRA.Pdf.Generator.PdfDocument _new_ptr)
    {
        if (GetPdfDocumentHandle((afv*)(self)) != _new_ptr)
        {
            if (GetPdfDocumentHandle((afv*)(self)) != null)
            {
                GARRETRA.Pdf.Generator.PdfDocument disposable = GetPdfDocumentHandle((afv*)(self));
                if (disposable != null)
                {
                    System.IDisposable toDispose = disposable;
                    toDispose.Dispose();
                }
            }
            SetPdfDocumentTarget((afv*)(self), _new_ptr);
        }
    }

    internal static unsafe void FreeGPathArray(NativeStd.afy* self, GPath* _Ptr, ulong _Count)
    {
        // The byte size is _Count × 200, so 2 paths give 400 bytes.
        iin(_Ptr, _Count * 200ul);
    }

    internal static unsafe void FreeByteArray(NativeStd.jg* self, byte* _Ptr, ulong _Count)
    {
        // For bytes, the size passed is the element count itself.
        iin(_Ptr, _Count);
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe afu* SetPdfPageSetupTarget(afu* self, GARRETRA.Pdf.Generator.PdfPageSetup t)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Target = t;
        return self;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe afv* SetPdfDocumentTarget(afv* self, GARRETRA.Pdf.Generator.PdfDocument t)
    {
        System.IntPtr handlePtr = new System.IntPtr(*(long*)(self));
        GCHandle gcHandle = (GCHandle)handlePtr;
        gcHandle.Target = t;
        return self;
    }

    /// <summary>
    /// Empty: the range and allocator are ignored.
    /// </summary>
    internal static unsafe void NoOpByteRange(byte* _First, byte* _Last, NativeStd.jg* _Al)
    {
    }

    internal static unsafe void FreeAfzBuffer(NativeStd.afz* that)
    {
        // Reads the pointer stored at the start of that and passes it to opg only when it is
        // non-null, so an empty slot makes the call do nothing.
        void* p = (void*)(*(long*)(that));

        if (p != null)
        {
            opg(p);
        }
    }

    internal static unsafe ulong MaxAfsSize(NativeStd.afs* that)
    {
        // Ignores the argument and returns a fixed constant.
        return 2305843009213693951;
    }

    internal static unsafe ulong MaxAfgSize(NativeStd.NativeBlock24B* that)
    {
        // Ignores the argument and returns a fixed constant.
        return 92233720368547758;
    }

    internal static unsafe ulong MaxIbSize(NativeStd.NativeBlock24AA* that)
    {
        // Ignores the argument and returns a fixed constant.
        return 9223372036854775807;
    }

    internal static unsafe void FreeContainerProxy(NativeStd.qn* _Al, NativeStd._Container_proxy* _Ptr)
    {
        // Releases a 16-byte block at _Ptr; _Al is not used.
        iin(_Ptr, 16ul);
    }

    internal static unsafe NativeStd.NativeBlock24B*** MoveAfgRange(NativeStd.NativeBlock24B*** _First, NativeStd.NativeBlock24B*** _Last, NativeStd.NativeBlock24B*** _Dest)
    {
        // Forwards to MoveAfgRangeAlt, which in turn forwards to orm, so the result is whatever
        // orm returns.
        return MoveAfgRangeAlt(_First, _Last, _Dest);
    }

    /// <summary>
    /// Copies one double from __args into _Obj.
    /// </summary>
    internal static unsafe void CopyDoubleValue(double* _Obj, double* __args)
    {
        *_Obj = *__args;
    }

    internal static unsafe void ResetPushPrintingColors(PushUsePrintingColors* self)
    {
        // Forwards to qxn unchanged.
        qxn(self);
    }

    internal static unsafe byte* CopyByteRange(byte* _First, byte* _Last, byte* _Dest, NativeStd.jg* _Al)
    {
        // After ori runs, returns _Dest advanced by the length of the range, one past the last
        // destination byte. Example: a 5-byte range into D returns D + 5, and an empty range
        // returns _Dest.
        ori(_First, _Last, _Dest);

        return _Last - _First + _Dest;
    }

    internal static unsafe NativeStd.NativeBlock24B*** MoveAfgRangeAlt(NativeStd.NativeBlock24B*** _First, NativeStd.NativeBlock24B*** _Last, NativeStd.NativeBlock24B*** _Dest)
    {
        // Returns orm's result unchanged.
        return orm(_First, _Last, _Dest);
    }

    internal static double hostProgressWindowGetWindowDelay()
    {
        // Returns the constant 2 on every call; nothing is read or configured.
        return 2;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsElroriaLanguageBlockSpecial(WinHost.ElroriaLanguageBlock* obj)
    {
        // Reads the first int of the block and returns true only for the values 1, 2 and 5; for
        // example, 0 or 3 give false.
        int blockKind = *(int*)(obj);
        byte local;
        if ((byte)(blockKind == 1 ? 1 : 0) == 0 && (byte)(blockKind == 2 ? 1 : 0) == 0 && (byte)(blockKind == 5 ? 1 : 0) == 0)
        {
            local = 0;
        }
        else
        {
            local = 1;
        }
        return local != 0;
    }

    internal static void SetHgiFindOptionsDefault()
    {
        // Sets hgg to hgi with flag value 8 added, following the same read-at-call-time rule as
        // SetFindOptionsDefault.
        hgg = hgi | ((DtFindOptions)(8));
    }

    internal static unsafe int ScaleToDpi(WinHost.HostServices* hostServices, int x)
    {
        int FN_result;
        // At exactly 96 DPI, x is returned unchanged and DPI_X_Scale is not consulted. Otherwise x
        // is multiplied by DPI_X_Scale and rounded half away from zero. Example: with a scale of
        // 1.25, x = 10 gives 12.5, which becomes 13, and x = -10 gives -13. hostServices is not
        // used.
        if (WinHost.WindowMgr.DPI_X == 96)
        {
            FN_result = x;
        }
        else
        {
            FN_result = (int)(System.Math.Round(WinHost.WindowMgr.DPI_X_Scale * x, System.MidpointRounding.AwayFromZero));
        }
        return FN_result;
    }
}
