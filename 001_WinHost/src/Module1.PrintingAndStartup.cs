/*
 * Gathers host helpers that span WPF and native memory: a parent lookup for WPF trees,
 * print-dialog hooks, and release and allocation routines that read an owned pointer from the
 * first eight bytes of a native holder block. It also keeps a reference-counted lock object behind
 * Monitor helpers. During startup, a message is kept in a GCHandle inside the LanguageSupport
 * block before each risky step, so LoadNativeModule's catch can turn a failure into a
 * ModuleLoadException with that text. LoadNativeModule raises the shared counter fhy.
 * OnProcessUnloadEvent or ReleaseAndHandleFailure lower it and call kfg when it reaches zero.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using g;
using NativeLayouts;
using WinHost;

internal partial class Module1
{
    /// <summary>
    /// Climbs one step up the tree, preferring the logical parent: a FrameworkElement's Parent when
    /// set, otherwise its visual parent; for a ContentElement, its ContentOperations parent, then
    /// its FrameworkContentElement.Parent, otherwise null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static DependencyObject FindLogicalOrVisualParent(DependencyObject child)
    {
        DependencyObject parent;
        if (child is null)
        {
            return null;
        }

        if (!(child is ContentElement contentElement))
        {
            FrameworkElement frameworkElement = child as FrameworkElement;
            if (frameworkElement != null)
            {
                parent = frameworkElement.Parent;
                if (parent != null)
                {
                    return parent;
                }
            }

            // Also reached by objects that are not FrameworkElements, so for those the answer
            // comes from the visual tree alone.
            return VisualTreeHelper.GetParent(child);
        }

        parent = ContentOperations.GetParent(contentElement);
        if (!(parent is null))
        {
            return parent;
        }

        // A ContentElement that is not a FrameworkContentElement makes val null here, so the
        // method returns null.
        FrameworkContentElement val = contentElement as FrameworkContentElement;
        return val?.Parent;
    }

    internal static unsafe void ApplyPrinterDpi(PushPrinterDPI* printerDpi)
    {
        // Only the first four bytes of the block, read as an int, are passed to setPrinterDPI.
        setPrinterDPI(*(int*)printerDpi);
    }

    internal static unsafe int PrintDialogPreHook(PrintDlgCallback* callback)
    {
        return 1;
    }

    internal static unsafe int PrintDialogPostHook(PrintDlgCallback* callback)
    {
        return 1;
    }

    internal static unsafe int PrintDialogMessageHook(PrintDlgCallback* callback, WindowHandle* hDlg, uint uMsg, ulong wParam, long lParam, long* pResult)
    {
        *pResult = 0L;
        // Only uMsg 272 triggers the parent lookup; every other message leaves *pResult at 0.
        if (uMsg == 272)
        {
            // Two GetParent calls step from the dialog to its grandparent window, which must pass
            // IsWindow before it is handed to setWindowMgrActiveNativeModalDialog.
            WindowHandle* parent = GetParent(GetParent(hDlg));
            if (IsWindow(parent) != 0)
            {
                setWindowMgrActiveNativeModalDialog(
                    parent);
            }

            *pResult = 1L;
        }

        // The hook returns 1 on every path; only *pResult differs between messages.
        return 1;
    }

    internal static int CompareMenuItems(MenuItem item1, MenuItem item2)
    {
        if (item1 == null)
        {
            throw new ArgumentNullException(nameof(item1));
        }

        if (item2 == null)
        {
            throw new ArgumentNullException(nameof(item2));
        }

        // Headers are compared as text through ToString with String.Compare, which is
        // culture-sensitive, so the method fits a Comparison<MenuItem> for sorting; a null Header
        // on either item throws NullReferenceException.
        var item2Header = item2.Header.ToString();
        return String.Compare(item1.Header.ToString(), item2Header);
    }

    internal static unsafe Document GetDocumentFromWindow(WPFDisplayWindowImpl* displayWindow)
    {
        if (displayWindow == null)
        {
            return null;
        }

        // Either a null window pointer or a window without an analysis view yields null instead of
        // throwing.
        global::WinHost.AnalysisView val = WPFDisplayWindowImpl_getAnalysisView(displayWindow);
        if (val == null)
        {
            return null;
        }

        return val.getDocument();
    }

    internal static unsafe void ReleaseJStringBuffer(NativeBlock8_45* holder)
    {
        // The holder's first eight bytes are the owned pointer; zero means empty, and then nothing
        // is freed.
        ulong num = (ulong)(*(long*)holder);
        if (num != 0L)
        {
            void* ptr = (void*)num;
            lnl((PushWindowMaybeClosing*)ptr);
            // lnl runs on the object before its 16-byte block is deleted.
            delete(
                ptr, 16uL);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe void ReleaseNativeList(NativeListHeader* list)
    {
        // The same pointer is passed to kar as both the node argument and the allocator argument.
        kar((NativeListNode*)list, (NativeListAllocator*)list);
    }

    internal static unsafe void ReleaseNativeBufferHandle(NativeBlock8_38* holder)
    {
        ulong num = (ulong)(*(long*)holder);
        if (num != 0L)
        {
            // Both the holder and the graphics pointer read from it go to ReleaseGraphicsHandle,
            // which only uses the second.
            ReleaseGraphicsHandle(
                (NativeGraphicsHandle*)holder,
                (Gdiplus.Graphics*)num);
        }
    }

    internal static unsafe void FreeNativeBlock16(NativeBlock8_42* holder)
    {
        ulong num = (ulong)(*(long*)holder);
        if (num != 0L)
        {
            // Frees the 16-byte block without running any cleanup on its contents first, unlike
            // ReleaseJStringBuffer.
            delete((void*)num, 16uL);
        }
    }

    internal static unsafe void DestroyNativeNode(NativeBlock24_83* node)
    {
        kad(node);
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe void ReleaseNativeTree(NativeTreeHandle* tree)
    {
        kat(
            (NativeTreeNode*)tree,
            (NativeMapHandle*)tree);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal unsafe static NativeMesa* SetHandleTarget(NativeMesa* handle, RoutedEventArgs target)
    {
        // As in SetNativeErrorMessage, the first eight bytes must already hold an allocated
        // GCHandle; only its target is replaced, and the handle value stays the same.
        IntPtr intPtr = new IntPtr(*(long*)handle);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = target;
        return handle;
    }

    internal static unsafe void FreeNativeObject(NativeBlock24_80* obj)
    {
        fmb(obj);
    }

    internal static unsafe void ReleaseCachingActions(NativeBlock8_44* holder)
    {
        ulong num = (ulong)(*(long*)holder);
        if (num != 0L)
        {
            PushCachingGuiCloseSaveActions* ptr = (PushCachingGuiCloseSaveActions*)num;
            // lnk runs before the block is deleted with size 1, the same order as
            // ReplaceCachingActions.
            lnk(ptr);
            delete(
                ptr, 1uL);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe void DestroyNativeMapNode(NativeBlock24_84* node)
    {
        kae(node);
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe NativeIteratorHandle* InitNativeIterator(NativeIteratorHandle* iterator, NativeNodePointer* node, NativeListNode* list)
    {
        *(long*)iterator = (long)node;
        return iterator;
    }

    internal static unsafe void ReleaseGraphicsHandle(NativeGraphicsHandle* handle, Gdiplus.Graphics* _Ptr)
    {
        if (_Ptr != null)
        {
            // The graphics value stored at the start of _Ptr is deleted first, then the block
            // itself is released with GdipFree.
            GdipDeleteGraphics(*(long*)_Ptr);
            GdipFree(_Ptr);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe NativeNodePointer* AllocateNodeArray(NativeListAllocator* allocator, ulong _Count)
    {
        // The limit is the largest count whose size times 40 still fits in a ulong
        // (461168601842738790 * 40 = 18446744073709551600), so the multiplication below cannot
        // wrap; larger counts go to fkf.
        if (_Count > 461168601842738790uL)
        {
            fkf();
        }

        ulong num = _Count * 40;
        // Sizes under 4096 bytes come from @new and larger ones from fkm, while a zero count
        // returns null. Example: 3 nodes are 120 bytes and use @new; 200 nodes are 8000 bytes and
        // use fkm.
        void* num2 = ((num < 4096) ? ((num != 0L) ? @new(num) : null) : fkm(num));
        return (NativeNodePointer*)num2;
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe NativeArrayBlock* AllocateMapArray(NativeMapHandle* map, ulong _Count)
    {
        // Same overflow guard for 64-byte elements: 288230376151711743 * 64 = 2^64 - 64, the
        // largest such product that fits in a ulong.
        if (_Count > 288230376151711743uL)
        {
            fkf();
        }

        ulong num = _Count * 64;
        void* num2 = ((num < 4096) ? ((num != 0L) ? @new(num) : null) : fkm(num));
        return (NativeArrayBlock*)num2;
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe void ReplaceCachingActions(NativeBlock8_44* holder, PushCachingGuiCloseSaveActions* _Ptr)
    {
        // The old pointer is read and the new one stored before the old object is torn down, so
        // the holder never points at an object that is being destroyed.
        PushCachingGuiCloseSaveActions* ptr = *(PushCachingGuiCloseSaveActions**)holder;
        *(long*)holder = (long)_Ptr;
        if (ptr != null)
        {
            lnk(ptr);
            delete(
                ptr, 1uL);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe void ResetNativeListNode(NativeListBase* node)
    {
        kci((NativeSetBase*)node);
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe NativeBlock8_45* AllocateNativePointerArray(NativePointerAllocator* allocator, ulong _Count)
    {
        // Same guard for 8-byte elements: 2305843009213693951 * 8 = 2^64 - 8.
        if (_Count > 2305843009213693951uL)
        {
            fkf();
        }

        ulong num = _Count * 8;
        void* ptr = ((num < 4096) ? ((num != 0L) ? @new(num) : null) : fkm(num));
        return (NativeBlock8_45*)ptr;
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe void ReleaseNativeSetHead(NativeSetHandle* set)
    {
        kch((NativeSetNode*)set);
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe void ResetNativeSetNode(NativeSetHeader* set)
    {
        kci((NativeSetBase*)set);
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe void MoveNativePointer(NativeBlock8_45* _Obj, NativeBlock8_45* source)
    {
        // Ownership moves: source is zeroed so that only _Obj holds the pointer afterwards, and
        // nothing is released here.
        PushWindowMaybeClosing* ptr = *(PushWindowMaybeClosing**)source;
        *(long*)source = 0L;
        *(PushWindowMaybeClosing**)_Obj = ptr;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static
    unsafe bool NativeStringLess(JStringDataLess* comparer, JString* left, JString* right)
    {
        // Strings for which knm is true sort before all others, and two such strings compare
        // equal, so neither is less; otherwise los decides, and a negative result means left is
        // less.
        if (knm(left))
        {
            return !knm(right);
        }

        if (knm(right))
        {
            return false;
        }

        return los(left, right) < 0;
    }

    internal static void SetFindOptionsFlag()
    {
        // Reads fhk and writes the result to fhi, so fhk keeps its value; RestrictToSelection is
        // added on top of whatever flags fhk holds.
        DtFindOptions fhk = Module1.fhk;
        Module1.fhi = fhk | DtFindOptions.RestrictToSelection;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
    internal static unsafe ValueType GetStoredHandleValue()
    {
        // Boxes a GCHandle rebuilt from lockObjectHandle, or returns null when lockObjectHandle is null.
        if (lockObjectHandle != null)
        {
            IntPtr gCHandleValue = new IntPtr(lockObjectHandle);
            GCHandle gCHandle = (GCHandle)gCHandleValue;
            return (ValueType)(object)gCHandle;
        }

        return null;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
    internal static unsafe void SetStoredHandleValue(object value)
    {
        // lockObjectHandle is cleared before StoreLockObject stores the new value.
        lockObjectHandle = null;
        StoreLockObject(value);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasStoredHandle()
    {
        int num;
        // The answer follows GetLockObject alone: any non-null object counts as stored.
        if (GetLockObject() == null)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }

        return (byte)num != 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
    internal static void IncrementLockCount()
    {
        // The first call, made while no stored handle exists, creates a fresh lock object and
        // resets lockCount, so the count is 1 afterwards. Match every call with DecrementLockCount.
        if (!HasStoredHandle())
        {
            SetStoredHandleValue(new object());
            Module1.lockCount = 0;
        }

        Module1.lockCount = Module1.lockCount + 1;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
    internal static void DecrementLockCount()
    {
        Module1.lockCount = Module1.lockCount + -1;
        // FreeLockObject runs only when the count lands exactly on 0.
        if (Module1.lockCount == 0)
        {
            FreeLockObject();
        }
    }

    [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    [SecurityCritical]
    internal static void EnterMonitorLock()
    {
        // Both monitor helpers lock on whatever GetLockObject returns at the time of the call, so
        // an enter and its exit must see the same object.
        Monitor.Enter(GetLockObject());
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void ExitMonitorLock()
    {
        Monitor.Exit(GetLockObject());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterMonitorLock()
    {
        bool result = false;
        // Without a stored lock object this takes no lock and returns false, so a caller pairs
        // TryExitMonitorLock only with a true result.
        if (HasStoredHandle())
        {
            EnterMonitorLock();
            result = true;
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitMonitorLock()
    {
        bool result = false;
        if (HasStoredHandle())
        {
            ExitMonitorLock();
            result = true;
        }

        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnsureLockAndCheck()
    {
        // The reference count is raised first; a true result means a lock object exists
        // afterwards.
        IncrementLockCount();
        return HasStoredHandle();
    }

    [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
    [SecurityCritical]
    internal static void ReleaseLockCount()
    {
        DecrementLockCount();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe int _initatexit_m()
    {
        bool flag = true;
        int result = 0;
        // Returns 1 only when the lock object exists after the count is raised; otherwise no list
        // is allocated and 0 comes back.
        if (EnsureLockAndCheck() == flag)
        {
            // 256 bytes hold 32 eight-byte function pointers, hence exitListCapacity = 32. Begin and end start
            // equal, which means an empty list, and the begin pointer is kept encoded.
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            exitListBegin = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            exitListEnd = exitListBegin;
            exitListCapacity = 32;
            result = 1;
        }

        return result;
    }

    [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
    [SecurityCritical]
    internal static unsafe int _initatexit_app_domain()
    {
        bool flag = true;
        // Unlike _initatexit_m, this returns 1 even when the check fails and no list is allocated.
        if (EnsureLockAndCheck() == flag)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32;
        }

        return 1;
    }

    internal static void ThrowNestedLoadException(Exception innerException, Exception nestedException)
    {
        // Both the first failure and the one raised while handling it travel inside the new
        // exception.
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterUnloadHandler(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        uint reason = __scrt_native_dllmain_reason;
        // Reasons 0 and 1 report managed code as not safe; any other value reports it as safe.
        switch (reason)
        {
            default:
                return true;
            case 0:
            case 1:
                return false;
        }
    }

    [SecuritySafeCritical]
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal unsafe static int KeepCookieAlive(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeStartupPending()
    {
        int num;
        // Pending when kek() holds and fhx is clear, or when kel() holds, fid is clear and the
        // native startup state is still 0.
        if ((kek() && !fhx) || (kel() && !fid && __scrt_current_native_startup_state == 0))
        {
            num = 1;
        }
        else
        {
            num = 0;
        }

        return (byte)num != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GetNativeFlag()
    {
        return fhv;
    }

    internal static void ResetPendingCount()
    {
        fhz = 0;
    }

    internal static void ResetPendingFlag()
    {
        fhq = 0;
    }

    internal static void ClearStartupFlag()
    {
        fib = false;
    }

    internal static void ResetUnloadProgress()
    {
        fic = Progress.NotStarted;
    }

    internal static void ResetInitProgress()
    {
        fhs = Progress.NotStarted;
    }

    internal static void ResetShutdownProgress()
    {
        fie = Progress.NotStarted;
    }

    internal static void ResetExitProgress()
    {
        fhu = Progress.NotStarted;
    }

    [SecuritySafeCritical]
    internal unsafe static void HandleDefaultAppDomainFailure(LanguageSupport* languageSupport)
    {
        // The message is stored before keo runs, so a failure there is reported with this text.
        SetNativeErrorMessage((NativeSummit*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        keo();
    }

    [SecurityCritical]
    [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
    [DebuggerStepThrough]
    internal unsafe static void RegisterUnloadEventsOrFail(LanguageSupport* languageSupport)
    {
        // The message is set first, so a failure inside RegisterUnloadHandler surfaces with this
        // text.
        SetNativeErrorMessage((NativeSummit*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUnloadHandler(OnProcessUnloadEvent);
    }

    [SecurityCritical]
    internal static void InvokeAppExitCallback()
    {
        _app_exit_callback();
    }

    [SecurityCritical]
    internal unsafe static int RunExitCallbacks(void* cookie)
    {
        // fhx and fid are cleared after the callback, which lets IsNativeStartupPending report
        // pending again; _cexit and the state reset happen only when fia was set.
        _exit_callback();
        fhx = false;
        if (fia)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            fia = false;
        }

        fid = false;
        return 0;
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    internal static void OnProcessUnloadEvent(object sender, EventArgs e)
    {
        // Runs at most once until ResetPendingFlag clears fhq, because Interlocked.Exchange lets
        // only the first caller see 0; nothing happens while fhz is 0.
        if (fhz != 0 && Interlocked.Exchange(ref fhq, 1) == 0)
        {
            // The app exit callback always runs, but kfg runs only when this decrement brings fhy
            // to zero: fhy 1 becomes 0 and kfg runs, while fhy 2 becomes 1 and kfg is skipped.
            bool num = Interlocked.Decrement(ref fhy) == 0;
            InvokeAppExitCallback();
            if (num)
            {
                kfg();
            }
        }
    }

    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    [DebuggerStepThrough]
    internal unsafe static void ReleaseAndHandleFailure(LanguageSupport* languageSupport, Exception innerException)
    {
        // Undoes the fhy increment taken by LoadNativeModule. If that cleanup throws, both the
        // original exception and the new one are reported through ThrowNestedLoadException.
        try
        {
            bool num = Interlocked.Decrement(ref fhy) == 0;
            InvokeAppExitCallback();
            if (num)
            {
                kfg();
            }
        }
        catch (Exception ex)
        {
            ThrowNestedLoadException(innerException, ex);
        }
        catch
        {
            // This catch receives throws that are not Exception objects, so there is no nested
            // exception to pass on.
            ThrowNestedLoadException(innerException, null);
        }
    }

    [SecurityCritical]
    internal unsafe static LanguageSupport* PinLanguageSupport(LanguageSupport* languageSupport)
    {
        // Allocates a fresh GCHandle with a null target into the block's first eight bytes;
        // SetNativeErrorMessage and GetNativeErrorMessage need this slot before they run.
        AllocateNativeHandle((NativeSummit*)languageSupport);
        return languageSupport;
    }

    [SecurityCritical]
    internal unsafe static void UnpinLanguageSupport(LanguageSupport* languageSupport)
    {
        // Frees the handle and zeros the slot, so the message accessors must not be used on this
        // block afterwards.
        FreeNativeHandle((NativeSummit*)languageSupport);
    }

    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    [SecurityCritical]
    internal unsafe static void LoadNativeModule(LanguageSupport* languageSupport)
    {
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // The generic message is stored before any work, so each catch below can read a
            // message even if kfd fails before storing its own.
            SetNativeErrorMessage((NativeSummit*)languageSupport, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                // Done inside the finally of a constrained region so the increment and flag = true
                // stay together; the catch undoes the count only when flag shows it was taken.
                Interlocked.Increment(ref fhy);
                flag = true;
            }

            kfd(languageSupport);
        }
        catch (Exception ex)
        {
            if (flag)
            {
                ReleaseAndHandleFailure(languageSupport, ex);
            }

            // ThrowModuleLoadException always throws, using whatever message was last stored in
            // the handle; if ReleaseAndHandleFailure throws first, its nested exception escapes
            // instead.
            ThrowModuleLoadException(GetNativeErrorMessage((NativeSummit*)languageSupport), ex);
        }
        catch
        {
            if (flag)
            {
                ReleaseAndHandleFailure(languageSupport, null);
            }

            ThrowModuleLoadException(GetNativeErrorMessage((NativeSummit*)languageSupport), null);
        }
    }

    [SecuritySafeCritical]
    internal unsafe static string GetNativeErrorMessage(NativeSummit* handle)
    {
        IntPtr intPtr = new IntPtr(*(long*)handle);
        GCHandle gCHandle = (GCHandle)intPtr;
        // The target is cast to string, so the handle must hold a string or null.
        return (string)gCHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal unsafe static NativeSummit* SetNativeErrorMessage(NativeSummit* handle, string message)
    {
        IntPtr intPtr = new IntPtr(*(long*)handle);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = message;
        return handle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe void FreeNativeHandle(NativeSummit* handle)
    {
        IntPtr intPtr = new IntPtr(*(long*)handle);
        GCHandle gCHandle = (GCHandle)intPtr;
        // Free is called on the handle read from the slot, and the slot is then zeroed to mark it
        // empty.
        gCHandle.Free();
        *(long*)handle = 0L;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
    internal unsafe static NativeSummit* AllocateNativeHandle(NativeSummit* handle)
    {
        // GCHandle.Alloc(null) gives a normal handle with no target; the target is filled in later
        // by SetNativeErrorMessage or SetHandleTarget.
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)handle = (long)intPtr.ToPointer();
        return handle;
    }

    [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(ThisModule).Module.ModuleHandle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        ModuleHandle moduleHandle = GetThisModuleHandle();
        // The pointer value is never called: it is read as a metadata token, resolved in this
        // module, and turned into the method's entry point.
        RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
        IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
