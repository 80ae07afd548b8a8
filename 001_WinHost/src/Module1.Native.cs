// Stand-in declarations of the native ELRORIA engine (ELRORIA.dll, a host that is not rebuilt):
// what Module1 calls in the engine, in Win32 and in the C++ runtime, and the engine's globals.
// The few <Module> helpers that hand managed objects across are written here over the engine's
// GCHandle slots.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

internal unsafe partial class Module1
{
    /// <summary>The engine library every native import binds to.</summary>
    internal const string Engine = "C:/work/sw/elroria/cplusplus/ELRORIA.dll";

    // Win32 and GDI+.
    [DllImport("user32.dll")] internal static extern int GetSystemMetrics(int nIndex);
    /// <summary>
    /// Starts a batch of window moves sized for nNumWindows. The handle it returns is what
    /// DeferWindowPos takes. A null return means the batch could not be allocated, and then no
    /// moves can be queued.
    /// </summary>
    [DllImport("user32.dll")] internal static extern void* BeginDeferWindowPos(int nNumWindows);
    /// <summary>
    /// Each call may return a different batch handle than the one passed in. The next
    /// DeferWindowPos or EndDeferWindowPos call must use the returned handle. A null return means
    /// the whole batch was dropped. hWndInsertAfter is declared nint so that z-order values can be
    /// passed as plain numbers as well as real window handles.
    /// </summary>
    [DllImport("user32.dll")] internal static extern void* DeferWindowPos(void* hWinPosInfo, void* hWnd, nint hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);
    /// <summary>
    /// Applies every queued move in one step, so the windows repaint once rather than after each
    /// single move. This call frees the batch handle. Bool marshals the four-byte Win32 BOOL,
    /// unlike the one-byte U1 used for the engine's bool results further down.
    /// </summary>
    [DllImport("user32.dll")] [return: MarshalAs(UnmanagedType.Bool)] internal static extern bool EndDeferWindowPos(void* hWinPosInfo);
    /// <summary>
    /// Returns null when no window stands in the relation that uCmd asks for, so callers walking
    /// siblings or children stop on null.
    /// </summary>
    [DllImport("user32.dll")] internal static extern HWND__* GetWindow(HWND__* hWnd, uint uCmd);
    /// <summary>
    /// Reads the 32-bit window value at nIndex through the Unicode (W) form of the call. The value
    /// is read as a plain int, so flag bits are tested on that int.
    /// </summary>
    [DllImport("user32.dll")] internal static extern int GetWindowLongW(HWND__* hWnd, int nIndex);
    /// <summary>
    /// Returns the previous 32-bit value at nIndex. A style change written this way shows on screen
    /// only after the frame is refreshed, for example by SetWindowPos with the frame-changed flag.
    /// </summary>
    [DllImport("user32.dll")] internal static extern int SetWindowLongW(HWND__* hWnd, int nIndex, int dwNewLong);
    /// <summary>
    /// uFlags is an int here but a uint in DeferWindowPos. The flag bits are the same in both, so a
    /// value can be cast between the two without changing its meaning.
    /// </summary>
    [DllImport("user32.dll")] [return: MarshalAs(UnmanagedType.Bool)] internal static extern bool SetWindowPos(HWND__* hWnd, HWND__* hWndInsertAfter, int x, int y, int cx, int cy, int uFlags);
    /// <summary>
    /// The system may refuse the request and return false when this process may not take the
    /// foreground. In that case the window's taskbar button flashes instead, so callers must not
    /// assume the window became active.
    /// </summary>
    [DllImport("user32.dll")] [return: MarshalAs(UnmanagedType.Bool)] internal static extern bool SetForegroundWindow(HWND__* hWnd);
    /// <summary>
    /// For an owned top-level window this returns the owner rather than a parent. It returns null
    /// when the window has neither a parent nor an owner.
    /// </summary>
    [DllImport("user32.dll")] internal static extern HWND__* GetParent(HWND__* hWnd);
    /// <summary>
    /// Returns null when hDlg has no child window with that control ID, so callers check for null
    /// before sending to the result.
    /// </summary>
    [DllImport("user32.dll")] internal static extern HWND__* GetDlgItem(HWND__* hDlg, int nIDDlgItem);
    /// <summary>
    /// Returns nonzero only while the handle names an existing window. Window handles can be reused
    /// after a window is destroyed, so a nonzero result does not prove it is still the same window.
    /// </summary>
    [DllImport("user32.dll")] internal static extern int IsWindow(HWND__* hWnd);
    /// <summary>
    /// The point is in screen coordinates and is passed by value. Hidden and disabled windows are
    /// skipped, and the call returns null when no window covers the point.
    /// </summary>
    [DllImport("user32.dll")] internal static extern HWND__* WindowFromPoint(tagPOINT point);
    /// <summary>
    /// Text and caption must be zero-terminated UTF-16. The result is the ID of the button pressed,
    /// or 0 on failure. The box runs its own modal message loop, so other windows of the thread
    /// keep getting messages while it is open.
    /// </summary>
    [DllImport("user32.dll")] internal static extern int MessageBoxW(HWND__* hWnd, char* lpText, char* lpCaption, uint uType);
    /// <summary>
    /// Waits until the target window procedure has handled the message, also when that window
    /// belongs to another thread. On a 64-bit process the 64-bit wParam, lParam and result match
    /// WPARAM, LPARAM and LRESULT.
    /// </summary>
    [DllImport("user32.dll")] internal static extern long SendMessageW(HWND__* hWnd, uint msg, ulong wParam, long lParam);
    /// <summary>
    /// Changes the DPI awareness of the calling thread only. It returns the previous context, which
    /// is the value to pass back later to restore it. A result of 0 means the context given was not
    /// accepted.
    /// </summary>
    [DllImport("user32.dll")] internal static extern long SetThreadDpiAwarenessContext(long dpiContext);
    /// <summary>
    /// The right and bottom edges are exclusive, so (0, 0, 10, 10) covers 10 by 10 pixels. The
    /// caller owns the returned region until it is handed to the system, and otherwise deletes it
    /// with DeleteObject.
    /// </summary>
    [DllImport("gdi32.dll")] internal static extern void* CreateRectRgn(int left, int top, int right, int bottom);
    /// <summary>
    /// The HANDLE is carried as a 64-bit ulong. The result is nonzero on success and 0 on failure.
    /// </summary>
    [DllImport("kernel32.dll")] internal static extern int CloseHandle(ulong hObject);
    /// <summary>
    /// Closes only search handles opened by the FindFirstFile family of calls, not general handles.
    /// The result is nonzero on success.
    /// </summary>
    [DllImport("kernel32.dll")] internal static extern int FindClose(ulong hFindFile);
    /// <summary>
    /// Raises a breakpoint exception in the calling process. Without an attached debugger, that
    /// exception takes the normal unhandled-exception path.
    /// </summary>
    [DllImport("kernel32.dll")] internal static extern void DebugBreak();
    /// <summary>
    /// Returns nonzero when a user-mode debugger is attached to this process. A kernel debugger is
    /// not seen by this check.
    /// </summary>
    [DllImport("kernel32.dll")] internal static extern int IsDebuggerPresent();
    /// <summary>
    /// Milliseconds since system start, as a 64-bit count. Unlike the 32-bit GetTickCount, it does
    /// not wrap after about 49.7 days. Its step is the system timer tick, often 10 to 16 ms, so
    /// short intervals measured with it are coarse.
    /// </summary>
    [DllImport("kernel32.dll")] internal static extern ulong GetTickCount64();
    /// <summary>
    /// Mixes the pointer with a secret kept for this process. DecodePointer in the same process
    /// gives the pointer back, and an encoded value means nothing anywhere else. A null pointer
    /// does not encode to null, which is why the exit list code decodes before it tests for null.
    /// </summary>
    [DllImport("kernel32.dll")] internal static extern void* EncodePointer(void* ptr);
    /// <summary>
    /// Reverses EncodePointer. Decoding a value that was never encoded yields an arbitrary pointer.
    /// That is why every begin, end and entry of the exit lists is written through EncodePointer.
    /// </summary>
    [DllImport("kernel32.dll")] internal static extern void* DecodePointer(void* ptr);
    /// <summary>
    /// GDI+ objects are carried as 64-bit handles. The int result is the GDI+ status, where 0 means
    /// Ok.
    /// </summary>
    [DllImport("gdiplus.dll")] internal static extern int GdipDeleteGraphics(long graphics);
    /// <summary>
    /// Frees a GDI+ pen. As with the graphics call above, the status 0 means Ok, and the handle
    /// must not be used after this call.
    /// </summary>
    [DllImport("gdiplus.dll")] internal static extern int GdipDeletePen(long pen);
    [DllImport("gdiplus.dll")] internal static extern void GdipFree(void* ptr);

    // C and C++ runtime.
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern void exit(int code);
    /// <summary>
    /// Calls the C++ terminate handler, which aborts the process by default. It does not return, so
    /// nothing after the call runs.
    /// </summary>
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern void terminate();
    /// <summary>
    /// Runs the C runtime's exit-time cleanup, such as registered atexit functions and stream
    /// flushing, but leaves the process running. exit, by contrast, also ends the process.
    /// </summary>
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern void _cexit();
    /// <summary>
    /// Destroys the std::exception_ptr object stored at ptr, dropping its reference to the
    /// exception it holds.
    /// </summary>
    [DllImport("msvcp140.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern void __ExceptionPtrDestroy(void* ptr);
    /// <summary>
    /// Scans [first, last) for the first 8-byte element equal to value. It returns that element's
    /// address, or last when there is no match, so an empty range returns first.
    /// </summary>
    [DllImport("msvcp140.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern void* __std_find_trivial_8(void* first, void* last, ulong value);

    /// <summary>
    /// Static fields in this class start at zero, false or null, and keep that value until code
    /// assigns them. A struct field starts with every member zeroed, and a pointer field starts as
    /// null.
    /// </summary>
    internal static int __isa_available;
    internal static uint __scrt_native_dllmain_reason;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;
    /// <summary>
    /// Encoded begin of the app-domain exit list that _app_exit_callback runs. It is decoded before
    /// use, so anything stored here must have come from EncodePointer.
    /// </summary>
    internal static delegate*<void>* __onexitbegin_app_domain;
    /// <summary>
    /// Encoded pointer one past the last entry of the app-domain list. With begin, it bounds the
    /// entries RunExitFunctions walks backwards.
    /// </summary>
    internal static delegate*<void>* __onexitend_app_domain;
    internal static int __exit_list_size_app_domain;
    // The process exit list (begin, end, capacity), kept encoded like the app-domain one.
    internal static delegate*<void>* exitListBegin;
    /// <summary>
    /// Encoded pointer one past the last used entry of the process list. AddExitFunction writes it
    /// again on every successful add, after it has stored the new entry.
    /// </summary>
    internal static delegate*<void>* exitListEnd;
    /// <summary>
    /// Capacity of the process list in entries, not bytes. AddExitFunction doubles it when the list
    /// is full: 8 becomes 16, and on a 64-bit process the block grows to 128 bytes.
    /// </summary>
    internal static int exitListCapacity;
    // GCHandle of the module's lock object (StoreLockObject stores it, GetLockObject reads it,
    // FreeLockObject frees it).
    internal static void* lockObjectHandle;

    /// <summary>Memory for native objects; the engine's own allocations come from the engine.</summary>
    internal static void* @new(ulong size) => size == 0 ? null : Marshal.AllocHGlobal((IntPtr)(long)size).ToPointer();
    internal static void* OperatorNew(ulong size) => @new(size);
    internal static void delete(void* p) => Marshal.FreeHGlobal((IntPtr)p);
    /// <summary>
    /// The size is not needed, because the allocator behind FreeHGlobal keeps each block's own
    /// length.
    /// </summary>
    internal static void delete(void* p, ulong size) => delete(p);
    /// <summary>
    /// Sized delete in operator form. Like the other sized form, it drops the size and frees
    /// through delete.
    /// </summary>
    internal static void OperatorDelete(void* p, ulong size) => delete(p);
    /// <summary>
    /// A C++ array size too large to allocate surfaces here as an OverflowException carrying the
    /// C++ message text.
    /// </summary>
    internal static void ThrowBadArrayLength() => throw new OverflowException("bad array new length");

    /// <summary>Adds an exit function to the process list that _exit_callback runs, growing it when full.</summary>
    internal static int _atexit_m(delegate*<void> func) => AddExitFunction(ref exitListBegin, ref exitListEnd, ref exitListCapacity, func);

    /// <summary>
    /// Runs the process exit list, last registered first. The list is neither cleared nor reset
    /// afterwards, so its entries stay registered and a second call runs them again.
    /// </summary>
    internal static void _exit_callback() => RunExitFunctions(exitListBegin, exitListEnd);

    /// <summary>
    /// Runs the app-domain exit list through the same walk as the process list. Its begin and end
    /// fields must hold encoded values, just as the process list's do.
    /// </summary>
    internal static void _app_exit_callback() => RunExitFunctions(__onexitbegin_app_domain, __onexitend_app_domain);

    /// <summary>
    /// Adds func to an encoded list and returns -1 when begin decodes to null, meaning the list was
    /// never set up, or 0 after the add. Example: capacity 4 with 4 entries used triggers a
    /// regrowth to 8 entries; func goes into the fifth slot, end moves one past it, and capacity
    /// becomes 8. The ref parameters are how the moved begin, the new end and the doubled capacity
    /// reach the caller's fields.
    /// </summary>
    private static int AddExitFunction(ref delegate*<void>* encodedBegin, ref delegate*<void>* encodedEnd, ref int size, delegate*<void> func)
    {
        // Both bounds are stored encoded and must be decoded before any arithmetic. Raw encoded
        // values are not addresses, so subtracting them would give nonsense.
        var begin = (delegate*<void>*)DecodePointer(encodedBegin);
        var end = (delegate*<void>*)DecodePointer(encodedEnd);
        // A null begin means no block exists to grow or write into, so the add fails with -1 and
        // leaves the fields untouched.
        if (begin == null)
            return -1;
        // Pointer difference counts entries, not bytes. For example, end 32 bytes past begin gives
        // 4 on a 64-bit process.
        long used = end - begin;
        // The list is full when the used entries reach the capacity. The new entry then needs a
        // larger block first.
        if (used >= size)
        {
            // Reallocation may move the block, after which the old begin and any pointer into it
            // are invalid. The new size is twice the capacity times the size of a pointer.
            begin = (delegate*<void>*)Marshal.ReAllocHGlobal((IntPtr)begin, (IntPtr)(2L * size * sizeof(void*))).ToPointer();
            // end is rebuilt from the new begin so it points into the moved block at the same
            // entry count.
            end = begin + used;
            size *= 2;
            // begin is encoded again only when the block may have moved. Otherwise the stored
            // encoded value is still correct.
            encodedBegin = (delegate*<void>*)EncodePointer(begin);
        }
        *end++ = (delegate*<void>)EncodePointer(func);
        // end is published only after the new slot holds its value. A walk of the list therefore
        // never covers an unwritten entry.
        encodedEnd = (delegate*<void>*)EncodePointer(end);
        // 0 tells _atexit_m's caller that the function is registered.
        return 0;
    }

    /// <summary>Runs the exit functions last registered first.</summary>
    private static void RunExitFunctions(delegate*<void>* encodedBegin, delegate*<void>* encodedEnd)
    {
        // Decoding restores the real bounds. An encoded null decodes back to null, which the next
        // test relies on.
        var begin = (delegate*<void>*)DecodePointer(encodedBegin);
        var end = (delegate*<void>*)DecodePointer(encodedEnd);
        // A list that was never set up has nothing to run.
        if (begin == null)
            return;
        // The pre-decrement starts at the last entry and stops after begin. With three entries it
        // calls the entries at 2, 1 and 0. With begin equal to end, the loop body never runs.
        while (--end >= begin)
        {
            // Entries are stored encoded by AddExitFunction, so each one is decoded before it is
            // tested and called.
            var func = (delegate*<void>)DecodePointer(*end);
            // An entry that decodes to null is skipped rather than called, and the walk goes on to
            // the earlier entries.
            if (func != null)
                func();
        }
    }

    /// <summary>
    /// Returns null until StoreLockObject has run, and again after FreeLockObject. Otherwise it
    /// returns the object the stored GCHandle points to.
    /// </summary>
    internal static object GetLockObject() => lockObjectHandle == null ? null : ((GCHandle)new IntPtr(lockObjectHandle)).Target;

    /// <summary>
    /// GCHandle.Alloc gives a strong handle, so the object stays alive even with no other
    /// reference. It stays alive until FreeLockObject frees the handle.
    /// </summary>
    internal static void StoreLockObject(object value) => lockObjectHandle = ((IntPtr)GCHandle.Alloc(value)).ToPointer();

    /// <summary>
    /// Frees the lock object's handle. The null test makes a second call do nothing.
    /// </summary>
    internal static void FreeLockObject()
    {
        // Only a stored handle is freed. Converting a null slot to a GCHandle and freeing it would
        // throw.
        if (lockObjectHandle != null)
        {
            ((GCHandle)new IntPtr(lockObjectHandle)).Free();
            // Clearing the slot makes GetLockObject return null instead of reading a freed handle,
            // whose Target throws InvalidOperationException.
            lockObjectHandle = null;
        }
    }

    // Managed objects the engine keeps in GCHandle slots of its own objects.
    private static T SlotTarget<T>(void* slot) where T : class => slot == null || *(long*)slot == 0 ? null : ((GCHandle)new IntPtr(*(long*)slot)).Target as T;

    /// <summary>
    /// A null window gives null. Otherwise the engine's view slot for the window is read, and an
    /// empty slot or a target that is not an AnalysisView also gives null.
    /// </summary>
    internal static WinHost.AnalysisView WPFDisplayWindowImpl_getAnalysisView(WPFDisplayWindowImpl* w) => w == null ? null : SlotTarget<WinHost.AnalysisView>(WPFDisplayWindowImpl_viewSlot(w));
    /// <summary>
    /// Returns exactly what WPFDisplayWindowImpl_getAnalysisView returns for the same window.
    /// </summary>
    internal static WinHost.AnalysisView WPFDisplayWindowImpl_getAnalysisViewBase(WPFDisplayWindowImpl* w) => WPFDisplayWindowImpl_getAnalysisView(w);

    /// <summary>
    /// The engine made a display window: its document (holding the display window) and its frame
    /// are made, the document takes the view, and the view goes into the window's view slot (the
    /// handle the engine allocated there, AllocEmptyHandle), where the display bridges read it. A
    /// parented tool window becomes the tool child of the view of the display window it was made for.
    /// </summary>
    internal static WinHost.AnalysisView CreateAnalysisView(WPFDisplayWindowImpl* w)
    {
        // The document exists before the view, so the view can be registered with a document that
        // already knows its display window.
        var document = new WinHost.Document();
        document.setDisplayWindow(w);
        var view = new WinHost.AnalysisView(w);
        document.addView(view);
        var slot = (AnalysisViewHandle*)WPFDisplayWindowImpl_viewSlot(w);
        // A slot that already holds a handle is reused. Only a zero slot gets a fresh handle, so
        // StoreAnalysisView always has a handle to write into.
        if (*(long*)slot == 0)
            AllocEmptyHandle(slot);
        // Once the view is stored in the slot, the display bridges that read the slot through
        // WPFDisplayWindowImpl_getAnalysisView find it.
        StoreAnalysisView(slot, view);
        // Only a parented tool window is attached to another view. Other windows are done once
        // their own slot is filled.
        if (view.isParentedToolWindow())
            WPFDisplayWindowImpl_getAnalysisView(WPFDisplayWindowImpl_getToolWindowOwner(w))?.addToolChildView(view);
        // The new view is returned even when it was not attached as a tool child.
        return view;
    }
    /// <summary>
    /// Goes from the context to its display window, then to that window's view. A null display
    /// window yields null through the null test in WPFDisplayWindowImpl_getAnalysisView.
    /// </summary>
    internal static WinHost.AnalysisView WPFWContext_getAnalysisView(WPFWContext* wc) => WPFDisplayWindowImpl_getAnalysisView(WPFWContext_getDisplayWindow(wc));
    /// <summary>
    /// Same path as for a context, starting from a scrollable's display window.
    /// </summary>
    internal static WinHost.AnalysisView GetScrollableAnalysisView(WinHost.WPFScrollable* s) => WPFDisplayWindowImpl_getAnalysisView(WPFScrollable_getDisplayWindow(s));
    /// <summary>
    /// The tooltip comes from the timer's slot. An empty slot, or a handle whose target is not a
    /// ToolTip, gives null.
    /// </summary>
    internal static ToolTip GetToolTipTimerToolTip(ToolTipTimer* timer) => SlotTarget<ToolTip>(ToolTipTimer_toolTipSlot(timer));
    /// <summary>
    /// index is passed to the engine unchanged to choose the button's slot. The target is returned
    /// as object with no type check.
    /// </summary>
    internal static object GetRadioBoxButton(WinHost.abi* radioBox, int index) => SlotTarget<object>(RadioBoxDisplay_buttonSlot(radioBox, index));

    /// <summary>
    /// Unlike SlotTarget, this reads the handle without testing for zero. a must already hold an
    /// allocated handle, because converting 0 to a GCHandle throws InvalidOperationException.
    /// </summary>
    internal static NativeDelta* SetTextBlockTarget(NativeDelta* a, TextBlock t)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)a);
        // Setting Target swaps the object behind the existing handle, so the 64-bit value in the
        // slot stays the same.
        handle.Target = t;
        // Returning a lets the call be chained the way the engine's own setters are.
        return a;
    }

    /// <summary>Keeps the view list in the native guard's slot while windows may be closing.</summary>
    internal static void StoreClosingViewList(WinHost.WinPushWindowMaybeClosing* guard, List<WinHost.View> views) => *(long*)guard = (long)(IntPtr)GCHandle.Alloc(views);

    /// <summary>
    /// Passes the 64-bit value to the engine's lin function unchanged.
    /// </summary>
    internal static void ReleaseHandle(ulong handle) => lin(handle);

    /// <summary>
    /// Has the shape of an EventHandler once the timer pointer is bound in. sender and e are not
    /// passed on, so the engine's timer sees only that it fired.
    /// </summary>
    internal static void OnTimerPopped(WinHost.WPFTimer* timer, object sender, EventArgs e) => WPFTimer_onTimerPopped(timer);

    internal static void OpenTreeContextMenu(WinHost.HostTreeDisplay* display, bool fromKeyboard, object source, Point point)
    {
        // From the keyboard the menu opens at the source element rather than at (-1, -1).
        if (fromKeyboard && source is UIElement element && FindParentControl<Telerik.Windows.Controls.RadTreeView>(element) is Telerik.Windows.Controls.RadTreeView tree)
            point = element.TranslatePoint(new Point(0, 0), tree);
        // The coordinates reach the engine as two doubles. After a keyboard open they are relative
        // to the tree view. Example: a focused item whose top-left sits at (12, 40) in the tree
        // opens the menu at (12, 40) rather than at (-1, -1).
        HostTreeDisplay_openContextMenu(display, fromKeyboard, point.X, point.Y);
    }

    /// <summary>Bounds of a tree item in the coordinates of its tree view.</summary>
    internal static Rect GetTreeItemBounds(WinHost.HostTreeDisplay* display, Telerik.Windows.Controls.RadTreeViewItem item)
    {
        // With no RadTreeView above the item, the item itself is the reference. The bounds then
        // come out as (0, 0, width, height) in the item's own coordinates.
        Visual tree = (Visual)FindParentControl<Telerik.Windows.Controls.RadTreeView>(item) ?? item;
        // The transform carries the item's own rectangle into the tree's coordinates. Example: an
        // item 150 by 22 placed 20 right and 64 down in an unscaled tree gives Rect(20, 64, 150,
        // 22).
        return item.TransformToAncestor(tree).TransformBounds(new Rect(0, 0, item.ActualWidth, item.ActualHeight));
    }

    /// <summary>
    /// Each channel int is cast to byte, which keeps only its low 8 bits: 255 stays 255 and 300
    /// becomes 44. FromRgb sets alpha to 255, so the color is always opaque. The engine reads a
    /// local copy of color, so nothing it writes reaches the caller.
    /// </summary>
    internal static Color ELRORIAColorToWPFColor(ELRORIAColor color) => Color.FromRgb((byte)ELRORIAColor_red(&color), (byte)ELRORIAColor_green(&color), (byte)ELRORIAColor_blue(&color));

    // Engine functions the helpers above stand on.
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void* WPFDisplayWindowImpl_viewSlot(WPFDisplayWindowImpl* w);
    /// <summary>The display window a parented tool window was made for (null for other windows).</summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern WPFDisplayWindowImpl* WPFDisplayWindowImpl_getToolWindowOwner(WPFDisplayWindowImpl* w);
    /// <summary>
    /// Returns the display window that owns the context, which WPFWContext_getAnalysisView then
    /// uses to find the view.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern WPFDisplayWindowImpl* WPFWContext_getDisplayWindow(WPFWContext* wc);
    /// <summary>
    /// Returns the display window of a scrollable, the first step of GetScrollableAnalysisView.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern WPFDisplayWindowImpl* WPFScrollable_getDisplayWindow(WinHost.WPFScrollable* s);
    /// <summary>
    /// Returns the address of the timer's GCHandle slot, which SlotTarget reads as a 64-bit handle
    /// value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void* ToolTipTimer_toolTipSlot(ToolTipTimer* timer);
    /// <summary>
    /// Returns the address of the GCHandle slot of the button at index. GetRadioBoxButton reads
    /// that slot without checking the index.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void* RadioBoxDisplay_buttonSlot(WinHost.abi* radioBox, int index);
    /// <summary>
    /// Called by OnTimerPopped each time the managed timer event fires.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void WPFTimer_onTimerPopped(WinHost.WPFTimer* timer);
    /// <summary>
    /// fromKeyboard crosses as one byte because of U1. The point crosses as two doubles in the
    /// coordinates OpenTreeContextMenu worked out.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern void HostTreeDisplay_openContextMenu(WinHost.HostTreeDisplay* display, [MarshalAs(UnmanagedType.U1)] bool fromKeyboard, double x, double y);
    /// <summary>
    /// Each channel getter reads the engine's copy of the color passed by address.
    /// ELRORIAColorToWPFColor narrows the int to a byte.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern int ELRORIAColor_red(ELRORIAColor* color);
    /// <summary>
    /// Green channel of the color, read the same way as red and narrowed the same way.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern int ELRORIAColor_green(ELRORIAColor* color);
    /// <summary>
    /// Blue channel of the color, read the same way as red and green.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] private static extern int ELRORIAColor_blue(ELRORIAColor* color);

    // Engine entries of the module's exit list and of the engine's text service.
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void AtExitHandler();
    /// <summary>
    /// Takes nothing and returns nothing, so any effect stays inside the engine. The next three
    /// declarations have the same shape.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void iie();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nrg();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nzs();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void oua();
    /// <summary>
    /// The pointer returned here is what ShowTextInBoundary takes as its first argument.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void* GetTextDisplayService();
    /// <summary>
    /// The boundary goes by address as a NativePoint16 and the text as an engine JString. Both must
    /// stay valid for the length of the call.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ShowTextInBoundary(void* service, DisplayWindow* dw, NativePoint16* boundary, JString* text);
    /// <summary>
    /// Returns an untyped pointer of the same kind that nzx takes as its first argument.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void* nzy();
    /// <summary>
    /// Same argument order as ShowTextInBoundary, but the boundary is an fw rather than a
    /// NativePoint16.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nzx(void* service, DisplayWindow* dw, fw* boundary, JString* text);
    /// <summary>
    /// exactArgs is passed by value. The bool pointer points at a one-byte C# bool, and c at a
    /// signed byte.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void imj(NativeStd.jm* a, NativeStd._Exact_args_t exactArgs, CursorEnum* cursor, bool* b, sbyte* c);
    /// <summary>
    /// The flag crosses as one byte because of U1, and dpi as a double.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kpj([MarshalAs(UnmanagedType.U1)] bool flag, double dpi);
    /// <summary>
    /// Same parameters as kpj: a one-byte flag and a double.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kpk([MarshalAs(UnmanagedType.U1)] bool flag, double dpi);
    /// <summary>
    /// Takes only the dpi value, as a double.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kpl(double dpi);
    /// <summary>
    /// The tag is passed by value, and the text as an engine JString pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pix(NativeStd.ho* self, NativeStd.nb tag, JString* text);
    /// <summary>
    /// Returns a 64-bit value for the window.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long rec(JWindow* window);
    /// <summary>
    /// Returns a pointer to an engine string. Its characters are read with JStringChars.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern JString* qgk();
    /// <summary>
    /// Takes the target as an engine string pointer, so a managed string must first be put into a
    /// JString.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void help(JString* target);
    /// <summary>
    /// The C++ bool result is one byte. U1 reads just that byte instead of a four-byte BOOL, whose
    /// extra bytes would hold leftovers.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool isScriptWindowClass(JWindowClass* windowClass);
    /// <summary>
    /// Returns UTF-16 characters in engine memory. new string(ptr) reads up to the first zero char,
    /// so the text must be zero-terminated.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern char* JStringChars(JString* s);
    /// <summary>
    /// CharSet.Unicode passes the string as UTF-16. The pointer the engine gets is valid only for
    /// the length of the call.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] internal static extern void JStringSetChars(JString* s, string chars);
    /// <summary>
    /// The engine fills a LOGFONT that the caller provides, for example a local whose address is
    /// taken.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void GFont_getLogFont(GFont* font, WinHost.WPFEditBox.LOGFONT* logFont);
    /// <summary>
    /// Every bool crosses as one byte because of U1. path goes as UTF-16, and importType as its
    /// underlying integer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool openDocumentFile(string path, [MarshalAs(UnmanagedType.U1)] bool bRecentFile, [MarshalAs(UnmanagedType.U1)] bool bInRunJSL, [MarshalAs(UnmanagedType.U1)] bool bSuppressJSLPreFlightCheck, [MarshalAs(UnmanagedType.U1)] bool bReserved, WinHost.TextImportType importType, [MarshalAs(UnmanagedType.U1)] bool bInDebugJSL);
    /// <summary>
    /// path goes as UTF-16, and both flags as single bytes.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] internal static extern void openAppBuilderFile(string path, [MarshalAs(UnmanagedType.U1)] bool bRecentFile, [MarshalAs(UnmanagedType.U1)] bool bEdit);
    /// <summary>
    /// path goes as UTF-16, and the three flags as single bytes in the order declared.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] internal static extern void openSQLQuery(string path, [MarshalAs(UnmanagedType.U1)] bool bEdit, [MarshalAs(UnmanagedType.U1)] bool bAsTemplate, [MarshalAs(UnmanagedType.U1)] bool bRecentFile);
    /// <summary>
    /// The flag crosses as one byte because of U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void preferencesDlg([MarshalAs(UnmanagedType.U1)] bool bShowMenuPage);
    /// <summary>
    /// The engine's result is read directly as a Theme value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern Theme getThemePreference();
    /// <summary>Runs a message the engine queued through WindowMgr.queuePostMessage.</summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void handlePostedMessage(uint msg, ulong wParam, long lParam);
    /// <summary>The face name of one of the engine's preferred fonts; its size in points and style (1 bold, 2 italic) are written out.</summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern char* getFontPreference(ELRORIAFont font, double* pointSize, int* style);
    /// <summary>Text index (0 to 38) of the PDF page setup dialog in the user's language, in the order PdfPageSetup.SetTranslatableStrings reads them.</summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern char* getPdfPageSetupText(int index);
    /// <summary>
    /// Returns the engine's display window that a WPF display window stands for.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern DisplayWindow* WPFDisplayWindowImpl_getDisplayWindow(WPFDisplayWindowImpl* w);
    /// <summary>
    /// One-byte bool result, read with U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool WPFDisplayWindowImpl_textFocusCommit(WPFDisplayWindowImpl* w);
    /// <summary>
    /// The mouse message and buttons cross as ints with the position. The one-byte result is read
    /// with U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool WPFDisplayWindowImpl_mouseEvent(WPFDisplayWindowImpl* w, int message, int buttons, int x, int y, int wheelDelta);
    /// <summary>
    /// bCancelled tells the engine whether the gesture ended normally or was cancelled.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void WPFDisplayWindowImpl_gestureEnd(WPFDisplayWindowImpl* w, [MarshalAs(UnmanagedType.U1)] bool bCancelled);
    /// <summary>
    /// kind crosses as its underlying integer. The position and movement go as ints, and scale and
    /// rotation as doubles.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool WPFDisplayWindowImpl_gesture(WPFDisplayWindowImpl* w, WinHost.GestureKind kind, int x, int y, int dx, int dy, double scale, double rotation);
    /// <summary>
    /// Returns UTF-16 characters owned by the engine. They are read with new string(ptr).
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern char* JWindowClass_getName(JWindowClass* cls);
    /// <summary>
    /// Returns the toolbar commands of the window class as an engine command list.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern GMenuCommandList* JWindowClass_getToolBars(JWindowClass* cls);
    /// <summary>The menu bar of the window class (the home window's for null): its heads, each with its submenu.</summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern GMenuCommandList* JWindowClass_getMenuBar(JWindowClass* cls);
    /// <summary>
    /// Returns the window class of a display window, which the is*WindowClass checks below take.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern JWindowClass* WPFDisplayWindowImpl_getWindowClass(WPFDisplayWindowImpl* w);
    /// <summary>
    /// Returns the workspace of the display window.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern Workspace* WPFDisplayWindowImpl_getWorkspace(WPFDisplayWindowImpl* w);
    /// <summary>
    /// Returns the note's text as UTF-16 characters owned by the engine.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern char* Note_getText(Note* note);
    /// <summary>0 for a document window class, 1 for a standalone tool window, 2 for a tool window parented to a document's view.</summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int JWindowClass_toolWindowKind(JWindowClass* cls);
    /// <summary>
    /// Destroys the engine side of the display window. The pointer is not to be used after this
    /// call.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void WPFDisplayWindowImpl_destroy(WPFDisplayWindowImpl* w);
    /// <summary>Whether the display window may close: for a modified document the engine asks to save it (not in batch mode); false when the user cancels.</summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool WPFDisplayWindowImpl_queryClose(WPFDisplayWindowImpl* w);
    /// <summary>
    /// The window class tests below all return a one-byte bool read with U1, and each takes a
    /// JWindowClass pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool isJournalWindowClass(JWindowClass* windowClass);
    /// <summary>
    /// Same pattern as isJournalWindowClass: a JWindowClass pointer in, a one-byte bool out.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool isDataTableWindowClass(JWindowClass* windowClass);
    /// <summary>
    /// Same pattern as isJournalWindowClass: a JWindowClass pointer in, a one-byte bool out.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool isAnalysisWindowClass(JWindowClass* windowClass);
    /// <summary>
    /// Same pattern as isJournalWindowClass: a JWindowClass pointer in, a one-byte bool out.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool isGARRETRAWindowClass(JWindowClass* windowClass);
    /// <summary>
    /// Same pattern as isJournalWindowClass: a JWindowClass pointer in, a one-byte bool out.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool isLogWindowClass(JWindowClass* windowClass);
    /// <summary>
    /// Destroys the engine's input method object. The pointer is not to be used afterwards.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void HostIME_destroy(HostIME* ime);
    /// <summary>
    /// index chooses which shortcut of the item to read. The result is UTF-16 characters owned by
    /// the engine.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern char* GMenuItem_getShortcut(GMenuItem* item, int index);
    /// <summary>Runs a command item (its built-in command or its script) for the active window; arg is handed to the script.</summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode), SuppressUnmanagedCodeSecurity] internal static extern void GMenuItem_execute(GMenuItem* item, string arg);
    /// <summary>Drops the user's menu, toolbar and shortcut customizations, so the factory menus are in force.</summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void revertMenusToFactoryDefaults();
    /// <summary>
    /// Returns the path as UTF-16 characters owned by the engine.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern char* FileSpec_getPath(FileSpec* file);
    /// <summary>
    /// One-byte bool result, read with U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool GMenuItem_isCheckable(GMenuItem* item);
    internal static NativeStd.nb dbc;
    internal static int hvn;
    /// <summary>
    /// The filter starts at eViewTypeAll, so every view type passes until something narrows it.
    /// </summary>
    internal static WinHost.EViewTypes s_eFilter = WinHost.EViewTypes.eViewTypeAll;

    // Native globals of the engine (the values it reads and writes at run time).
    internal static DtFindOptions DefaultFindOptions;
    internal static DtFindOptions DefaultFindOptions2;
    /// <summary>
    /// An int that starts at 0, like every counter in this block.
    /// </summary>
    internal static int DoEventsLockCount;
    /// <summary>
    /// Starts false, like every bool here until code sets it.
    /// </summary>
    internal static bool NoExceptionHandling;
    internal static DtFindOptions SecondaryFindOptions;
    internal static DtFindOptions SecondaryFindOptions2;
    internal static DtFindOptions TertiaryFindOptions;
    internal static DtFindOptions TertiaryFindOptions2;
    internal static DtFindOptions ary;
    internal static DtFindOptions asa;
    internal static DtFindOptions bua;
    internal static DtFindOptions buc;
    internal static DtFindOptions buo;
    internal static DtFindOptions buq;
    internal static DtFindOptions bya;
    internal static DtFindOptions byc;
    internal static DtFindOptions cbx;
    internal static DtFindOptions cbz;
    internal static DtFindOptions cea;
    internal static DtFindOptions cec;
    internal static DtFindOptions cjd;
    internal static DtFindOptions cjf;
    internal static DtFindOptions cmo;
    internal static DtFindOptions cmq;
    internal static bool dbd;
    internal static bool dbi;
    internal static DtFindOptions dbr;
    internal static DtFindOptions dbt;
    internal static DtFindOptions dcn;
    internal static DtFindOptions dcp;
    internal static DtFindOptions dei;
    internal static DtFindOptions dek;
    internal static DtFindOptions dlq;
    internal static DtFindOptions dls;
    internal static DtFindOptions dtFindOptionsBase;
    internal static DtFindOptions dtFindOptionsWithCase;
    internal static DtFindOptions ell;
    internal static DtFindOptions eln;
    internal static DtFindOptions enl;
    internal static DtFindOptions enm;
    internal static DtFindOptions enn;
    internal static DtFindOptions eno;
    internal static DtFindOptions eoe;
    internal static DtFindOptions eog;
    /// <summary>
    /// A pointer to host services that starts null until assigned.
    /// </summary>
    internal static WinHost.IHostServices* epb;
    internal static DtFindOptions epq;
    internal static DtFindOptions eps;
    internal static DtFindOptions epw;
    internal static DtFindOptions epy;
    internal static DtFindOptions eri;
    internal static DtFindOptions erk;
    internal static uint evj;
    internal static DtFindOptions ewe;
    internal static DtFindOptions ewg;
    internal static DtFindOptions ewk;
    internal static DtFindOptions ewm;
    internal static DtFindOptions eya;
    internal static DtFindOptions eyc;
    internal static DtFindOptions eyd;
    internal static DtFindOptions eyz;
    internal static DtFindOptions ezb;
    internal static DtFindOptions fal;
    internal static DtFindOptions fan;
    internal static DtFindOptions fbf;
    internal static DtFindOptions fbh;
    internal static DtFindOptions fbo;
    internal static DtFindOptions fbq;
    internal static DtFindOptions fck;
    internal static DtFindOptions fcm;
    internal static DtFindOptions fgj;
    internal static DtFindOptions fgl;
    internal static DtFindOptions fhi;
    internal static DtFindOptions fhk;
    /// <summary>
    /// An int counter that starts at 0.
    /// </summary>
    internal static int lockCount;
    internal static int fhq;
    /// <summary>
    /// Progress fields start at their default value.
    /// </summary>
    internal static Progress fhs;
    internal static Progress fhu;
    internal static bool fhv;
    internal static bool fhx;
    internal static int fhy;
    internal static int fhz;
    internal static bool fia;
    internal static bool fib;
    internal static Progress fic;
    internal static bool fid;
    internal static Progress fie;
    internal static DtFindOptions findOptionsBase;
    internal static DtFindOptions findOptionsWithCase;
    internal static DtFindOptions fnv;
    internal static DtFindOptions fnx;
    internal static DtFindOptions frx;
    internal static DtFindOptions frz;
    internal static DtFindOptions fuu;
    internal static DtFindOptions fuw;
    internal static DtFindOptions fxn;
    internal static DtFindOptions fxp;
    internal static DtFindOptions gco;
    internal static DtFindOptions gcq;
    internal static DtFindOptions gug;
    internal static DtFindOptions gui;
    internal static DtFindOptions gyd;
    internal static DtFindOptions gyf;
    internal static DtFindOptions hdc;
    internal static DtFindOptions hde;
    internal static bool hfz;
    internal static DtFindOptions hgg;
    internal static DtFindOptions hgi;
    internal static DtFindOptions his;
    internal static DtFindOptions hiu;
    internal static DtFindOptions hjk;
    internal static DtFindOptions hjm;
    internal static DtFindOptions hlg;
    internal static DtFindOptions hli;
    internal static DtFindOptions hml;
    internal static DtFindOptions hmn;
    internal static DtFindOptions hoe;
    internal static DtFindOptions hog;
    internal static uint hso;
    internal static DtFindOptions htj;
    internal static DtFindOptions htl;
    internal static bool hvd;
    internal static DtFindOptions hvk;
    internal static DtFindOptions hvm;
    internal static DtFindOptions hwn;
    internal static DtFindOptions hwp;
    internal static DtFindOptions hyf;
    internal static DtFindOptions hyh;
    internal static DtFindOptions hyv;
    internal static DtFindOptions hyx;
    internal static DtFindOptions hzi;
    internal static DtFindOptions hzk;
    internal static DtFindOptions iac;
    internal static DtFindOptions iae;
    internal static DtFindOptions idx;
    internal static DtFindOptions idz;
    /// <summary>
    /// The four custom counts here all start at 0.
    /// </summary>
    internal static int numCustomMenus;
    internal static int numCustomPalettes;
    internal static int numCustomPopupMenus;
    internal static int numCustomToolbars;

    // Engine functions, imported from ELRORIA.dll.
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long AcquireWindowRef(JWindowOwner* p0, JWindow* p1);
    /// <summary>
    /// The size crosses as a 64-bit ulong, and the block comes back as an untyped pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void* AllocateAligned(ulong p0);
    /// <summary>
    /// Returns a 64-bit value for the given allocator.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long AllocateHeadNodeA(NativeStd.NodeAllocatorA* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long AllocateHeadNodeB(NativeStd.NodeAllocatorB* p0);
    /// <summary>
    /// One-byte bool result, read with U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool CanExpandTree(PortableTreeModel* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void* CreateTreeNodeListHead(NativeLayouts.TreeNodeAllocator* p0);
    /// <summary>
    /// The count or size crosses as a 64-bit ulong, together with the allocator pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DeallocateNativeBuffer(NativeStd.NativeBufferAllocator* p0, ulong p1);
    /// <summary>
    /// Takes the block and its size as a 64-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DeallocateSized(void* p0, ulong p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DeleteMenuBitmap(NativeStd.MenuBitmapDeleter* p0, ulong p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DestroyNativeBlock16C(NativeStd.NativeBlock16CValue* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DestroyNativeBlock24A(NativeStd.NativeBlock24A* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DestroyNativeBlock24AC(NativeStd.NativeBlock24AC* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DestroyNativeBlock24Z(NativeStd.NativeBlock24Z* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DestroyNativeHashValue(NativeStd.NativeHashValue* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DestroyNativeMapValue(NativeStd.NativeMapValue* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DestroyNativeRecord(NativeOwnedRecord* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DestroyNativeVectorA(NativeStd.NativeVectorA* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DestroyNativeVectorB(NativeStd.NativeVectorB* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DestroyToolTipTimer(ToolTipTimer* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DestroyTreeModelNodes(NativeLayouts.TreeModelNodes* p0);
    /// <summary>
    /// The character and a second int cross as ints, and the engine's answer returns as an int.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int DisplayWindowText_onCharacter(WPFDisplayWindowImpl* p0, int p1, int p2);
    /// <summary>
    /// The edit code crosses as its underlying integer, with a pointer to the clipping data.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int DisplayWindowText_onEditCommand(WPFDisplayWindowImpl* p0, EditCode p1, Clipping* p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void DisplayWindow_tryToSetMyActiveCursor(DisplayWindow* p0);
    /// <summary>
    /// Takes the exception pointers record that a Windows structured exception filter receives. Its
    /// result is void here.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ELRORIAExceptionFilter(_EXCEPTION_POINTERS* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ElroriaStringHeapFree(JString* p0);
    /// <summary>
    /// Takes nothing and returns nothing.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void FlushPendingHostServices();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void FreeListNodesA(NativeStd.NodeListAValue* p0, NativeStd.NodeAllocatorA* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void FreeListNodesB(NativeStd.NodeListBValue* p0, NativeStd.NodeAllocatorB* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern JWindowOwner* GetWindowOwner(JWindow* p0);
    /// <summary>
    /// Returns the level as an int.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int GetWindowsVersionLevel();
    /// <summary>
    /// The block is passed by value, so its whole layout is copied into the call and must match the
    /// engine's.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void HandlePoint(NativeIndexBlock p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool HasTreeNodes(PortableTreeModel* p0);
    /// <summary>
    /// HostOnly is passed by value, between the host display pointer and the engine display
    /// pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void InvokeCheckBoxAction(WinHost.HostCheckBoxDisplay* p0, HostOnly p1, CheckBoxDisplay* p2);
    /// <summary>
    /// Both InvokeHostTreeAction overloads reach the same engine function. This one passes a
    /// one-byte bool as the third argument and the next passes a TreeDisplay pointer, so the engine
    /// sees whichever value is passed.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void InvokeHostTreeAction(WinHost.HostTreeDisplay* p0, HostOnly p1, [MarshalAs(UnmanagedType.U1)] bool p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void InvokeHostTreeAction(WinHost.HostTreeDisplay* p0, HostOnly p1, TreeDisplay* p2);
    /// <summary>
    /// Same shape as the check box call: host display, HostOnly by value, then the engine's
    /// display.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void InvokeRadioBoxAction(WinHost.HostRadioBoxDisplay* p0, HostOnly p1, RadioBoxDisplay* p2);
    /// <summary>
    /// One-byte bool result, read with U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool IsDisplayActive(DisplayBox* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool IsDisplaySuppressed(DisplayBox* p0);
    /// <summary>
    /// Tests an engine string and returns a one-byte bool, read with U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool IsEmptyString(JString* p0);
    /// <summary>
    /// Same shape as IsEmptyString: a JString pointer in, a one-byte bool out.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool IsNullString(JString* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ParseTreeDisplay(TreeDisplay* p0, WordStream* p1, ParseState* p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ReleaseContainerProxy(NativeLayouts.ContainerBase* p0);
    /// <summary>
    /// The list is identified by a 64-bit value rather than a typed pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ReleaseGuardedList(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ReleaseTimerState(HandleBlock8D* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ReleaseTreeModelEntry(NativeLayouts.TreeModelEntryBase* p0);
    /// <summary>
    /// Takes the reference as a 64-bit ulong. A long from AcquireWindowRef keeps the same 64 bits
    /// when cast to it.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ReleaseWindowRef(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void RestoreDisplayEnabled(DisplayBox* p0);
    /// <summary>
    /// Takes the keys as a 16-bit value, the same type modifierKey returns.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void RestoreModifierKeys(ushort p0);
    /// <summary>
    /// Takes nothing and returns nothing.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void SaveAllModifiedDocsWPF();
    /// <summary>
    /// The size crosses as its underlying integer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void SetControlSize(ControlDisplay* p0, eControlSize p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void SetDisplayOffset(DisplayBox* p0, NativeIndexBlock* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void SyncCheckBoxControl(WinHost.HostCheckBoxDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void SyncRadioBoxControl(WinHost.HostRadioBoxDisplay* p0);
    /// <summary>
    /// The Tidy functions each take one native block or list by address.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void TidyBlock24_76(NativeLayouts.NativeBlock24_76* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void TidyBlock24_90(NativeLayouts.NativeBlock24_90* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void TidyNativeBlock40(NativeLayouts.NativeBlockBase* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void TidyNativeList(NativeLayouts.NativeListBase* p0);
    /// <summary>
    /// Each Tidy list call takes the list and its allocator by address.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void TidyNodeList(NativeLayouts.NodeListValue* p0, NativeLayouts.NodeListAllocator* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void TidyTreeNodeList(NativeLayouts.TreeNodeListValue* p0, NativeLayouts.TreeNodeAllocator* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void UpdateCheckBoxDisplay(CheckBoxDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void UpdateCheckBoxSize(WinHost.HostCheckBoxDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void UpdateRadioBoxDisplay(RadioBoxDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void UpdateRadioBoxSize(WinHost.HostRadioBoxDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void UpdateTreeSize(WinHost.HostTreeDisplay* p0);
    /// <summary>
    /// Visibility crosses as a one-byte bool because of U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void WPFDisplayWindowImpl_setVisible(WPFDisplayWindowImpl* p0, [MarshalAs(UnmanagedType.U1)] bool p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void WPFPopupMenu_destroy(WPFPopupMenu* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void WindowClassIterator_destroy(WindowClassIterator* p0);
    /// <summary>
    /// The int is handed over unchanged, and the answer is a one-byte bool.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool canCombineWindows(int p0);
    /// <summary>
    /// The flag crosses as a one-byte bool because of U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void canceled([MarshalAs(UnmanagedType.U1)] bool p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void checkForUpdatedVersionSimple();
    /// <summary>
    /// Takes the same int that canCombineWindows checks.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void combineWindows(int p0);
    /// <summary>
    /// The flag crosses as a one-byte bool because of U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void cpp_cancelProcess([MarshalAs(UnmanagedType.U1)] bool p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void elroriaApp();
    /// <summary>
    /// One-byte bool result, read with U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool finalizeIsRunning();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void fkf();
    /// <summary>
    /// Takes a 64-bit size and returns an untyped pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void* fkm(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void flr(NativeRecord40* p0, NativeRecord40* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void fmb(NativeBlock24_80* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void fme(NativeLayouts.NativeBuffer* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void fmi(GuBuffer* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void fqh(NativeContext* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void fsd(NativeLayouts.NativeOwnerPtr* p0);
    /// <summary>
    /// A one-byte flag follows the window pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void fzl(WPFDisplayWindowImpl* p0, [MarshalAs(UnmanagedType.U1)] bool p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gdu(NwBuffer* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gdy(NativeBlock24_94* p0);
    /// <summary>
    /// The gdz overloads reach one engine function. One passes a block address and the other a raw
    /// 64-bit value, and either way the engine receives 64 bits.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gdz(NativeBlock24_91* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gdz(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gea(NativeBlock24_65* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gec(LbBuffer* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ged(PeBuffer* p0, ulong p1);
    /// <summary>
    /// The gee overloads, one taking a 64-bit value and one a block pointer, reach one engine
    /// function.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gee(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gee(NativeBlock24_71* p0);
    /// <summary>
    /// Returns the engine's popup menu list, the kind of list that rku takes.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern PopupMenuList* getPopupMenuList();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gex(OoPair* p0, OyPair* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gez(OqQueue* p0, OzPair* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gfl(PmBuffer* p0);
    /// <summary>
    /// Takes a handle block and a window, and returns a 64-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long gfu(HandleBlock8C* p0, JWindow* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ghg(PqBuffer* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ghh(PuBuffer* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ghm(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ghn(HandleBlock8F* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gkv(ReBuffer* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gkx(RgBuffer* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gky(RiBuffer* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void glq(RuBuffer* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void glu(ulong p0);
    /// <summary>
    /// Takes a popup menu pointer and returns nothing.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gmr(WPFPopupMenu* p0);
    /// <summary>
    /// Returns a scrollable pointer of the same type as its first argument.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern WinHost.WPFScrollable* gqy(WinHost.WPFScrollable* p0, Scrollable* p1);
    /// <summary>
    /// One-byte bool result, read with U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool guw(WPFWContext* p0, NativePoint16* p1, FileSpec* p2);
    /// <summary>
    /// The gwt overloads differ only in their third argument: a one-byte bool or another display
    /// pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gwt(WinHost.HostWebPageDisplay* p0, HostOnly p1, [MarshalAs(UnmanagedType.U1)] bool p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gwt(WinHost.HostWebPageDisplay* p0, HostOnly p1, WinHost.HostWebPageDisplay* p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gys(NativeLayouts.uk* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gzd(NativeLayouts.ue* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gze(NativeLayouts.uf* p0);
    /// <summary>
    /// The gzq, gzr and gzs pairs each come as a block-pointer overload and a 64-bit value overload
    /// of one engine function.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gzq(NativeLayouts.NativeBlock24_87* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gzq(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gzr(NativeLayouts.NativeBlock24_86* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gzr(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gzs(NativeLayouts.NativeBlock24_85* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gzs(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void gzt(NativeLayouts.uq* p0);
    /// <summary>
    /// Takes one native block by address.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void hab(NativeLayouts.NativeBlock24_93* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void hcc(NativeLayouts.vj* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void hcd(NativeLayouts.vl* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void hce(NativeLayouts.vk* p0);
    /// <summary>
    /// These button calls take only the host button display.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void hhh(WinHost.HostButtonDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void hhj(WinHost.HostButtonDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void hhk(WinHost.HostButtonDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void hhm(WinHost.HostButtonDisplay* p0);
    /// <summary>
    /// Two ints follow the button display.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void hhq(WinHost.HostButtonDisplay* p0, int p1, int p2);
    /// <summary>
    /// Takes nothing and returns nothing.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void hostSaveSession();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ihy();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void iii(NativeStd.cs* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void iij(NativeStd.cs* p0, NativeStd.cs* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void iin(void* p0, ulong p1);
    /// <summary>
    /// Takes a 64-bit size and returns an untyped pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void* iis(ulong p0);
    /// <summary>
    /// Returns a pointer of the same type it is given.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern PushShellLockCLR* ijx(PushShellLockCLR* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ikq(NativeStd.gx* p0, NativeStd.gx* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ikv(NativeStd.NativeBlock24O* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void iky(NativeStd.hp* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ilc(NativeStd.hz* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ild(NativeStd.ih* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ile(NativeStd.ij* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ilh(NativeStd.NativeBlock24M* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ilm(NativeStd.NativeBlock24D* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ilw(NativeStd.ir* p0, NativeStd.it* p1);
    /// <summary>
    /// Returns a 64-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long ima(NativeStd.it* p0);
    /// <summary>
    /// The two colors are passed by value after the two strings and an int, so their layout is
    /// copied into the call.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void internalCaptionWPF(fv* p0, JString* p1, JString* p2, int p3, ELRORIAColor p4, ELRORIAColor p5);
    /// <summary>
    /// One-byte bool result, read with U1, the flag that setBatch writes.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool isBatch();
    /// <summary>
    /// One-byte bool result, read with U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool isMainThread();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ixv(NativeLayouts.NativeBlock24_73* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void iyg(NativeLayouts.NativeBlock24_70* p0);
    /// <summary>
    /// Takes a raw 64-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void iyh(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void iyi(NativeLayouts.NativeBlock24_92* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jbm();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jbv();
    /// <summary>
    /// Each of these takes one raw 64-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jdn(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jej(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jhq(NativeLayouts.StatusHandleBlockA* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jhs(NativeLayouts.StatusHandleBlockB* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jht(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jix(gt* p0);
    /// <summary>
    /// Takes two slots by address.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jly(NativeSlot48* p0, NativeSlot48* p1);
    /// <summary>
    /// A 64-bit value follows the pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jlz(agw* p0, ulong p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jmb(NativeBlock24_72* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jmc(NativeBlock24_75* p0);
    /// <summary>
    /// jmc has a block-pointer form and a raw 64-bit form, and both reach one engine function.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jmc(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long jnd(agy* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jnn(ahi* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jnr(NativeBlock24_89* p0);
    /// <summary>
    /// jnr comes in block-pointer and raw 64-bit forms, which reach one engine function.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jnr(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jnv(void* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jph(ahp* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jpo(ulong p0);
    /// <summary>
    /// The last argument is the address of a JString pointer, so the engine can write a string
    /// pointer back.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jqv(gg* p0, agc p1, JString** p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jsc(NativeBlock24_67* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jtb(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jtd(NativeBlock24_74* p0);
    /// <summary>
    /// jtd comes in block-pointer and raw 64-bit forms, which reach one engine function.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jtd(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jte(ail* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jtf(aim* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jvr(ajr* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jwa(NativeBlock24_88* p0);
    /// <summary>
    /// jwa comes in block-pointer and raw 64-bit forms, which reach one engine function.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jwa(ulong p0);
    /// <summary>
    /// Takes one int.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void jxr(int p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kad(NativeBlock24_83* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kae(NativeBlock24_84* p0);
    /// <summary>
    /// Takes a list node and its allocator.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kar(NativeListNode* p0, NativeListAllocator* p1);
    /// <summary>
    /// Takes a tree node and a map handle.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kat(NativeTreeNode* p0, NativeMapHandle* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kch(NativeSetNode* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kci(NativeSetBase* p0);
    /// <summary>
    /// One-byte bool result, read with U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool kek();
    /// <summary>
    /// One-byte bool result, read with U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool kel();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void keo();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kfd(g.LanguageSupport* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kfg();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kfy(sbyte* p0);
    /// <summary>
    /// The kfy overloads pass either a signed-byte pointer or a long, and both reach one engine
    /// function.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kfy(long p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kgo(JString* p0, JString* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kgp(JString* p0);
    /// <summary>
    /// Returns an int for the sub-message.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int kiv(SubMessage* p0);
    /// <summary>
    /// Returns a handle block pointer for the window.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern HandleBlock8C* kiw(JWindow* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kjk(DisplayBoxPtr* p0, DisplayBoxPtr* p1);
    /// <summary>
    /// Takes a 16-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kmd(ushort p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kmh(DisplayBoxPtr* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kmn(Subscriber* p0);
    /// <summary>
    /// Tests an engine string and returns a one-byte bool.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool knm(JString* p0);
    /// <summary>
    /// qje further down binds to this same koy function through EntryPoint, so calling either name
    /// runs the same engine code.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void koy(GMenuItem* p0);
    /// <summary>
    /// One-byte bool result, read with U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool kpf();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool kpg();
    /// <summary>
    /// Takes the host services pointer, the same type as the global epb.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kpn(WinHost.IHostServices* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kpr(GPicture* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kpv(ulong p0);
    /// <summary>
    /// kpv comes in raw 64-bit and block-pointer forms, which reach one engine function.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kpv(NativeStd.NativeBlock24G* p0);
    /// <summary>
    /// Both kpx and kpy take a 32-bit unsigned value and return an int.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int kpx(uint p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int kpy(uint p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kqs(DisplayBox* p0, NativeIndexBlock* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void krf(DisplayBox* p0, NativeIndexBlock* p1);
    /// <summary>
    /// The text goes as an engine string pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void krj(ButtonDisplay* p0, JString* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void krl(ButtonDisplay* p0, JString* p1);
    /// <summary>
    /// The icon location crosses as its underlying integer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void krn(ButtonDisplay* p0, EButtonIconLocation p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void krs(ControlDisplay* p0, eControlSize p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void krv(int p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void* krw(ButtonDisplay* p0);
    /// <summary>
    /// Both krw declarations reach one engine function with different argument lists: one button
    /// pointer, or an int and a callback pointer. The engine receives whatever the declaration used
    /// passes.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void* krw(int p0, TimerCallbackBase* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kso(NativeStd.lx* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ksr(ushort p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ktp(jk* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void kus(NativeStd.NativeBlock24E* p0);
    /// <summary>
    /// Takes a GDI object wrapper and an untyped pointer, and returns an int.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int lez(CGdiObject* p0, void* p1);
    /// <summary>
    /// rbo further down binds to this same lfq function through EntryPoint.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void lfq(GMenuCommandList* p0);
    /// <summary>
    /// Returns a 64-bit value for the window.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long lgr(oo* p0, JWindow* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void lgy(GWindowInfo* p0, GWindowInfo* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void lik();
    /// <summary>
    /// ReleaseHandle forwards its 64-bit value to this function.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void lin(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void lnk(PushCachingGuiCloseSaveActions* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void lnl(PushWindowMaybeClosing* p0);
    /// <summary>
    /// Compares or combines two engine strings and returns an int.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int los(JString* p0, JString* p1);
    /// <summary>
    /// Returns a scrollable pointer of the same type as its first argument.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern WinHost.WPFScrollable* lyn(WinHost.WPFScrollable* p0, Scrollable* p1);
    /// <summary>
    /// One-byte bool result, read with U1.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool mcn(WPFWContext* p0, fw* p1, FileSpec* p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void mfl(NativeStd.vh* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void mfr(DelegateHost* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void mgl(DelegateHostB* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void mhg(NativeStd.vn* p0, NativeStd.vo* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void mil(NativeStd.wa* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void mim(NativeStd.wb* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void miv(NativeStd.NativeBlock24V* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void miw(NativeStd.NativeBlock24U* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void mix(NativeStd.NativeBlock24T* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void miz(NativeStd.vg* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void mjx(NativeStd.vg* p0, NativeStd.vg* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long mjy(NativeStd.vo* p0);
    /// <summary>
    /// Returns the keys as a 16-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern ushort modifierKey();
    /// <summary>
    /// The engine's result is read directly as WPF ModifierKeys flags: Alt 1, Control 2, Shift 4
    /// and Windows 8.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern System.Windows.Input.ModifierKeys modifierKeyNow();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void neh(WinHost.HostFilterFieldDisplay* p0, HostOnly p1);
    /// <summary>
    /// The neh overloads take two or three arguments. Cdecl's caller-cleaned stack keeps either
    /// call balanced on 32-bit processes.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void neh(WinHost.HostFilterFieldDisplay* p0, HostOnly p1, WinHost.HostFilterFieldDisplay* p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void newScriptWindow();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void newDataTableWindow();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nhk(WinHost.HostLabelDisplay* p0, HostOnly p1);
    /// <summary>
    /// The nhk overloads differ by an extra untyped pointer as the third argument.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nhk(WinHost.HostLabelDisplay* p0, HostOnly p1, void* p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nhq(WinHost.HostLabelDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nhs(WinHost.HostLabelDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nht(WinHost.HostLabelDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nhu(WinHost.HostLabelDisplay* p0);
    /// <summary>
    /// The njp and nju pairs each add the same host display type as an optional third argument.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void njp(WinHost.HostOpenGLDisplay* p0, HostOnly p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void njp(WinHost.HostOpenGLDisplay* p0, HostOnly p1, WinHost.HostOpenGLDisplay* p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nju(WinHost.HostOpenGLDisplay3D* p0, HostOnly p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nju(WinHost.HostOpenGLDisplay3D* p0, HostOnly p1, WinHost.HostOpenGLDisplay3D* p2);
    /// <summary>
    /// The nmj overloads differ by an extra untyped pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nmj(WinHost.HostPanelDisplay* p0, HostOnly p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nmj(WinHost.HostPanelDisplay* p0, HostOnly p1, void* p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nmn(WinHost.HostPanelDisplay* p0);
    /// <summary>
    /// The non overloads differ by a trailing spin display pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void non(WinHost.HostSpinDisplay* p0, HostOnly p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void non(WinHost.HostSpinDisplay* p0, HostOnly p1, WinHost.HostSpinDisplay* p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nou(WinHost.HostSpinDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void npz(NativeStd.aba* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nwk(WinHost.abj* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nwp(WinHost.abj* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nwu(WinHost.abi* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nwz(WinHost.abi* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nxo(NativeStd.acb* p0, NativeStd.acc* p1);
    /// <summary>
    /// The nyn and nyo pairs add the engine display of the same control kind as a third argument.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nyn(WinHost.abj* p0, HostOnly p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nyn(WinHost.abj* p0, HostOnly p1, CheckBoxDisplay* p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nyo(WinHost.abi* p0, HostOnly p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void nyo(WinHost.abi* p0, HostOnly p1, RadioBoxDisplay* p2);
    /// <summary>
    /// Returns a 64-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long nyy(NativeStd.acc* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void oaa();
    /// <summary>
    /// fv is passed by value, so its layout is copied into the call.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void oab(fv p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void oat(ToolTipTimer* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void obb(acv* p0);
    /// <summary>
    /// Takes a raw 64-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void obd(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void obx(WinHost.HostTreeDisplayModel* p0, HostOnly p1);
    /// <summary>
    /// The ocs overloads pass either a one-byte bool or a TreeDisplay pointer as the third
    /// argument.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ocs(WinHost.HostTreeDisplay* p0, HostOnly p1, [MarshalAs(UnmanagedType.U1)] bool p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ocs(WinHost.HostTreeDisplay* p0, HostOnly p1, TreeDisplay* p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ocw(WinHost.HostTreeDisplay* p0);
    /// <summary>
    /// Takes a 64-bit signed value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ocx(long p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void oei(WinHost.HostTreeDisplay* p0, fv* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ogt(NativeStd.NativeBlock24Y* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ogu(NativeStd.NativeBlock24L* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ohc(NativeStd.aea* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ohf(NativeStd.aeb* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void oim(NativeStd.aee* p0, NativeStd.aej* p1);
    /// <summary>
    /// Returns a 64-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long oiq(NativeStd.aej* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ooh(NativeStd.afs* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void oot(NativeStd.NativeBlock24I* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void opf(NativeStd.NativeBlock24F* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void opg(void* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void oph(NativeStd.NativeBlock24AA* p0);
    /// <summary>
    /// Takes three byte pointers.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ori(byte* p0, byte* p1, byte* p2);
    /// <summary>
    /// Takes and returns triple pointers to native blocks.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern NativeStd.NativeBlock24B*** orm(NativeStd.NativeBlock24B*** p0, NativeStd.NativeBlock24B*** p1, NativeStd.NativeBlock24B*** p2);
    /// <summary>
    /// Returns a wait cursor pointer of the type it is given.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern WinHost.WPFWaitCursor* osn(WinHost.WPFWaitCursor* p0);
    /// <summary>
    /// Returns a suppress-wait-cursor pointer of the type it is given.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern WPFSuppressWaitCursor* osv(WPFSuppressWaitCursor* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void otb();
    /// <summary>
    /// Takes a raw 64-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ouw(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ovp(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void oyo(NativeStd.ahi* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void oyq(NativeStd.ahj* p0);
    /// <summary>
    /// Takes a raw 64-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void oyr(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pas(NativeStd.ig* p0);
    /// <summary>
    /// A 64-bit value follows the pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pdx(NativeStd.ajd* p0, ulong p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pdz(NativeStd.NativeBlock24H* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pea(NativeStd.NativeBlock24K* p0);
    /// <summary>
    /// Returns a 64-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long pey(NativeStd.ajg* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pfl(NativeStd.NativeBlock24W* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pfs(NativeStd.ajt* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void phk(ulong p0);
    /// <summary>
    /// The last argument is the address of a JString pointer, so the engine can write a string
    /// pointer back.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void piw(NativeStd.ho* p0, NativeStd.ail p1, JString** p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pkb(NativeStd.NativeBlock24C* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pll(ulong p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pln(NativeStd.NativeBlock24J* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void plq(NativeStd.ala* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pls(NativeStd.alb* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pmh(NativeStd.alf* p0, NativeStd.alg* p1);
    /// <summary>
    /// A 64-bit value and an icon ID pointer follow the first pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern NativeStd.ale* pod(NativeStd.alg* p0, long p1, IconId* p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ppb(NativeStd.amm* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ppk(NativeStd.NativeBlock24X* p0);
    /// <summary>
    /// The three pref overloads reach one engine function. The second argument goes as an int, a
    /// long or a pointer, and the engine receives whatever the declaration passes.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int pref(int p0, int p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int pref(int p0, long p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int pref(int p0, void* p1);
    /// <summary>Writes the preference the pref readers above read.</summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void setPref(int prefId, int value);
    /// <summary>
    /// Takes one int.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void prg(int p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ptj(NativeStd.anp* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ptw(NativeStd.NativeBlock24R* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pua(NativeStd.NativeBlock24S* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void pus(NativeStd.anx* p0, NativeStd.aob* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void puu(NativeStd.anz* p0, NativeStd.aoe* p1);
    /// <summary>
    /// Returns a 64-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long puz(NativeStd.aob* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern long pva(NativeStd.aoe* p0);
    /// <summary>
    /// Takes a 64-bit signed value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qac(long p0);
    /// <summary>
    /// Takes two engine strings and returns a one-byte bool.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool qai(JString* p0, JString* p1);
    /// <summary>
    /// Returns a 64-bit unsigned value for the string.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern ulong qap(JString* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qaq(JString* p0, JString* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qas(JString* p0);
    /// <summary>
    /// Writes into the color at the address given, with three ints.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qat(ELRORIAColor* p0, int p1, int p2, int p3);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qaw(DisplayBoxPtr* p0);
    /// <summary>
    /// One-byte bool result for the string.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool qay(JString* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qck(AttributeDictionary* p0, JString* p1, [MarshalAs(UnmanagedType.U1)] bool p2);
    /// <summary>
    /// The dirty mode crosses as its underlying integer, and the result is a one-byte bool.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool qcr(JDocument* p0, DirtyMode p1);
    /// <summary>
    /// Returns the document of the window.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern JDocument* qcs(JWindow* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qcy(WinHost.JDataObject* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int qdc(SubMessage* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern oo* qdd(JWindow* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qgo(Subscriber* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool qhn(JString* p0);
    /// <summary>
    /// EntryPoint makes this call koy in the engine. qje and koy are two C# names for one function.
    /// </summary>
    [DllImport(Engine, EntryPoint = "koy", CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qje(GMenuItem* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool qjk();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool qjl();
    /// <summary>
    /// Takes the host services pointer, like kpn.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qjs(WinHost.IHostServices* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qkc(Promise* p0);
    /// <summary>
    /// One-byte bool result for the display box.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool qkg(DisplayBox* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool qkh(DisplayBox* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qkr(DisplayBox* p0, fv* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qle(DisplayBox* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qmb(ControlDisplay* p0, eControlSize p1);
    /// <summary>
    /// Takes a 16-bit value.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qne(ushort p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qpo(LabelDisplay* p0, JString* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qpp(LabelDisplay* p0, int p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qpq(LabelDisplay* p0, [MarshalAs(UnmanagedType.U1)] bool p1);
    /// <summary>
    /// The justify value crosses as its underlying integer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qpr(LabelDisplay* p0, EHorizontalJustify p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qqf(PanelDisplay* p0, JString* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qqu(SpinDisplay* p0, WordStream* p1, ParseState* p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qqv(SpinDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qqw(DisplayBox* p0, fv* p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qri(CheckBoxDisplay* p0);
    /// <summary>
    /// Returns an int for the radio box.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int qro(RadioBoxDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qrs(RadioBoxDisplay* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qti(Busy* p0);
    /// <summary>
    /// An int and a one-byte bool follow the radio box pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qtp(RadioBoxDisplay* p0, int p1, [MarshalAs(UnmanagedType.U1)] bool p2);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qtq(RadioBoxDisplay* p0, int p1);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qtx(DisplayBox* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void quj(TreeDisplay* p0, WordStream* p1, ParseState* p2);
    /// <summary>
    /// One-byte bool result for the tree model.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool qvi(PortableTreeModel* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool qvk(PortableTreeModel* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void qxn(PushUsePrintingColors* p0);
    /// <summary>
    /// Returns a language block pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern WinHost.ElroriaLanguageBlock* qzg();
    /// <summary>
    /// Has the same parameters and result as lez.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern int ram(CGdiObject* p0, void* p1);
    /// <summary>
    /// EntryPoint makes this call lfq in the engine. rbo and lfq are two C# names for one function.
    /// </summary>
    [DllImport(Engine, EntryPoint = "lfq", CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void rbo(GMenuCommandList* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void ren();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void rjj(PushCachingGuiCloseSaveActions* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void rjk(PushWindowMaybeClosing* p0);
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void rku(PopupMenuList* p0);
    /// <summary>
    /// The three run functions take nothing and return nothing.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void runBackgrounds();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void runCallbacks();
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void runCallbacksFromInvoked();
    /// <summary>
    /// The flag crosses as one byte and is the value isBatch reads.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void setBatch([MarshalAs(UnmanagedType.U1)] bool p0);
    /// <summary>
    /// Takes nothing and returns nothing.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void setCancel();
    /// <summary>
    /// The DPI crosses as an int.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void setPrinterDPI(int p0);
    /// <summary>
    /// Takes the dialog as an untyped pointer.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern void setWindowMgrActiveNativeModalDialog(void* p0);
    /// <summary>
    /// Returns UTF-16 characters owned by the engine, which new string(ptr) reads up to the first
    /// zero char.
    /// </summary>
    [DllImport(Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] internal static extern char* tlv(NativeStd.cy* p0);
}
