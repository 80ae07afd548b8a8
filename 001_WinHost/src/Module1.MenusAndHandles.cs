using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using NativeLayouts;

internal unsafe partial class Module1
{
    /// <summary>
    /// No EntryPoint is given, so the exported symbol must carry the method name itself.
    /// ResetWindowHandle calls it to turn a window into the pointer that gfu takes. SetLastError
    /// lets a caller read the native error code after the call through Marshal.GetLastWin32Error.
    /// </summary>
    [DllImport("C:/work/sw/elroria/cplusplus/ELRORIA.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern HandleBlock8C* jWindowToGhostWindowPtr(JWindow* window);

    // Wrapper for WindowClassList::init_()
    [DllImport("C:/work/sw/elroria/cplusplus/ELRORIA.dll",
        EntryPoint = "_ZN15WindowClassList5init_Ev", SetLastError = true,
        CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void jGetBinaryWindows_init(WindowClassIterator* _this);

    /// <summary>
    /// fzl receives the report pointer as its implementation type, together with the dialog flag.
    /// </summary>
    internal static void CreateMsclrInstance(WPFDisplayWindowReport* retValPtr,
        [MarshalAs(UnmanagedType.U1)] bool bShowDialog)
    {
        // The cast changes only the pointer type, not the address, so fzl works on the same memory
        // the caller passed.
        fzl((WPFDisplayWindowImpl*)retValPtr, bShowDialog);
    }

    internal static void DestroyNwBuffer(NwBuffer* buffer)
    {
        // Passes the buffer to gdu unchanged; this wrapper adds no null check, so a null buffer
        // reaches gdu as is.
        gdu(buffer);
    }

    internal static void DestroyBlock24_94(NativeBlock24_94* block)
    {
        // Forwards the block to gdy as given.
        gdy(block);
    }

    internal static void DestroyBlock24_91(NativeBlock24_91* block)
    {
        // gdz is also called from ReleasePjBuffer with a stored ulong, so gdz has one overload
        // taking this block pointer and one taking a raw address.
        gdz(block);
    }

    internal static void DestroyBlock24_65(NativeBlock24_65* block)
    {
        // Forwards the block to gea unchanged.
        gea(block);
    }

    internal static void DestroyOdPair(OdPair* pair)
    {
        // The same pointer is passed under both pair views that gex expects.
        gex((OoPair*)pair, (OyPair*)pair);
    }

    internal static void DestroyOeQueue(OeQueue* queue)
    {
        // As in DestroyOdPair, one address is handed to gez under two pointer types, so gez reads
        // both views from the same queue memory.
        gez((OqQueue*)queue, (OzPair*)queue);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void FreeCookieHandle(NativeCookie* slot)
    {
        // The slot holds a GCHandle stored as a 64-bit integer. After Free the slot is zeroed so a
        // second free or a later Get sees zero rather than a dangling handle.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // Free releases the handle so its target can be collected. FromIntPtr on a zero slot
        // throws InvalidOperationException, so a second call fails at once instead of freeing some
        // other handle.
        handle.Free();
        *(long*)slot = 0L;
    }

    /// <summary>
    /// Allocates a normal handle with a null target and writes its value into the slot. A value
    /// already in the slot is overwritten without being freed, so the slot should be empty or freed
    /// first. Returning the slot lets a caller chain the call.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static NativeCookie* AllocCookieHandle(NativeCookie* slot)
    {
        *(long*)slot = (long)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return slot;
    }

    internal static void DestroyBlock16_97(NativeBlock16_97* block)
    {
        // The block is reinterpreted as an LbBuffer for gec; only the pointer type changes.
        gec((LbBuffer*)block);
    }

    [SecuritySafeCritical]
    internal static System.Windows.RoutedEventArgs GetRoutedEventArgs(NativeMesa* slot)
    {
        // The slot must hold a live handle from an Alloc* call; a zeroed slot makes FromIntPtr
        // throw.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // A null target gives null here; a target of another type makes the cast throw
        // InvalidCastException.
        return (System.Windows.RoutedEventArgs)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void FreeRoutedEventArgsHandle(NativeMesa* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // The slot is zeroed after Free, so a later Get on it throws from FromIntPtr rather than
        // reading a freed handle.
        handle.Free();
        *(long*)slot = 0L;
    }

    [SecuritySafeCritical]
    internal static WinHost.Document GetDocument(DocumentSlot* slot)
    {
        // Get and To forms are the same read of the handle target; a target of another type makes
        // the cast throw InvalidCastException.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        return (WinHost.Document)handle.Target;
    }

    [SecuritySafeCritical]
    internal static WinHost.Document ToDocument(DocumentSlot* slot)
    {
        // Same read as GetDocument; both return the same object for the same slot.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        return (WinHost.Document)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static DocumentSlot* SetDocument(DocumentSlot* slot, WinHost.Document document)
    {
        // Retargets the existing handle in place; the slot value itself does not change.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // Setting Target needs an allocated handle that has not been freed; a zeroed slot fails
        // earlier, in FromIntPtr.
        handle.Target = document;
        // Returning the slot lets callers chain the set into another expression.
        return slot;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void FreeDocumentHandle(DocumentSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Free();
        *(long*)slot = 0L;
    }

    internal static void ReleaseBlock8_51(NativeBlock8_51* block)
    {
        // A zero pointer means nothing is owned, so release is skipped.
        ulong pointer = (ulong)(*(long*)block);
        // The stored address is passed to ged along with the block itself; unlike
        // ReleaseWindowHandle, the slot keeps its value after ged returns.
        if (pointer != 0ul)
        {
            ged((PeBuffer*)block, pointer);
        }
    }

    internal static void DestroyBlock24_71(NativeBlock24_71* block)
    {
        // Forwards the block to gee unchanged.
        gee(block);
    }

    [SecuritySafeCritical]
    internal static WinHost.WpfApp.PushAutomationFlags GetPushAutomationFlags(PushAutomationFlagsSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // ResetPushAutomationFlags reads through this to compare, test and fetch the current
        // target.
        return (WinHost.WpfApp.PushAutomationFlags)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void FreePushAutomationFlagsHandle(PushAutomationFlagsSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Free();
        *(long*)slot = 0L;
    }

    [SecuritySafeCritical]
    internal static System.Windows.Controls.Canvas GetCanvas(NativeValley* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // A zeroed slot makes FromIntPtr throw; a null target returns null.
        return (System.Windows.Controls.Canvas)handle.Target;
    }

    internal static OsArray* AllocateOsArray(OsBuffer* allocator, ulong _Count)
    {
        // Guard against overflow: the largest count whose byte size (count * 24) still fits in a
        // ulong; anything above it goes to fkf instead of wrapping to a small allocation.
        if (_Count > 768614336404564650ul)
        {
            fkf();
        }
        // Worked example: 100 elements are 2400 bytes and go to @new, 171 elements are 4104 bytes
        // and go to fkm, and 0 elements return null.
        ulong bytes = _Count * 24ul;
        void* memory;
        // Requests of 4096 bytes or more go through fkm, smaller ones through plain new; a zero
        // count returns null without allocating, so callers must accept null for an empty array.
        if (bytes >= 4096ul)
            memory = fkm(bytes);
        else if (bytes != 0ul)
            memory = @new(bytes);
        else
            memory = null;
        return (OsArray*)memory;
    }

    /// <summary>
    /// The holder is read through a PushAutomationFlagsSlot view, so its first 8 bytes must be a
    /// live handle value from an Alloc call.
    /// </summary>
    internal static void ResetPushAutomationFlags(msclr.PushAutomationHandleHolder* holder,
        WinHost.WpfApp.PushAutomationFlags _new_ptr)
    {
        // Reassigning the same object is a no-op; disposing it first would leave the holder
        // pointing at a disposed instance.
        if (GetPushAutomationFlags((PushAutomationFlagsSlot*)holder) != _new_ptr)
        {
            // The getter is called afresh for each test and fetch, and each call re-reads the same
            // handle.
            if (GetPushAutomationFlags((PushAutomationFlagsSlot*)holder) != null)
            {
                WinHost.WpfApp.PushAutomationFlags old = GetPushAutomationFlags((PushAutomationFlagsSlot*)holder);
                // The object is cast straight to IDisposable, so its type must implement that
                // interface. The menu holders below use as instead and skip disposal when the
                // interface is absent.
                if (old != null)
                {
                    ((IDisposable)old).Dispose();
                }
            }
            // The old value is disposed before the slot is retargeted, so the holder only ever
            // owns one live instance.
            SetPushAutomationFlags((PushAutomationFlagsSlot*)holder, _new_ptr);
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static PushAutomationFlagsSlot* SetPushAutomationFlags(PushAutomationFlagsSlot* slot, WinHost.WpfApp.PushAutomationFlags flags)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Target = flags;
        return slot;
    }

    internal static void ReleaseWindowHandle(HandleBlock8G* block)
    {
        // Clears the slot before calling ghm, so the slot never points at an object that is being
        // released.
        ulong pointer = (ulong)(*(long*)block);
        // Zero means nothing is held, and ghm is skipped.
        if (pointer != 0ul)
        {
            *(long*)block = 0L;
            // ghm receives the address that was stored, not the slot.
            ghm(pointer);
        }
    }

    /// <summary>
    /// Releases any window already held, then stores a new one only for a non-null window; passing
    /// null simply empties the slot.
    /// </summary>
    internal static void ResetWindowHandle(HandleBlock8G* block, JWindow* obj)
    {
        // Same release step as ReleaseWindowHandle: the slot is cleared before ghm runs.
        ulong pointer = (ulong)(*(long*)block);
        if (pointer != 0ul)
        {
            *(long*)block = 0L;
            ghm(pointer);
        }
        // Trace: for a slot holding A and a window W, A is released first and the slot then gets
        // the value gfu returns for W. If gfu throws, the slot stays zero rather than keeping A.
        if (obj != null)
        {
            // gfu receives both the converted pointer and the original window.
            HandleBlock8C* windowPtr = jWindowToGhostWindowPtr(obj);
            *(long*)block = gfu(windowPtr, obj);
        }
    }

    internal static void DestroyHandleBlock8F(HandleBlock8F* block)
    {
        // Forwards the block to ghn unchanged.
        ghn(block);
    }

    internal static void destroy(ushort* _first, ushort* last, UshortBuffer* _Al)
    {
    }

    internal static void destroy(DisplayWindow** _first, DisplayWindow** last, DisplayWindowBuffer* _Al)
    {
    }

    internal static void ReleasePjBuffer(PjBuffer* buffer)
    {
        // A zero stored pointer means there is nothing to release.
        ulong pointer = (ulong)(*(long*)buffer);
        // The slot is read but not cleared; gdz receives the raw address through its ulong
        // overload.
        if (pointer != 0ul)
        {
            gdz(pointer);
        }
    }

    internal static void DestroyPkBuffer(PkBuffer* buffer)
    {
        // Reinterprets the buffer as a PmBuffer for gfl.
        gfl((PmBuffer*)buffer);
    }

    internal static OmBuffer* AllocateOmBuffer(OyPair* allocator, ulong _Count)
    {
        // Largest count for which count * 40 fits in a ulong; a bigger count would wrap and
        // under-allocate, so it is routed to fkf first.
        if (_Count > 461168601842738790ul)
        {
            fkf();
        }
        // Worked example: 102 elements are 4080 bytes and go to @new, and 103 elements are 4120
        // bytes and go to fkm.
        ulong bytes = _Count * 40ul;
        void* memory;
        if (bytes >= 4096ul)
            memory = fkm(bytes);
        else if (bytes != 0ul)
            memory = @new(bytes);
        else
            memory = null;
        return (OmBuffer*)memory;
    }

    internal static OpBuffer* AllocateOpBuffer(OzPair* allocator, ulong _Count)
    {
        if (_Count > 461168601842738790ul)
        {
            fkf();
        }
        // Same bound and size split as AllocateOmBuffer, with 40 bytes per element.
        ulong bytes = _Count * 40ul;
        void* memory;
        if (bytes >= 4096ul)
            memory = fkm(bytes);
        else if (bytes != 0ul)
            memory = @new(bytes);
        else
            memory = null;
        return (OpBuffer*)memory;
    }

    /// <summary>
    /// 40 bytes per element matches the size of the Win32 INPUT structure on 64-bit Windows; the
    /// bound and the 4096-byte split follow AllocateOmBuffer.
    /// </summary>
    internal static tagINPUT* AllocateInputs(InputBuffer* allocator, ulong _Count)
    {
        if (_Count > 461168601842738790ul)
        {
            fkf();
        }
        ulong bytes = _Count * 40ul;
        void* memory;
        if (bytes >= 4096ul)
            memory = fkm(bytes);
        else if (bytes != 0ul)
            memory = @new(bytes);
        else
            memory = null;
        return (tagINPUT*)memory;
    }

    internal static JString* AllocateJStrings(JStringBuffer* allocator, ulong _Count)
    {
        // Largest count for which count * 32 fits in a ulong.
        if (_Count > 576460752303423487ul)
        {
            fkf();
        }
        // Worked example: 127 elements are 4064 bytes and go to @new. 128 elements are exactly
        // 4096 bytes and, because the test is inclusive, go to fkm.
        ulong bytes = _Count * 32ul;
        void* memory;
        if (bytes >= 4096ul)
            memory = fkm(bytes);
        else if (bytes != 0ul)
            memory = @new(bytes);
        else
            memory = null;
        return (JString*)memory;
    }

    internal static void DestroyPpBuffer(PpBuffer* buffer)
    {
        // Reinterprets the buffer as a PqBuffer for ghg; DestroyPxBuffer does the same.
        ghg((PqBuffer*)buffer);
    }

    internal static void DestroyPrBuffer(PrBuffer* buffer)
    {
        // Reinterprets the buffer as a PuBuffer for ghh; DestroyPyBuffer does the same.
        ghh((PuBuffer*)buffer);
    }

    internal static void DestroyPvBuffer(PvBuffer* buffer)
    {
    }

    internal static void DeletePwBuffer(PwBuffer* buffer, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        // Frees the 32-byte block only when asked; otherwise the caller keeps ownership of the
        // memory.
        if (_Dealloc)
        {
            // The size passed to delete is the block's fixed 32 bytes.
            delete(buffer, 32ul);
        }
    }

    internal static ushort* AllocateUshorts(UshortBuffer* allocator, ulong _Count)
    {
        // Largest count for which count * 2 fits in a ulong.
        if (_Count > 9223372036854775807ul)
        {
            fkf();
        }
        // Worked example: 2047 ushorts are 4094 bytes and go to @new, and 2048 ushorts are 4096
        // bytes and go to fkm.
        ulong bytes = _Count * 2ul;
        void* memory;
        if (bytes >= 4096ul)
            memory = fkm(bytes);
        else if (bytes != 0ul)
            memory = @new(bytes);
        else
            memory = null;
        return (ushort*)memory;
    }

    internal static DisplayWindow** AllocateDisplayWindows(DisplayWindowBuffer* allocator, ulong _Count)
    {
        // Largest count for which count * 8 fits in a ulong, here for an array of pointers.
        if (_Count > 2305843009213693951ul)
        {
            fkf();
        }
        // Worked example: 511 pointers are 4088 bytes and go to @new, and 512 pointers are 4096
        // bytes and go to fkm.
        ulong bytes = _Count * 8ul;
        void* memory;
        if (bytes >= 4096ul)
            memory = fkm(bytes);
        else if (bytes != 0ul)
            memory = @new(bytes);
        else
            memory = null;
        return (DisplayWindow**)memory;
    }

    internal static void DestroyPxBuffer(PxBuffer* buffer)
    {
        ghg((PqBuffer*)buffer);
    }

    internal static void DestroyPyBuffer(PyBuffer* buffer)
    {
        ghh((PuBuffer*)buffer);
    }

    /// <summary>
    /// The result depends on buq at the moment of the call, so buq must hold its value before this
    /// runs. InitFindOptionsB and InitFindOptionsC repeat the pattern for other field pairs.
    /// </summary>
    internal static void InitFindOptionsA()
    {
        // Find options are the base set plus WrapAround.
        buo = buq | DtFindOptions.WrapAround;
    }

    internal static void DestroyFgBuffer(FgBuffer* buffer)
    {
        // Reinterprets the buffer as an RiBuffer for gky, the same routine DestroyRiBuffer calls
        // directly.
        gky((RiBuffer*)buffer);
    }

    internal static void ClearRecentFiles(WinHost.HostServices* services)
    {
        // Clears the whole recent-file list; the argument passed is true.
        WinHost.RecentFiles.removeAll(true);
    }

    internal static void ReleaseWindowMenuSnapshot(WindowMenuSnapshot* snapshot)
    {
    }

    internal static void ExecuteMenuItem(l.WPFWindowMenuSnapshot* snapshot, GMenuItem* item)
    {
        // Runs the item through the window manager with an empty string as the second argument;
        // the snapshot is not used.
        WinHost.WindowMgr.Instance.executeGMenuItem(item, "");
    }

    internal static void PortableMenuDestroyed(WinHost.HostServices* services)
    {
        // Forwards the notice to the window manager singleton.
        WinHost.WindowMgr.Instance.onPortableMenuDestroyed();
    }

    internal static void ReleaseComboBoxMenuStream(ComboBoxMenuStream* stream)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool MenuBitmapIsValid(GMenuBitmapWPF* bitmap)
    {
        // Returns true for any pointer, null included; the U1 attribute marshals the result as a
        // single byte.
        return true;
    }

    internal static void DestroyReBuffer(ReBuffer* buffer)
    {
        gkv(buffer);
    }

    internal static void DestroyRgBuffer(RgBuffer* buffer)
    {
        gkx(buffer);
    }

    [SecuritySafeCritical]
    internal static WinHost.View GetView(ViewSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // Same read as ToView; a zeroed slot throws in FromIntPtr.
        return (WinHost.View)handle.Target;
    }

    [SecuritySafeCritical]
    internal static WinHost.View ToView(ViewSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        return (WinHost.View)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void FreeViewHandle(ViewSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Free();
        *(long*)slot = 0L;
    }

    internal static void DestroyRiBuffer(RiBuffer* buffer)
    {
        // Forwards the buffer to gky, which DestroyFgBuffer also reaches through a cast.
        gky(buffer);
    }

    [SecuritySafeCritical]
    internal static IList<string> GetStringList(NativeMeadow* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // The target must be an IList<string> or null; any other type makes the cast throw.
        return (IList<string>)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void FreeStringListHandle(NativeMeadow* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Free();
        *(long*)slot = 0L;
    }

    internal static QwArray* AllocateQwArray(QwBuffer* allocator, ulong _Count)
    {
        if (_Count > 2305843009213693951ul)
        {
            fkf();
        }
        // 8 bytes per element: 511 elements give 4088 bytes for @new, and 512 give 4096 for fkm.
        ulong bytes = _Count * 8ul;
        void* memory;
        if (bytes >= 4096ul)
            memory = fkm(bytes);
        else if (bytes != 0ul)
            memory = @new(bytes);
        else
            memory = null;
        return (QwArray*)memory;
    }

    internal static RrArray* AllocateRrArray(RrBuffer* allocator, ulong _Count)
    {
        if (_Count > 768614336404564650ul)
        {
            fkf();
        }
        // 24 bytes per element with the same bound as AllocateOsArray: 170 elements give 4080
        // bytes for @new, and 171 give 4104 for fkm.
        ulong bytes = _Count * 24ul;
        void* memory;
        if (bytes >= 4096ul)
            memory = fkm(bytes);
        else if (bytes != 0ul)
            memory = @new(bytes);
        else
            memory = null;
        return (RrArray*)memory;
    }

    internal static void DestroyRsBuffer(RsBuffer* buffer)
    {
    }

    internal static void DestroyRtBuffer(RtBuffer* buffer)
    {
        // Reinterprets the buffer as an RuBuffer for glq.
        glq((RuBuffer*)buffer);
    }

    internal static void ReleaseClearGuard(RbList._Clear_guard* guard)
    {
        // Zero means there is no guard target. Otherwise glu gets the stored address, and the
        // guard is not cleared afterwards.
        ulong pointer = (ulong)(*(long*)guard);
        if (pointer != 0ul)
        {
            glu(pointer);
        }
    }

    internal static void DestroyFmBuffer(FmBuffer* buffer)
    {
        // Reinterprets the buffer as a GuBuffer for fmi.
        fmi((GuBuffer*)buffer);
    }

    internal static void InitFindOptionsB()
    {
        // Same pattern as InitFindOptionsA: byc must be set first, and bya receives it with
        // WrapAround added.
        bya = byc | DtFindOptions.WrapAround;
    }

    internal static void DeleteWindowClassIterator(NativeBlock8_58* block)
    {
        // The slot holds the iterator pointer; zero means there is none to delete.
        ulong pointer = (ulong)(*(long*)block);
        if (pointer != 0ul)
        {
            WindowClassIterator* iterator = (WindowClassIterator*)pointer;
            // The iterator is reset through init_ before its 32-byte block is freed.
            jGetBinaryWindows_init(iterator);
            delete(iterator, 32ul);
        }
    }

    internal static void DeletePopupMenu(NativeBlock8_50* block)
    {
        ulong pointer = (ulong)(*(long*)block);
        if (pointer != 0ul)
        {
            // gmr tears down the popup menu, and its 176-byte block is then freed with the
            // matching size.
            WPFPopupMenu* menu = (WPFPopupMenu*)pointer;
            gmr(menu);
            delete(menu, 176ul);
        }
    }

    internal static void ResetContextMenu(msclr.ContextMenuHandle* holder, System.Windows.Controls.ContextMenu _new_ptr)
    {
        // Same reset pattern: skip when unchanged, dispose the previous menu only if it implements
        // IDisposable, then store the new one (which may be null).
        if (GetContextMenu((NativeYonder*)holder) != _new_ptr)
        {
            if (GetContextMenu((NativeYonder*)holder) != null)
            {
                // as yields null for a type that does not implement IDisposable, so such a menu is
                // simply replaced without disposal.
                IDisposable old = (object)GetContextMenu((NativeYonder*)holder) as IDisposable;
                if (old != null)
                {
                    old.Dispose();
                }
            }
            // SetContextMenu retargets the same handle, so the slot value itself does not change.
            SetContextMenu((NativeYonder*)holder, _new_ptr);
        }
    }

    internal static void ResetSearchTextBox(msclr.SearchTextBoxHandle* holder, WinHost.CSharp.SearchTextBox _new_ptr)
    {
        // Same reset pattern as the context menu holder, for the search text box.
        if (GetSearchTextBox((SearchTextBoxSlot*)holder) != _new_ptr)
        {
            if (GetSearchTextBox((SearchTextBoxSlot*)holder) != null)
            {
                IDisposable old = (object)GetSearchTextBox((SearchTextBoxSlot*)holder) as IDisposable;
                if (old != null)
                {
                    old.Dispose();
                }
            }
            SetSearchTextBox((SearchTextBoxSlot*)holder, _new_ptr);
        }
    }

    [SecuritySafeCritical]
    internal static WPFPopupMenu.delegate_proxy_type GetPopupMenuDelegate(PopupMenuProxySlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // Get and To forms read the same handle and return the same delegate.
        return (WPFPopupMenu.delegate_proxy_type)handle.Target;
    }

    [SecuritySafeCritical]
    internal static WPFPopupMenu.delegate_proxy_type ToPopupMenuDelegate(PopupMenuProxySlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        return (WPFPopupMenu.delegate_proxy_type)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static PopupMenuProxySlot* SetPopupMenuDelegate(PopupMenuProxySlot* slot, WPFPopupMenu.delegate_proxy_type proxy)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // Retargets the existing handle; the slot keeps its value.
        handle.Target = proxy;
        return slot;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void FreePopupMenuDelegateHandle(PopupMenuProxySlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Free();
        *(long*)slot = 0L;
    }

    /// <summary>
    /// Same allocation as AllocCookieHandle: a handle with a null target is written over whatever
    /// the slot held.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static PopupMenuProxySlot* AllocPopupMenuDelegateHandle(PopupMenuProxySlot* slot)
    {
        *(long*)slot = (long)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return slot;
    }

    [SecuritySafeCritical]
    internal static System.Windows.Controls.ContextMenu GetContextMenu(NativeYonder* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // ResetContextMenu reads through this to compare the current menu with the new one before
        // replacing it.
        return (System.Windows.Controls.ContextMenu)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static NativeYonder* SetContextMenu(NativeYonder* slot, System.Windows.Controls.ContextMenu menu)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Target = menu;
        return slot;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void FreeContextMenuHandle(NativeYonder* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Free();
        *(long*)slot = 0L;
    }

    [SecuritySafeCritical]
    internal static WinHost.CSharp.SearchTextBox GetSearchTextBox(SearchTextBoxSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // ResetSearchTextBox reads through this for its comparison and its disposal check.
        return (WinHost.CSharp.SearchTextBox)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static SearchTextBoxSlot* SetSearchTextBox(SearchTextBoxSlot* slot, WinHost.CSharp.SearchTextBox textBox)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Target = textBox;
        return slot;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void FreeSearchTextBoxHandle(SearchTextBoxSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Free();
        *(long*)slot = 0L;
    }

    [SecuritySafeCritical]
    internal static WinHost.ELRORIASubMenu GetSubMenu(SubMenuSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // ResetSubMenu reads through this for its comparison and its disposal check.
        return (WinHost.ELRORIASubMenu)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void FreeSubMenuHandle(SubMenuSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Free();
        *(long*)slot = 0L;
    }

    internal static void ResetSubMenu(msclr.ElroriaSubMenuHandle* holder, WinHost.ELRORIASubMenu _new_ptr)
    {
        // Same reset pattern as the context menu holder, for the submenu.
        if (GetSubMenu((SubMenuSlot*)holder) != _new_ptr)
        {
            if (GetSubMenu((SubMenuSlot*)holder) != null)
            {
                IDisposable old = (object)GetSubMenu((SubMenuSlot*)holder) as IDisposable;
                if (old != null)
                {
                    old.Dispose();
                }
            }
            // The new submenu may be null, which leaves the handle allocated with an empty target.
            SetSubMenu((SubMenuSlot*)holder, _new_ptr);
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static SubMenuSlot* SetSubMenu(SubMenuSlot* slot, WinHost.ELRORIASubMenu subMenu)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Target = subMenu;
        return slot;
    }

    // This copy's two progress polls: the main row's and the top row's cancel (Module1.ProgressAndScrolling.cs).
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ProgressWindowFlagA(ProgressWindow* window)
    {
        // Returns the result of IsCancelled unchanged.
        return IsCancelled(window);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ProgressWindowFlagB(ProgressWindow* window)
    {
        // Returns the result of HasPendingUpdate unchanged.
        return HasPendingUpdate(window);
    }

    [SecuritySafeCritical]
    internal static WinHost.HostProgressBar GetProgressBar(ProgressBarSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        return (WinHost.HostProgressBar)handle.Target;
    }

    [SecuritySafeCritical]
    internal static WinHost.HostProgressBar ToProgressBar(ProgressBarSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // Same read as GetProgressBar.
        return (WinHost.HostProgressBar)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static ProgressBarSlot* SetProgressBar(ProgressBarSlot* slot, WinHost.HostProgressBar progressBar)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // Retargets the handle in place; the slot value stays the same.
        handle.Target = progressBar;
        return slot;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void FreeProgressBarHandle(ProgressBarSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Free();
        *(long*)slot = 0L;
    }

    /// <summary>
    /// Same allocation pattern as the other Alloc* helpers; pair it with FreeProgressBarHandle.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static ProgressBarSlot* AllocProgressBarHandle(ProgressBarSlot* slot)
    {
        *(long*)slot = (long)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return slot;
    }

    internal static void InitFindOptionsC()
    {
        // cbz must be set before this runs; cbx receives it with WrapAround added.
        cbx = cbz | DtFindOptions.WrapAround;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostControlOwnerCheck(HostControlOwner* owner)
    {
        // Returns false for every owner, null included.
        return false;
    }

    internal static void ReleaseScrollable(WinHost.WPFScrollable* scrollable)
    {
    }

    internal static WinHost.HostScrollableBase* CreateScrollable(WinHost.HostServices* services, Scrollable* scrollable)
    {
        // Raw 96-byte block; if the gqy constructor throws, the finally below frees it so the
        // block does not leak. After success, ownership passes to the caller.
        WinHost.WPFScrollable* memory = (WinHost.WPFScrollable*)@new(96ul);
        // The flag is set only after gqy returns, so the finally block can tell a completed
        // construction from one that threw.
        bool constructed = false;
        WinHost.WPFScrollable* result;
        try
        {
            // A null allocation gives a null result rather than constructing into nothing.
            result = memory != null ? gqy(memory, scrollable) : (WinHost.WPFScrollable*)null;
            constructed = true;
        }
        finally
        {
            // Only reached without the flag when construction threw; the exception still
            // propagates after the memory is released.
            if (!constructed)
            {
                delete(memory, 96ul);
            }
        }
        // The pointer cast keeps the same address, so the caller receives the WPFScrollable block
        // typed as its base. Trace: if @new returns null, result is null, the flag is still set,
        // and null is returned without a delete.
        return (WinHost.HostScrollableBase*)result;
    }

    internal static void ReleaseScrollableBase(WinHost.HostScrollableBase* scrollable)
    {
    }

    [SecuritySafeCritical]
    internal static WinHost.WPFScrollable.delegate_proxy_type GetScrollableDelegate(ScrollableProxySlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // Same read as ToScrollableDelegate.
        return (WinHost.WPFScrollable.delegate_proxy_type)handle.Target;
    }

    [SecuritySafeCritical]
    internal static WinHost.WPFScrollable.delegate_proxy_type ToScrollableDelegate(ScrollableProxySlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        return (WinHost.WPFScrollable.delegate_proxy_type)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static ScrollableProxySlot* SetScrollableDelegate(ScrollableProxySlot* slot, WinHost.WPFScrollable.delegate_proxy_type proxy)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // Retargets the existing handle in place.
        handle.Target = proxy;
        return slot;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void FreeScrollableDelegateHandle(ScrollableProxySlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Free();
        *(long*)slot = 0L;
    }

    /// <summary>
    /// Writes a handle with a null target over the slot's prior value; release it with
    /// FreeScrollableDelegateHandle.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static ScrollableProxySlot* AllocScrollableDelegateHandle(ScrollableProxySlot* slot)
    {
        *(long*)slot = (long)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return slot;
    }

    [SecuritySafeCritical]
    internal static WinHost.HostControlCanvas GetHostControlCanvas(HostControlCanvasSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // A zeroed slot throws in FromIntPtr; a null target returns null.
        return (WinHost.HostControlCanvas)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void FreeHostControlCanvasHandle(HostControlCanvasSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Free();
        *(long*)slot = 0L;
    }

    [SecuritySafeCritical]
    internal static WinHost.CSharp.ScrollInfoPanel GetScrollInfoPanel(ScrollInfoPanelSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // As with the canvas slot, a zeroed slot throws and a null target returns null.
        return (WinHost.CSharp.ScrollInfoPanel)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void FreeScrollInfoPanelHandle(ScrollInfoPanelSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        handle.Free();
        *(long*)slot = 0L;
    }

    [SecuritySafeCritical]
    internal static WinHost.ClickThruScrollViewer GetScrollViewer(ClickThruScrollViewerSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // The target is cast to ClickThruScrollViewer, so a target of another type throws
        // InvalidCastException.
        return (WinHost.ClickThruScrollViewer)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void FreeScrollViewerHandle(ClickThruScrollViewerSlot* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)slot));
        // Like every Free* helper here, the slot is zeroed after Free, so a later read throws
        // instead of using a freed handle.
        handle.Free();
        *(long*)slot = 0L;
    }
}
