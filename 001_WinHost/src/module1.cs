/*
 * Static entry points that the native core calls, mostly with a host-services pointer they ignore,
 * passing work on to the WPF application singleton, the window manager, drag windows and timers.
 * Managed objects such as a Mutex, Bitmap, DispatcherTimer or timer delegate proxy live behind a
 * GCHandle whose IntPtr sits in the first eight bytes of a native slot. Getters read that slot,
 * setters swap the target, and free methods release the handle and zero the slot, so a slot must
 * be allocated before use and must not be read after it is freed. Container helpers give fixed
 * size limits, multiply counts by element sizes for deallocation, and move raw pointers while
 * clearing the source. Crash handling reads a dump type from app settings, finds a temp save
 * folder and keeps at most ten crash files, while the remaining helpers turn native codes and
 * flags into WPF window, focus and styling changes.
 */
using System.Security;
using System.Runtime.InteropServices;
using System.Threading;
using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.XPath;
using System.Globalization;
using Microsoft.Win32;
using System.Media;
using System.IO;

internal partial class Module1
{
    internal static unsafe void DestroyExceptionPtr(NativeStd.exception_ptr* a)
    {
        // The typed pointer is passed on as an untyped address, so the exception_ptr layout is of
        // no concern here.
        __ExceptionPtrDestroy(a);
    }

    internal static unsafe void RegisterExitHandler()
    {
        // The address of iie goes to _atexit_m as a parameterless void function pointer, so iie
        // must keep that exact static signature or this line will not compile.
        _atexit_m((delegate*<void>)(&iie));
    }

    internal static unsafe void ReleaseCx(NativeStd.StdBlockCx* a)
    {
    }

    internal static unsafe void ReleaseBxty(NativeStd.cy._Bxty* a)
    {
    }

    internal static unsafe ulong GetMaxSize(NativeStd.cs* a)
    {
        // The pointer argument is never read; the same fixed limit comes back for every object.
        return 9223372036854775806uL;
    }

    /// <summary>
    /// The capacity is raised by one for the allocation and then lowered again, so the buffer holds
    /// one char more than *_Capacity reports. For example, a capacity of 15 allocates 16 chars,
    /// which is 32 bytes, and the caller still sees 15.
    /// </summary>
    internal static unsafe char* GrowBuffer(NativeStd.cz* _Al, ulong* _Capacity)
    {
        *(long*)_Capacity = *(long*)_Capacity + 1;
        ulong num = unchecked((ulong)(*(long*)_Capacity));
        // Counts above long.MaxValue are sent to ihy before any allocation is tried.
        if (num > 9223372036854775807uL)
        {
            ihy();
        }
        // The byte count is the char count doubled, since a C# char is two bytes wide.
        void* buffer = AllocateBytes(num * 2);
        *(long*)_Capacity = *(long*)_Capacity + -1;
        return (char*)buffer;
    }

    internal static unsafe void AssignPointer(char** _Obj, char** a)
    {
        *(long*)_Obj = (long)(*a);
    }

    internal static unsafe void* AllocateBytes(ulong _Bytes)
    {
        if (_Bytes == 0L)
        {
            return null;
        }
        if (_Bytes >= 4096)
        {
            return iis(_Bytes);
        }
        return @new(_Bytes);
    }

    internal static unsafe void DestroyGi(NativeStd.gi* a)
    {
        ile((NativeStd.ij*)a);
    }

    internal static unsafe void DestroyGu(NativeStd.gu* a)
    {
        iky((NativeStd.hp*)a);
    }

    internal unsafe static void InitializeAppSettingsFlags()
    {
        // Combines asa with the flag value 8 and keeps every bit already set in asa, so repeated
        // calls always give the same ary. The Bua, Dbr, Dcn, Dei and Dlq initializers below follow
        // the same pattern with their own variables.
        ary = asa | (DtFindOptions)8;
    }

    internal static unsafe void ActivateRouterWindow(WinHost.HostServices* a)
    {
        WinHost.WpfApp.Instance.activateRouterWindow();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsWpfAppCreated(WinHost.HostServices* a)
    {
        int result;
        // Only reports whether an instance exists and never creates one; the int result is
        // narrowed to a byte before it becomes a bool.
        if (WinHost.WpfApp.Instance == null)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return (byte)result != 0;
    }

    internal static unsafe void EnqueueShellOpenFile(WinHost.HostServices* a, char* szFile, [MarshalAs(UnmanagedType.U1)] bool bRunJSL)
    {
        // new string(char*) copies the null-terminated native text, so the native buffer can be
        // reused once this returns. The request is put on the app's queue rather than opened now.
        WinHost.ShellOpenFileRequest object2 = new WinHost.ShellOpenFileRequest(new string(szFile), bRunJSL);
        WinHost.WpfApp.Instance.enqueueIdleRequest(object2);
    }

    /// <summary>
    /// A second copy started with a file or a URL hands it to the copy already running; false when
    /// no other copy took it, so the engine opens it itself.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SendShellRequestToFirstInstance(WinHost.HostServices* a, char* szArg, [MarshalAs(UnmanagedType.U1)] bool bRunJSL)
    {
        string arg = new string(szArg);
        Uri uri;
        WinHost.IdleRequest request = Uri.TryCreate(arg, UriKind.Absolute, out uri) && !uri.IsFile
            ? new WinHost.ShellUrlRequest(arg)
            : new WinHost.ShellOpenFileRequest(arg, bRunJSL);
        return WinHost.IdleRequest.SendToFirstMember(request);
    }

    internal static unsafe void CreateWpfApp(WinHost.HostServices* a)
    {
        // The new object is not kept. Every other entry point here reaches the app only through
        // WpfApp.Instance and does not check it for null, so this call has to come first.
        new WinHost.WpfApp();
    }

    internal static unsafe int RunWpfApp(WinHost.HostServices* a)
    {
        // Hands back the int exit code from the app's Run.
        return WinHost.WpfApp.Instance.Run();
    }

    internal static unsafe void RegisterForShellRequests(WinHost.HostServices* a)
    {
        WinHost.WpfApp.Instance.registerForShellRequests();
    }

    internal static unsafe IShellLock* CreateShellLock(WinHost.HostServices* a)
    {
        // Allocates 16 raw bytes and builds the lock in them with ijx. The flag is set only after
        // ijx returns normally, so if construction throws, the finally block frees the bytes and
        // nothing leaks. A null allocation gives a null lock without calling ijx.
        PushShellLockCLR* ptr = (PushShellLockCLR*)@new(16uL);
        bool flag = false;
        PushShellLockCLR* result;
        try
        {
            if (ptr != null)
            {
                result = ijx(ptr);
            }
            else
            {
                result = null;
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete(ptr, 16uL);
            }
        }
        return (IShellLock*)result;
    }

    internal static unsafe void CloseHandleWrapper(Core2.HandleHe* a)
    {
        CloseFileHandle(a);
    }

    internal static unsafe void AssignHl(NativeStd.hl* a)
    {
        ilw((NativeStd.ir*)a, (NativeStd.it*)a);
    }

    internal static unsafe void ReleaseHo(NativeStd.ho* a)
    {
    }

    internal static unsafe void DestroyHp(NativeStd.hp* a)
    {
        iky(a);
    }

    internal static unsafe void DestroyHz(NativeStd.hz* a)
    {
        ilc(a);
    }

    internal static unsafe void DestroyIh(NativeStd.ih* a)
    {
        ild(a);
    }

    internal static unsafe void DestroyIj(NativeStd.ij* a)
    {
        ile(a);
    }

    internal static unsafe void DestroyCv(NativeStd.NativeBlock24M* a)
    {
        ilh(a);
    }

    internal static unsafe NativeStd.NativeBlock40A* AssignGw(NativeStd.NativeBlock40A* a, NativeStd.NativeBlock40A* source)
    {
        ikq((NativeStd.gx*)a, (NativeStd.gx*)source);
        return a;
    }

    [SecuritySafeCritical]
    internal static unsafe Mutex GetMutexFromHandle(io* a)
    {
        // Reads the slot's first eight bytes as a GCHandle IntPtr. The slot must hold an allocated
        // handle, because GCHandle.FromIntPtr throws on a zero pointer, which is what
        // FreeMutexHandle leaves behind. The Bitmap, timer proxy and DispatcherTimer getters use
        // the same read.
        return (Mutex)GCHandle.FromIntPtr(new IntPtr(*(long*)a)).Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeMutexHandle(io* a)
    {
        // Releases only the handle. The Mutex it points to is not disposed here, and the zeroed
        // slot makes any later Get or Store on it throw.
        GCHandle val = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
        val.Free();
        *(long*)a = 0L;
    }

    internal static unsafe void CloseFileHandle(Core2.HandleHe* a)
    {
        // Only the all-ones value (-1 as a long) is skipped as the empty marker. Every other
        // value, zero included, is passed to FindClose.
        ulong num = (ulong)(*(long*)a);
        int result;
        if (num == ulong.MaxValue)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        if ((byte)result != 0)
        {
            FindClose(num);
        }
    }

    internal static unsafe void ReleaseIv(NativeStd.iv* a)
    {
    }

    internal static unsafe void DestroyHy(NativeStd.NativeBlock24D* a)
    {
        ilm(a);
    }

    internal static unsafe void SetMutexHandle(msclr.ProxyHd* a, Mutex _new_ptr)
    {
        // Replacing the mutex with the same object does nothing. Otherwise a non-null old mutex is
        // disposed before the new one is stored, so the slot owns its mutex and callers must not
        // dispose it themselves.
        if (GetMutexFromHandle((io*)a) != _new_ptr)
        {
            int result;
            if (GetMutexFromHandle((io*)a) == null)
            {
                result = 0;
            }
            else
            {
                result = 1;
            }
            if ((byte)result != 0)
            {
                Mutex mutex = GetMutexFromHandle((io*)a);
                if (mutex != null)
                {
                    mutex.Dispose();
                }
            }
            // The new object goes into the handle that already exists, so the slot must have been
            // allocated and not yet freed.
            StoreMutexHandle((io*)a, _new_ptr);
        }
    }

    internal static unsafe void InitHl(NativeStd.hl* a)
    {
        *(long*)a = ima((NativeStd.it*)a);
    }

    internal static unsafe void DeallocateFvArray(NativeStd.iu* a, fv* _Ptr, ulong _Count)
    {
        // Frees _Count eight-byte elements through iin; for example, 5 elements release 40 bytes.
        // The allocator argument is not used.
        iin(_Ptr, _Count * 8);
    }

    internal static unsafe void DeallocateDoubleArray(NativeStd.jd* a, double* _Ptr, ulong _Count)
    {
        // Same sizing as for the fv array, since a double is eight bytes: 3 doubles release 24
        // bytes.
        iin(_Ptr, _Count * 8);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe io* StoreMutexHandle(io* a, Mutex t)
    {
        // Reuses the existing handle instead of allocating one. The previous target is just
        // dropped and not disposed, which is why SetMutexHandle disposes it first.
        GCHandle val = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
        val.Target = t;
        return a;
    }

    internal static unsafe NativeStd.jm* ConstructCursorArgs(NativeStd.jm* a, CursorEnum* _This_arg, bool* b, sbyte* c)
    {
        // A default tag value is passed to choose imj's exact-arguments path; the tag carries no
        // data.
        NativeStd._Exact_args_t exactArgs = default(NativeStd._Exact_args_t);
        imj(a, exactArgs, _This_arg, b, c);
        return a;
    }

    internal static unsafe void DestroyFvRange(fv* _First, fv* _Last, NativeStd.iu* _Al)
    {
    }

    internal static unsafe void DestroyDoubleRange(double* _First, double* _Last, NativeStd.jd* _Al)
    {
    }

    internal static unsafe ulong MaxSizeFx(NativeStd.NativeBlock24O* a)
    {
        return 2305843009213693951L;
    }

    internal static unsafe ulong MaxSizeCv(NativeStd.NativeBlock24M* a)
    {
        return 2305843009213693951L;
    }

    internal static unsafe void InvokeStringFunc(ulong _Idx, NativeStd.ai.__l3.iw* _Func, NativeStd.iv* _Obj)
    {
        // The condition reduces to _Idx == 2, so indexes 0 and 1 and any other value do nothing.
        // Only index 2 treats the object as a JString and passes it to qas.
        if (unchecked(_Idx != 0 && _Idx != 1 && _Idx == 2L))
        {
            qas((JString*)_Obj);
        }
    }

    internal static unsafe void AssignJnPointer(NativeStd.jn** _Obj, NativeStd.jn** a)
    {
        *(long*)_Obj = (long)(*a);
    }

    internal static unsafe void AssignJiPointer(NativeStd.ji** _Obj, NativeStd.ji** a)
    {
        *(long*)_Obj = (long)(*a);
    }

    internal static unsafe ulong MaxSizeHl(NativeStd.hl* a)
    {
        return 461168601842738790L;
    }

    internal static unsafe void DeallocateNode(NativeStd.it* _Al, NativeStd.jn* _Ptr)
    {
        // Always frees a fixed 40 bytes per node, whatever the allocator argument holds.
        iin(_Ptr, 40uL);
    }

    internal static unsafe void AssignIvPointer(NativeStd.iv* _Obj, NativeStd.ge* a, void** b)
    {
        NativeStd.ge ge = *a;
        *(long*)_Obj = (long)(*b);
    }

    internal static unsafe NativeStd.kg* InitIteratorFromNode(NativeStd.kg* a, NativeStd.jn* _Pnode, NativeStd.ir* _Plist)
    {
        *(long*)a = (long)_Pnode;
        return a;
    }

    internal static unsafe void AssignStringValue(NativeStd.iv* _Obj, NativeStd.gg* a, JString* b)
    {
        NativeStd.gg gg = *a;
        NativeStd.iv* ptr = _Obj;
        // Only _Obj and b reach qaq, with _Obj read as a JString.
        qaq((JString*)_Obj, b);
    }

    internal static unsafe void AssignStringPointer(NativeStd.iv* _Obj, NativeStd.gh* a, JString** b)
    {
        NativeStd.gh gh = *a;
        NativeStd.iv* ptr = _Obj;
        *(long*)_Obj = (long)(*b);
    }

    internal static unsafe ulong HashKey(NativeStd.kh* a, JString* _Keyval)
    {
        // Hashing is left entirely to qap, and equality (see KeysNotEqual) to qai.
        return qap(_Keyval);
    }

    internal static unsafe void AssignNodePointer(NativeStd.jn** _Obj, NativeStd.jn** a)
    {
        *(long*)_Obj = (long)(*a);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool KeysNotEqual(NativeStd.kh* a, JString* _Keyval1, JString* _Keyval2)
    {
        int result;
        // Returns true exactly when qai reports the keys as not matching.
        if (!qai(_Keyval1, _Keyval2))
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return (byte)result != 0;
    }

    internal static void TerminateProcess()
    {
        terminate();
    }

    internal static unsafe void DestroyIconId(IconId* a)
    {
        // Reads the IconId as a JString and passes it to qas, the same call InvokeStringFunc makes
        // for index 2.
        qas((JString*)a);
    }
    internal unsafe static void InitializeBuaFlags()
    {
        bua = buc | (DtFindOptions)8;
    }

    internal static unsafe void FreeGdipMemory(void* in_pVoid)
    {
        GdipFree(in_pVoid);
    }

    /// <summary>
    /// Reorders a 0x00BBGGRR value into 0xFFRRGGBB with alpha forced to 255; the top byte of rgb is
    /// ignored. Trace for rgb 0x00336699: low byte 0x99 OR -256 gives 0xFFFFFF99, shifting and
    /// adding byte 1 gives 0xFFFF9966, shifting again and adding byte 2 gives 0xFF996633.
    /// </summary>
    internal static unsafe void SetColorFromRgb(Gdiplus.Color* a, uint rgb)
    {
        *(int*)a = (int)((((byte)rgb | -256) << 8 | (uint)((ushort)rgb >>> 8)) << 8 | (byte)(rgb >> 16));
    }


    internal static WinHost.CSharp.IconName CreateIconName(string s)
    {
        return new WinHost.CSharp.IconName(s);
    }

    internal static unsafe void ApplyHierarchyIconStyle()
    {
        // Preference 280 picks the style and preference 281 supplies a flag that is true when
        // nonzero. Style 1 calls kpj and style 2 calls kpk, both with the flag and the horizontal
        // DPI. Style 3 calls kpl with the DPI only, and any other style does nothing.
        HierarchyIconStyle hierarchyIconStyle = (HierarchyIconStyle)pref(280, 0L);
        bool flag;
        if (pref(281, 0L) == 0)
        {
            flag = false;
        }
        else
        {
            flag = true;
        }
        if ((int)hierarchyIconStyle == 1)
        {
            kpj(flag, WinHost.WindowMgr.DPI_X);
        }
        else if ((int)hierarchyIconStyle == 2)
        {
            kpk(flag, WinHost.WindowMgr.DPI_X);
        }
        else if ((int)hierarchyIconStyle == 3)
        {
            kpl(WinHost.WindowMgr.DPI_X);
        }
    }

    internal static void ResetDynamicIcons()
    {
        // The cache is cleared before the style is applied again. ResetDynamicIconsHost does the
        // same two steps for native callers and ignores its pointer.
        WinHost.CSharp.ImageLoader.ClearDynamicIcons();
        ApplyHierarchyIconStyle();
    }

    internal static unsafe void ResetDynamicIconsHost(WinHost.HostServices* a)
    {
        WinHost.CSharp.ImageLoader.ClearDynamicIcons();
        ApplyHierarchyIconStyle();
    }

    internal static unsafe void DestroyIa(NativeStd.NativeBlock24G* a)
    {
        kpv(a);
    }

    internal static unsafe char* GetCsText(NativeStd.cs* a)
    {
        return tlv((NativeStd.cy*)a);
    }

    [SecuritySafeCritical]
    internal static unsafe Bitmap GetBitmapFromHandle(lk* a)
    {
        return (Bitmap)GCHandle.FromIntPtr(new IntPtr(*(long*)a)).Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeBitmapHandle(lk* a)
    {
        GCHandle val = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
        val.Free();
        *(long*)a = 0L;
    }

    internal static unsafe void DeallocateJfArray(NativeStd.jf* a, JString* _Ptr, ulong _Count)
    {
        iin(_Ptr, _Count * 32);
    }

    internal static unsafe NativeStd.lh* MoveAssignLh(NativeStd.lh* a, NativeStd.lh* _Right)
    {
        // Moves the bitmap pointer: the source is zeroed before the destination is written, and
        // any pointer already in the destination is overwritten without being released. Self-move
        // still works, because the value is read before the source is cleared and then written
        // back.
        Gdiplus.Bitmap* ptr = (Gdiplus.Bitmap*)(*(long*)_Right);
        *(long*)_Right = 0L;
        *(long*)a = (long)ptr;
        return a;
    }

    internal static unsafe ulong MaxSizeIa(NativeStd.NativeBlock24G* a)
    {
        return 576460752303423487L;
    }

    internal static unsafe void* CreateTimer(WinHost.HostServices* a, int milliseconds, TimerCallbackBase* callback)
    {
        // krw returns an int timer id that travels to native code as a pointer-sized value.
        // KillTimer narrows it back to int, so only the low 32 bits matter.
        return krw(milliseconds, callback);
    }

    internal static unsafe void DestroyLr(NativeStd.lr* a)
    {
        kso((NativeStd.lx*)a);
    }

    internal static unsafe void KillTimer(WinHost.HostServices* a, void* timerID)
    {
        krv((int)timerID);
    }

    internal static unsafe void DestroyLx(NativeStd.lx* a)
    {
        kso(a);
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.WPFTimer.delegate_proxy_type GetTimerProxy(md* a)
    {
        // Identical to GetTimerProxy; both read the same handle without copying the delegate.
        return (WinHost.WPFTimer.delegate_proxy_type)GCHandle.FromIntPtr(new IntPtr(*(long*)a)).Target;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.WPFTimer.delegate_proxy_type GetTimerProxyCopy(md* a)
    {
        return (WinHost.WPFTimer.delegate_proxy_type)GCHandle.FromIntPtr(new IntPtr(*(long*)a)).Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe md* SetTimerProxy(md* a, WinHost.WPFTimer.delegate_proxy_type t)
    {
        // Changes the target of an existing handle, so AllocateTimerProxy must have run on this
        // slot first.
        GCHandle val = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
        val.Target = t;
        return a;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeTimerProxy(md* a)
    {
        GCHandle val = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
        val.Free();
        *(long*)a = 0L;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe md* AllocateTimerProxy(md* a)
    {
        // Allocates a normal handle with a null target and writes its IntPtr into the slot. The
        // expected order is Allocate, then SetTimerProxy, then GetTimerProxy, and finally
        // FreeTimerProxy, which releases the handle and zeroes the slot.
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        *(long*)a = (long)intPtr.ToPointer();
        return a;
    }

    [SecuritySafeCritical]
    internal static unsafe DispatcherTimer GetDispatcherTimer(me* a)
    {
        return (DispatcherTimer)GCHandle.FromIntPtr(new IntPtr(*(long*)a)).Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeDispatcherTimer(me* a)
    {
        GCHandle val = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
        val.Free();
        *(long*)a = 0L;
    }

    internal static unsafe void SetDispatcherTimer(msclr.ProxyLw* a, DispatcherTimer _new_ptr)
    {
        // Swapping in the same timer does nothing. Otherwise the old timer is disposed only when
        // it casts to IDisposable, and is then replaced in the existing handle.
        if (GetDispatcherTimer((me*)a) != _new_ptr)
        {
            int result;
            if (GetDispatcherTimer((me*)a) == null)
            {
                result = 0;
            }
            else
            {
                result = 1;
            }
            if ((byte)result != 0)
            {
                IDisposable disposable = GetDispatcherTimer((me*)a) as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            StoreDispatcherTimer((me*)a, _new_ptr);
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe me* StoreDispatcherTimer(me* a, DispatcherTimer t)
    {
        GCHandle val = GCHandle.FromIntPtr(new IntPtr(*(long*)a));
        val.Target = t;
        return a;
    }

    internal static unsafe void DestroyJk(jk* a)
    {
        ktp(a);
    }

    internal static unsafe ulong MaxSizeLu(NativeStd.lu* a)
    {
        return 384307168202282325L;
    }

    internal static unsafe void DeallocateLz(NativeStd.mc* _Al, NativeStd.lz* _Ptr)
    {
        // Always frees a fixed 48 bytes per element.
        iin(_Ptr, 48uL);
    }

    internal static unsafe void AssignLzPointer(NativeStd.lz** _Obj, NativeStd.lz** a)
    {
        *(long*)_Obj = (long)(*a);
    }

    internal static unsafe void ShowCaptionWpf(WinHost.HostServices* a, fv* location, JString* text, JString* fontName, int fontSize, ELRORIAColor textColor, ELRORIAColor backColor)
    {
        // The host pointer is ignored; all the caption data passes straight on.
        internalCaptionWPF(location, text, fontName, fontSize, textColor, backColor);
    }

    internal static unsafe void CloseCaptionWindow(WinHost.HostServices* a)
    {
        // The window manager and the caption window may both be absent, and then nothing happens.
        // After Close, the stored reference is cleared so a later call finds no window and does
        // nothing.
        if (WinHost.WindowMgr.Instance != null)
        {
            Window captionWindow = WinHost.WindowMgr.Instance.getCaptionWindow();
            if (captionWindow != null)
            {
                captionWindow.Close();
                WinHost.WindowMgr.Instance.setCaptionWindow(null);
            }
        }
    }

    internal unsafe static void InitializeDbrFlags()
    {
        dbr = dbt | (DtFindOptions)8;
    }

    internal static unsafe WinHost.IHostServices* GetHostServices()
    {
        return epb;
    }

    internal static unsafe void SetDbiAllowed(WinHost.HostServices* a, [MarshalAs(UnmanagedType.U1)] bool allow)
    {
        dbi = allow;
    }

    internal static void CleanupCrashFiles(List<string> files)
    {
        // Keeps the ten files that sort last and deletes the rest. With ten or fewer, num is not
        // positive and the list is left unsorted. Sort reorders the caller's list in place. For 13
        // files, num is 3: the first three names in sorted order are deleted, and the fourth pass
        // sees num2 at 0 and stops.
        int num = files.Count() - 10;
        if (num > 0)
        {
            files.Sort();
            using (List<string>.Enumerator enumerator = files.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    do
                    {
                        string current = enumerator.Current;
                        int num2 = num; num -= (1);
	if (num2 <= 0)
                        {
                            break;
                        }
                        System.IO.File.Delete(current);
                    }
                    while (enumerator.MoveNext());
                }
            }
        }
    }

    internal static int dumpType()
    {
        // The default is 64, and a missing or empty setting returns it unchanged.
        int result = 64;
        string text = WinHost.Global.get_AppSettings("MiniDumpType");

        if (string.IsNullOrEmpty(text))
        {
            return result;
        }
        try
        {
            string text2 = text.Trim().ToUpper();
            // The 0x prefix is matched without regard to case, because the text is upper-cased
            // first. The digits after it are parsed as hex from the trimmed original, so " 0x1f "
            // gives 31.
            if (text2.StartsWith("0X"))
            {
                NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
                int.TryParse(text.Trim().Substring(2), NumberStyles.HexNumber, numberFormatInfo, out result);
            }
            else
            {
                // TryParse sets its out value to 0 on failure, so text that does not parse gives 0
                // rather than 64.
                int.TryParse(text, out result);
            }
            return result;
        }
        catch (OutOfMemoryException)
        {
            // Only OutOfMemoryException is caught; in that case the value reached so far is
            // returned.
            return result;
        }
    }

    internal static string GetCrashSavePath()
    {
        // Picks a folder in the temp directory with a random suffix from 0 to 999. The first
        // attempt has no underscore ("ElroriaSave{n}"), while retries add one ("ElroriaSave_{n}").
        string tempPath = Path.GetTempPath();
        Random random = new Random();
        int num = random.Next(1000);
        string text = $"ElroriaSave{num}";
        string text2 = Path.Combine(tempPath, text);
        int num2 = 0;
        while (Directory.Exists(text2))
        {
            // An existing folder that is completely empty is deleted and then recreated below with
            // the same path, so it gets reused.
            if (Directory.GetFiles(text2).Length == 0 && Directory.GetDirectories(text2).Length == 0)
            {
                Directory.Delete(text2);
                break;
            }
            num = random.Next(1000);
            text = $"ElroriaSave_{num:d}";
            text2 = Path.Combine(tempPath, text);
            // The search gives up after 2000 tries. Directory.CreateDirectory does nothing for a
            // path that already exists, so that existing folder is then returned even if it has
            // content.
            if (++num2 >= 2000)
            {
                break;
            }
        }
        Directory.CreateDirectory(text2);
        return text2;
    }

    internal static void SaveAllModifiedDocs()
    {
        // Batch mode is turned on before the save and is not turned off here.
        setBatch(true);
        SaveAllModifiedDocsWPF();
    }

    internal static void NoOpKuj()
    {
    }

    internal unsafe static void trans_func(uint __unnamed000, _EXCEPTION_POINTERS* p)
    {
        // The dbd flag lets only the first call do anything; later or nested calls return straight
        // away, and so does every call when /NOEXCEPT turned exception handling off. A debugger
        // that is attached gets a break before ELRORIAExceptionFilter runs, and the process then
        // exits with code 0.
        if (!dbd && !NoExceptionHandling)
        {
            dbd = true;
            if (IsDebuggerPresent() != 0)
            {
                DebugBreak();
            }
            ELRORIAExceptionFilter(p);
            exit(0);
        }
    }

    internal static unsafe void DestroyNd(Core2.HandleNd* a)
    {
        CloseNdHandle(a);
    }

    internal static unsafe void DestroyNe(NativeStd.NativeBlock24E* a)
    {
        kus(a);
    }

    internal static unsafe void CloseNdHandle(Core2.HandleNd* a)
    {
        // Same empty-marker rule as CloseFileHandle: only all ones is skipped, and any other value
        // goes to CloseHandle.
        ulong num = (ulong)(*(long*)a);
        int result;
        if (num == ulong.MaxValue)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        if ((byte)result != 0)
        {
            CloseHandle(num);
        }
    }

    internal static unsafe void SetAttribute(AttributeDictionary* a, JString* key, [MarshalAs(UnmanagedType.U1)] bool value)
    {
        qck(a, key, value);
    }


    internal static unsafe void* GetRefCountTarget(NativeStd._Ref_count_base* a, type_info* typeInfo)
    {
        // Always returns null whatever type is asked for.
        return null;
    }

    internal static unsafe void ReleaseRefCount(NativeStd._Ref_count_base* a)
    {
    }

    internal static unsafe int MessageBox(HWND__* hWnd, char* lpText, char* lpCaption, uint uType)
    {
        // Returns MessageBoxW's result unchanged.
        return MessageBoxW(hWnd, lpText, lpCaption, uType);
    }

    internal static unsafe NativeStd.cs* AssignCs(NativeStd.cs* a, NativeStd.cs* _Right)
    {
        // Self-assignment is skipped, because iii runs on the destination before iij copies from
        // the source and would otherwise touch the source as well.
        if (a != _Right)
        {
            iii(a);
            iij(a, _Right);
        }
        return a;
    }

    internal unsafe static void InitializeDcnFlags()
    {
        dcn = dcp | (DtFindOptions)8;
    }

    internal static unsafe void ShutdownApp(WinHost.HostServices* a, [MarshalAs(UnmanagedType.U1)] bool bSaveSession)
    {
        // The closing flag is set before anything else. The session is saved only when a window
        // manager exists and bSaveSession is true, and WpfApp.Instance is assumed to exist.
        WinHost.WpfApp.Instance.setIsClosing(true);
        if (WinHost.WindowMgr.Instance != null && bSaveSession)
        {
            WinHost.WindowMgr.autoSaveSession(false);
        }
        WinHost.WpfApp.Instance.Shutdown();
    }

    internal static unsafe void ActivateMainWindow(WinHost.HostServices* a)
    {
        // Does nothing when there is no window manager or no main window.
        if (WinHost.WindowMgr.Instance != null && WinHost.WindowMgr.Instance.getMainWindow() != null)
        {
            WinHost.WindowMgr.Instance.getMainWindow().Activate();
        }
    }

    internal static unsafe void CloseAllWindows(WinHost.HostServices* a)
    {
        if (WinHost.WindowMgr.Instance != null)
        {
            // Closes every window in NoSave mode: nothing is saved and nobody is asked
            // (WindowMgr.closeAllWindows).
            WinHost.WindowMgr.Instance.closeAllWindows(new List<WinHost.View>(WinHost.WindowMgr.Instance.ViewListCreationOrder), WinHost.SavePromptingMode.NoSave, false);
        }
    }

    internal static unsafe void ShowStartupWindow(WinHost.HostServices* a)
    {
        if (WinHost.WindowMgr.Instance != null)
        {
            WinHost.WindowMgr.Instance.autoShowStartupWindow();
        }
    }

    internal static unsafe void MoveDragWindow(WinHost.HostServices* a, WinHost.JDropSource* dropSource, tagPOINT pt)
    {
        WinHost.WPFDragWindow.moveDragWindow(dropSource, pt);
    }

    internal static unsafe void HideDragWindow(WinHost.HostServices* a, WinHost.JDropSource* dropSource)
    {
        WinHost.WPFDragWindow.hideDragWindow(dropSource);
    }

    internal static unsafe void EndDragWindow(WinHost.HostServices* a, WinHost.JDropSource* dropSource)
    {
        // The window is closed before it is unregistered from the drop source.
        WinHost.WPFDragWindow.closeDragWindow(dropSource);
        WinHost.WPFDragWindow.unregisterDragWindow(dropSource);
    }

    internal static unsafe void DestroyNv(NativeStd.nv* a)
    {
        // A zero pointer is skipped. Otherwise qcy runs on the object and then exactly 64 bytes
        // are deleted.
        ulong num = (ulong)(*(long*)a);
        if (num != 0L)
        {
            WinHost.JDataObject* ptrLocal = (WinHost.JDataObject*)num;
            qcy(ptrLocal);
            delete(ptrLocal, 64uL);
        }
    }

    internal unsafe static void InitializeDeiFlags()
    {
        dei = dek | (DtFindOptions)8;
    }

    internal static System.Windows.Media.Brush SelectionForegroundBrush()
    {
        // Looked up by key in the app's resource dictionary on every call, so changing the
        // resource changes what later calls return.
        return (System.Windows.Media.Brush)WinHost.WpfApp.Instance.Resources["SecondarySelectionForegroundBrush"];
    }

    internal static System.Windows.Media.Brush SelectionBackgroundBrush()
    {
        return (System.Windows.Media.Brush)WinHost.WpfApp.Instance.Resources["SecondarySelectionBackgroundBrush"];
    }

    /// <summary>
    /// Removes any effect at all, not only ones set by ApplyColorTintEffect; ClearSelectionEffect
    /// behaves the same way.
    /// </summary>
    internal static void ClearMarkedEffect(System.Windows.FrameworkElement elem)
    {
        if (elem.Effect != null)
        {
            elem.Effect = null;
        }
    }

    /// <summary>
    /// The overload is chosen by the compile-time type: a GroupBox held in a Control variable comes
    /// here and gets both brushes, not only the foreground.
    /// </summary>
    internal static void ApplyMarkedControlStyle(System.Windows.Controls.Control control)
    {
        control.Background = SelectionBackgroundBrush();
        control.Foreground = SelectionForegroundBrush();
    }

    internal static void ApplyMarkedControlStyle(System.Windows.Controls.GroupBox groupBox)
    {
        groupBox.Foreground = SelectionForegroundBrush();
    }

    internal static void ClearMarkedControlStyle(System.Windows.Controls.Control control)
    {
        // ClearValue drops the local value, so style, inherited or default values apply again
        // instead of a fixed brush.
        control.ClearValue(System.Windows.Controls.Control.BackgroundProperty);
        control.ClearValue(System.Windows.Controls.Control.ForegroundProperty);
    }

    internal static void ClearMarkedControlStyle(System.Windows.Controls.GroupBox groupBox)
    {
        groupBox.ClearValue(System.Windows.Controls.Control.ForegroundProperty);
    }

    internal static void ApplyColorTintEffect(System.Windows.FrameworkElement elem, System.Windows.Media.Color lightColor, System.Windows.Media.Color darkColor)
    {
        // Acts only when there is no effect yet, so an existing effect is kept and its colours are
        // not updated. Desaturation and Toned both start at 0.
        if (elem.Effect == null)
        {
           var  effect = new WinHost.CSharp.ColorToneEffect();
            effect.LightColor = lightColor;
            effect.DarkColor = darkColor;
            effect.Desaturation = 0;
            effect.Toned = 0;
            elem.Effect = effect;
        }
    }

    internal static void ClearSelectionEffect(System.Windows.FrameworkElement elem)
    {
        if (elem.Effect != null)
        {
            elem.Effect = null;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasSelectionEffect(System.Windows.FrameworkElement elem)
    {
        // True for any effect, whatever its type.
        int result;
        if (elem.Effect == null)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return (byte)result != 0;
    }

    internal static void SetFocusNoActivate(System.Windows.FrameworkElement element)
    {
        // Does nothing when the element is not in a window or a popup menu is being tracked.
        // WindowMgr.Instance must exist.
        System.Windows.Window window = System.Windows.Window.GetWindow(element);
        if (window != null)
        {
            if (global::WinHost.WindowMgr.Instance.IsTrackingPopupMenu)
            {
                return;
            }
            // Direct focus is taken only when the window is already active and no submenu is open.
            // In every other case, only the logical focus inside the window's focus scope is set.
            if (window.IsActive && !WinHost.ELRORIASubMenu.IsMenuOpen)
            {
                element.Focus();
            }
            else
            {
                System.Windows.Input.FocusManager.SetFocusedElement(window, element);
            }
        }
    }

    internal static System.Windows.Controls.ToolTip CreateHostControlToolTip(string tipText)
    {
        // The text wraps at 400 device-independent pixels, so long tips grow downward rather than
        // sideways.
        System.Windows.Controls.TextBlock val = new System.Windows.Controls.TextBlock();
        val.MaxWidth = 400;
        val.Text = tipText;
        val.TextWrapping = System.Windows.TextWrapping.Wrap;
        System.Windows.Controls.ToolTip val2 = new System.Windows.Controls.ToolTip();
        val2.Content = val;
        return val2;
    }

    internal static void SetUIDeadResource(FrameworkElement element, [MarshalAs(UnmanagedType.U1)] bool dead)
    {
        if (element == null)
        {
            throw new ArgumentNullException();
        }
        // Focus and hit-testing are switched together: a dead element cannot take focus.
        element.Focusable = !dead;
        if (dead)
        {
            // Set in the element's own Resources, so lookups of this key from the element or its
            // descendants find this value before any app-level one.
            element.Resources["HostControlsAreHitTestVisible"] = false;
        }
        else
        {
            element.Resources["HostControlsAreHitTestVisible"] = true;
        }
    }

    internal static unsafe NativeStd.nw* MoveAssignNw(NativeStd.nw* a, NativeStd.nx* _Right)
    {
        // Same pointer move as MoveAssignLh: the source is cleared, and the old destination
        // pointer is overwritten without being released.
        WinDisplayFactory* ptr = (WinDisplayFactory*)(*(long*)_Right);
        *(long*)_Right = 0L;
        *(long*)a = (long)ptr;
        return a;
    }

    internal unsafe static void InitializeDlqFlags()
    {
        dlq = dls | (DtFindOptions)8;
    }

    internal static unsafe void NoOpKwn(WContext* a, DisplayBox* displayBox, fw* area)
    {
    }

    internal static unsafe void NoOpKwp(WContext* a)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsContextValid(WContext* a)
    {
        return true;
    }

    internal static unsafe void NoOpKwr(WPFDisplayWindowImpl* a, CloseEvent* closeEvent)
    {
    }

    internal static unsafe void NoOpKwt(WPFDisplayWindowImpl* a, [MarshalAs(UnmanagedType.U1)] bool value)
    {
    }

    internal static unsafe void NoOpKwu(WPFDisplayWindowImpl* a)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsWindowImplActive(WPFDisplayWindowImpl* a)
    {
        return false;
    }

    internal static unsafe void NoOpKww(WPFDisplayWindowText* a)
    {
    }

    internal static unsafe int GetGWindowInfoCount(WinHost.HostServices* a)
    {
        // There is no null check, so the window manager must already exist.
        return WinHost.WindowMgr.Instance.getGWindowInfoCount();
    }

    internal static unsafe void NotifyViewClosePending(WPFDisplayWindowImpl* a, [MarshalAs(UnmanagedType.U1)] bool bClosePending)
    {
        // The view keeps both values (isClosePending); a pending close also hands activation on. A
        // view that lcd cannot find is ignored.
        global::WinHost.AnalysisView analysisView = WPFDisplayWindowImpl_getAnalysisView(a);
        if (analysisView != null)
        {
            analysisView.setClosePending(bClosePending);
            if (bClosePending)
            {
                WinHost.WindowMgr.Instance.onViewClosePending(analysisView);
            }
        }
    }

    internal static unsafe void NoOpKzk(WPFDisplayWindowImpl* a, [MarshalAs(UnmanagedType.U1)] bool bMakeVisible)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsViewVisible(WPFDisplayWindowImpl* a)
    {
        // Uses the view's own isVisible method, while IsViewVisibleProperty below reads WPF's
        // IsVisible property. Both return false when there is no view.
        global::WinHost.AnalysisView analysisView = WPFDisplayWindowImpl_getAnalysisView(a);
        if (analysisView == null)
        {
            return false;
        }
        return analysisView.isVisible();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsViewVisibleProperty(WPFDisplayWindowImpl* a)
    {
        global::WinHost.AnalysisView analysisView = WPFDisplayWindowImpl_getAnalysisView(a);
        if (analysisView == null)
        {
            return false;
        }
        return analysisView.IsVisible;
    }

    internal static unsafe void SetWindowStateByCode(WPFDisplayWindowImpl* a, int nCode)
    {
        // Casting nCode + 2 to uint accepts only -2 through 2. For example, -3 becomes 4294967295
        // and 3 becomes 5, and both fail the check.
        if ((uint)(nCode + 2) <= 4u)
        {
            global::WinHost.AnalysisView analysisView = WPFDisplayWindowImpl_getAnalysisView(a);
            if (analysisView != null)
            {
                // -2 toggles maximize and -1 toggles minimize. Codes 0 to 2 set a state directly
                // in the switch.
                if (nCode != -2)
                {
                    if (nCode != -1)
                    {
                        switch (nCode)
                        {
                            // Normal is assigned straight to WindowState, while minimize and
                            // maximize go through requestChangeWindowState.
                            case 0:
                                analysisView.WindowState = WindowState.Normal;
                                return;
                            case 1:
                                analysisView.requestChangeWindowState(WindowState.Minimized);
                                return;
                            case 2:
                                {
                                    // Manual sizing is set before the maximize request. The redraw
                                    // runs only after the view's UI has finished.
                                    global::WinHost.AnalysisView.setManualWPFSizing(analysisView);
                                    analysisView.requestChangeWindowState(WindowState.Maximized);
                                    if (analysisView.isUIFinished())
                                    {
                                        analysisView.inval();
                                        analysisView.updateWindow();
                                    }
                                    break;
                                }
                        }
                        return;
                    }
                    // A minimized view is restored to Normal, and any other state is asked to
                    // minimize.
                    if (analysisView.WindowState == WindowState.Minimized)
                    {
                        analysisView.WindowState = WindowState.Normal;
                    }
                    else
                    {
                        analysisView.requestChangeWindowState(WindowState.Minimized);
                    }
                    return;
                }
                // A maximized view goes back to Normal. Any other state takes the same maximize
                // steps as code 2 below.
                if (analysisView.WindowState == WindowState.Maximized)
                {
                    analysisView.WindowState = WindowState.Normal;
                    return;
                }
                global::WinHost.AnalysisView.setManualWPFSizing(analysisView);
                analysisView.requestChangeWindowState(WindowState.Maximized);
                if (analysisView.isUIFinished())
                {
                    analysisView.inval();
                    analysisView.updateWindow();
                }
            }
        }
    }
}
