/*
 * Gathers static entry points that native code calls with a HostServices pointer. Most of them
 * forward straight to the WindowMgr.Instance or WpfApp.Instance singletons, so those singletons
 * must exist before the calls arrive. Other functions are WPF helpers for key mapping, tree
 * walking, icon building, frame theming and file-name checks. The rest free, reset or copy native
 * objects whose first eight bytes hold a pointer or handle, usually testing it for zero first and
 * often zeroing it before release. Shared static state includes hso for throttling cancel polling,
 * hvd for suppressing exception messages, and the find-option fields.
 */
using System;
using System.Runtime.InteropServices;
using WinHost;

internal unsafe partial class Module1
{
/// <summary>
/// Passes the message and both parameters on unchanged to the window manager's post queue; the host
/// pointer is not used.
/// </summary>
internal static void PostQueuedMessage(HostServices* host, uint msg, ulong wParam, long lParam)
{
    WindowMgr.Instance.queuePostMessage(msg, wParam, lParam);
}

/// <summary>
/// One of two overloads that register the native dialog as the active modal dialog, this one taking
/// a CWnd pointer; ClearActiveModalDialog undoes the registration.
/// </summary>
internal static void SetActiveModalDialog(HostServices* host, CWnd* dialog)
{
    WindowMgr.Instance.setActiveNativeModalDialog(dialog);
}

/// <summary>
/// Overload that takes a raw dialog window handle rather than a CWnd.
/// </summary>
internal static void SetActiveModalDialog(HostServices* host, HWND__* hDlg)
{
    WindowMgr.Instance.setActiveNativeModalDialog(hDlg);
}

internal static void HandleDisplayLanguageChange(HostServices* host)
{
    WindowMgr.Instance.onDisplayLanguageChange();
}

internal static void ClearActiveModalDialog(HostServices* host)
{
    WindowMgr.Instance.clearActiveNativeModalDialog();
}

internal static void HandleFontPreferenceChange(HostServices* host)
{
    WindowMgr.Instance.onFontPreferenceChange();
}

/// <summary>
/// Returns 1 at once when qjl() is true, after calling ren(). Otherwise it asks the window manager
/// to check the cancel button at most once per 100 ms of tick count and reports qjk(); calls that
/// fall inside the throttle window return 0.
/// </summary>
internal static int/*bool*/ PollCancelButtonState(HostServices* host)
{
    int result = 0;
    if (qjl())
    {
        ren();
        result = 1;
    }
    else
    {
        // The tick count is cut to 32 bits, and hso holds the time of the last real check.
        uint now = (uint)GetTickCount64();
        // Unsigned subtraction stays correct across wraparound: with hso = 4294967290 and now =
        // 100, the difference is 106, so the check still runs.
        if (now - hso >= 100u)
        {
            // The timestamp is stored before the check, so the next 100 ms of calls skip it even
            // if the check takes time.
            hso = now;
            WindowMgr.Instance.cancelButtonCheck(true);
            result = qjk() ? 1 : 0;
        }
    }
    return result;
}

/// <summary>
/// Always returns 0. When qdc(msg) is 0, the subscriber is handed to qgo and the message never
/// reaches the window manager; otherwise the message is forwarded as a preference change.
/// </summary>
internal static int OnPreferenceMessage(WindowMgrPrefSubscriber* subscriber, Subscription* subscription, SubMessage* msg)
{
    if (qdc(msg) == 0)
    {
        qgo((Subscriber*)subscriber);
        return 0;
    }
    WindowMgr.Instance.onPrefChange(msg);
    return 0;
}

/// <summary>
/// Strict greater-than of rec values, so equal values compare false. Used as an ordering predicate,
/// it puts the window with the larger rec value first.
/// </summary>
internal static bool/*MarshalAs(UnmanagedType.U1)*/ CompareActivatedTimes(JWindow* left, JWindow* right)
{
    return rec(left) > rec(right);
}

/// <summary>
/// Stops as soon as a second modified document is found, so it returns true for two or more and
/// false for zero or one. Views, documents, display windows or native documents that are null are
/// skipped and not counted.
/// </summary>
internal static bool/*MarshalAs(UnmanagedType.U1)*/ HasMultipleDirtyDocuments(System.Collections.Generic.List<View> viewListCopy)
{
    int dirtyCount = 0;
    foreach (View view in viewListCopy)
    {
        if (view == null || view.getDocument() == null)
            continue;
        WPFDisplayWindowImpl* displayWindow = view.getDocument().getDisplayWindow();
        if (displayWindow == null)
            continue;
        // The display window is treated as a JWindow to reach its native document through qcs.
        JDocument* document = qcs((JWindow*)displayWindow);
        if (document == null)
            continue;
        if (qcr(document, DirtyMode.Modified))
            dirtyCount++;
        // Checked after each count, so with two dirty documents among ten views the loop exits on
        // the second one.
        if (dirtyCount > 1)
            return true;
    }
    return false;
}

internal static void DestroyDisplayBox(BorderBoxPtr* self)
{
    qaw((DisplayBoxPtr*)self);
}

/// <summary>
/// The first eight bytes hold the buffer address; pdx is called only when it is nonzero.
/// </summary>
internal static void FreeStringBuffer(NativeStd.aix* self)
{
    ulong buffer = (ulong)(*(long*)self);
    if (buffer != 0UL)
        pdx((NativeStd.ajd*)self, buffer);
}

/// <summary>
/// Reads the stored FileWatcherChangeMessage pointer and deletes it through
/// DeleteFileWatcherMessage; a null pointer does nothing.
/// </summary>
internal static void FreeWideStringBuffer(NativeStd.aiy* self)
{
    FileWatcherChangeMessage* message = *(FileWatcherChangeMessage**)self;
    if (message != null)
        DeleteFileWatcherMessage((NativeStd.aje*)self, message);
}

/// <summary>
/// When the stored block is present, it is passed to oph and then its 24 bytes are deleted.
/// </summary>
internal static void FreeHandleBlock(NativeStd.aiz* self)
{
    NativeStd.NativeBlock24AA* block = *(NativeStd.NativeBlock24AA**)self;
    if (block != null)
    {
        oph(block);
        delete(block, 24UL);
    }
}

internal static void DestroyNameSet(NativeStd.NativeBlock24H* self)
{
    pdz(self);
}

internal static void ReleaseContainer(NativeStd.NativeBlock24K* self)
{
    pea(self);
}

/// <summary>
/// Delegates to AssignStringValue and returns self so that calls can be chained.
/// </summary>
internal static OpaqueRecord40* AssignMoveStringValue(OpaqueRecord40* self, JString* moveValue)
{
    AssignStringValue((NativeStd.NativeBlock40A*)self, moveValue);
    return self;
}

/// <summary>
/// Null input returns at once. The inner value is zeroed before phk releases it, and then the
/// 16-byte message itself is deleted.
/// </summary>
internal static void DeleteFileWatcherMessage(NativeStd.aje* self, FileWatcherChangeMessage* obj)
{
    if (obj == null)
        return;
    ulong inner = (ulong)(*(long*)obj);
    if (inner != 0UL)
    {
        *(long*)obj = 0L;
        phk(inner);
    }
    delete(obj, 16UL);
}

/// <summary>
/// Overwrites the first field with the value pey returns for this object.
/// </summary>
internal static void ResetHandleValue(NativeStd.aja* self)
{
    *(long*)self = pey((NativeStd.ajg*)self);
}

/// <summary>
/// Zeroes the stored handle before lin releases it, so the field never holds a released handle; a
/// zero handle is left alone.
/// </summary>
internal static void ReleaseHandle(ql* self)
{
    ulong handle = (ulong)(*(long*)self);
    if (handle != 0UL)
    {
        *(long*)self = 0L;
        lin(handle);
    }
}

/// <summary>
/// Releases any handle already stored in the same way as ReleaseHandle, then stores a new handle
/// from lgr for obj and its qdd owner. A null obj leaves the field at zero.
/// </summary>
internal static void AssignWindowHandle(ql* self, JWindow* obj)
{
    ulong handle = (ulong)(*(long*)self);
    if (handle != 0UL)
    {
        *(long*)self = 0L;
        lin(handle);
    }
    if (obj != null)
    {
        oo* owner = qdd(obj);
        *(long*)self = lgr(owner, obj);
    }
}

/// <summary>
/// Calls pix with the dbc tag and the string and returns self so that calls can be chained.
/// </summary>
internal static NativeStd.NativeBlock40A* AssignStringValue(NativeStd.NativeBlock40A* self, JString* obj)
{
    NativeStd.nb tag = dbc;
    pix((NativeStd.ho*)self, tag, obj);
    return self;
}

/// <summary>
/// Calls pea on the stored storage pointer only when it is non-null.
/// </summary>
internal static void ReleaseNodeStorage(NativeStd.ajo* self)
{
    NativeStd.NativeBlock24K* storage = *(NativeStd.NativeBlock24K**)self;
    if (storage != null)
        pea(storage);
}

internal static void ResetVectorStorage(NativeStd.NativeBlock24W* self)
{
    pfl(self);
}

/// <summary>
/// Fixed upper bound on element count; it does not depend on self.
/// </summary>
internal static ulong GetMaxCapacityAiv(NativeStd.aiv* self)
{
    return 768614336404564650UL;
}

internal static void ClearTableStorage(NativeStd.ajq* self)
{
    pfs((NativeStd.ajt*)self);
}

internal static ulong GetMaxCapacityAjb(NativeStd.NativeBlock24K* self)
{
    return 2305843009213693951UL;
}

/// <summary>
/// This and the other Copy functions below copy one eight-byte pointer value from source to obj.
/// </summary>
internal static void CopyAjmHandle(NativeStd.ajm** obj, NativeStd.ajm** source)
{
    *(long*)obj = *(long*)source;
}

internal static void CopyAiwHandle(NativeStd.aiw** obj, NativeStd.aiw** source)
{
    *(long*)obj = *(long*)source;
}

/// <summary>
/// Calls pfl on the stored storage only when it is non-null.
/// </summary>
internal static void ReleaseAjxStorage(NativeStd.ajx* self)
{
    NativeStd.NativeBlock24W* storage = *(NativeStd.NativeBlock24W**)self;
    if (storage != null)
        pfl(storage);
}

/// <summary>
/// Deletes the 24-byte block only when _Dealloc is true; otherwise nothing happens.
/// </summary>
internal static void FreeBlockIfRequested(NativeStd.StdBlockAkb* self, bool/*MarshalAs(UnmanagedType.U1)*/ _Dealloc)
{
    if (_Dealloc)
        delete(self, 24UL);
}

internal static ulong GetMaxCapacityLn(NativeStd.NativeBlock24C* self)
{
    return 192153584101141162UL;
}

/// <summary>
/// Frees _Count entries of 96 bytes each; for example, 3 entries free 288 bytes.
/// </summary>
internal static void DestroyWindowInfoArray(NativeStd.ajh* self, GWindowInfo* _Ptr, ulong _Count)
{
    iin(_Ptr, _Count * 96UL);
}

internal static ulong GetMaxCapacityAja(NativeStd.aja* self)
{
    return 576460752303423487UL;
}

internal static ulong GetMaxCapacityAjs(NativeStd.NativeBlock24W* self)
{
    return 1152921504606846975UL;
}

/// <summary>
/// Calls piw with both values and returns self so that calls can be chained.
/// </summary>
internal static NativeStd.gx* AssignFromPair(NativeStd.gx* self, NativeStd.ail first, JString** second)
{
    piw((NativeStd.ho*)self, first, second);
    return self;
}

/// <summary>
/// Each node freed here is 32 bytes; the allocator argument is not used.
/// </summary>
internal static void FreeAjmNode(NativeStd.ajg* allocator, NativeStd.ajm* _Ptr)
{
    iin(_Ptr, 32UL);
}

internal static void CopyByteValue(byte* obj, byte* source)
{
    *obj = *source;
}

internal static void CopyAjmIterator(NativeStd.ajm** obj, NativeStd.ajm** source)
{
    *(long*)obj = *(long*)source;
}

internal static void ReleaseStringHc(OpaqueRecord96* self)
{
    qas((JString*)self);
}

/// <summary>
/// This and the other SetFindOptionBit functions set one find-option field to another field's value
/// with MatchWholeWord added by bitwise OR.
/// </summary>
internal static void SetFindOptionBit1()
{
    hvk = hvm | DtFindOptions.MatchWholeWord;
}

/// <summary>
/// True only when the live instance count is exactly 1.
/// </summary>
internal static bool/*MarshalAs(UnmanagedType.U1)*/ IsLastLiveInstance(HostServices* host)
{
    return WpfApp.Instance.liveInstanceCount() == 1;
}

/// <summary>
/// Always opens the dialog with false and returns 1; the Scriptable argument is not used.
/// </summary>
internal static int ShowPreferencesDialog(HostServices* host, Scriptable* s)
{
    WpfApp.Instance.preferencesDlg(false);
    return 1;
}

/// <summary>
/// Sets OA_QUIT first, then queues an exit for idle time instead of exiting now. bNoSave
/// picks NoSave, otherwise Prompt.
/// </summary>
internal static void RequestExitWithSavePrompt(HostServices* host, bool/*MarshalAs(UnmanagedType.U1)*/ bNoSave)
{
    WpfApp.Instance.setAutomationFlag(OleFlags.OA_QUIT);
    SavePromptingMode promptingMode = bNoSave ? SavePromptingMode.NoSave : SavePromptingMode.SaveWithPrompt;
    WpfApp app = WpfApp.Instance;
    ExitELRORIARequest request = new ExitELRORIARequest(promptingMode, false);
    app.enqueueIdleRequest(request);
}

/// <summary>
/// Queues an exit with no save prompt, but only when a window manager instance exists; otherwise
/// the call does nothing.
/// </summary>
internal static void RequestExitWithoutSave(HostServices* host)
{
    if (WindowMgr.Instance != null)
    {
        WpfApp app = WpfApp.Instance;
        ExitELRORIARequest request = new ExitELRORIARequest(SavePromptingMode.NoSave, false);
        app.enqueueIdleRequest(request);
    }
}

/// <summary>
/// Queues run callbacks before idle-time processing, in that order.
/// </summary>
internal static void RunIdleTasks(HostServices* host)
{
    WpfApp.Instance.queueRunCallbacks();
    WpfApp.Instance.queueIdleTimeProcessing();
}

/// <summary>
/// Writes the same hvd flag that winNoExceptionMessages reads and setNoExceptionMessages writes.
/// </summary>
internal static void SetSuppressExceptionMessages(HostServices* host, bool/*MarshalAs(UnmanagedType.U1)*/ flag)
{
    hvd = flag;
}

internal static void NoOpPlaceholder()
{
}

internal static bool/*MarshalAs(UnmanagedType.U1)*/ winNoExceptionMessages()
{
    return hvd;
}

internal static void setNoExceptionMessages(bool/*MarshalAs(UnmanagedType.U1)*/ flag)
{
    hvd = flag;
}

internal static void ReleaseLn(NativeStd.NativeBlock24C* self)
{
    pkb(self);
}

/// <summary>
/// The first eight bytes of self are passed to qac.
/// </summary>
internal static void ReleaseLocaleHandle(msclr.interop.details.DetailsBlockAkp* self)
{
    qac(*(long*)self);
}

internal static void SetFindOptionBit2()
{
    hwn = hwp | DtFindOptions.MatchWholeWord;
}

internal static void SetFindOptionBit3()
{
    hyf = hyh | DtFindOptions.MatchWholeWord;
}

internal static void DestroyAkr(NativeStd.akr* self)
{
    DestroyAky((NativeStd.aky*)self);
}

/// <summary>
/// With Ctrl alone, Z, Y, X, C, G, V, A and Insert count, so Ctrl+Shift+Z is false. Without Ctrl,
/// only Shift+Delete or Shift+Insert count, and only when Alt is up.
/// </summary>
internal static bool/*MarshalAs(UnmanagedType.U1)*/ IsClipboardEditKey(bool/*MarshalAs(UnmanagedType.U1)*/ ctrl, bool/*MarshalAs(UnmanagedType.U1)*/ alt, bool/*MarshalAs(UnmanagedType.U1)*/ shift, System.Windows.Input.Key key)
{
    if (ctrl)
    {
        if (alt || shift)
            return false;
        switch (key)
        {
            case System.Windows.Input.Key.Z:
            case System.Windows.Input.Key.Y:
            case System.Windows.Input.Key.X:
            case System.Windows.Input.Key.C:
            case System.Windows.Input.Key.G:
            case System.Windows.Input.Key.V:
            case System.Windows.Input.Key.A:
            case System.Windows.Input.Key.Insert:
                return true;
        }
        return false;
    }
    return !alt && shift && (key == System.Windows.Input.Key.Delete || key == System.Windows.Input.Key.Insert);
}

internal static void DestroyAkv(NativeStd.NativeBlock24J* self)
{
    pln(self);
}

/// <summary>
/// Passes self to pmh as both arguments, viewed through two different types.
/// </summary>
internal static void DestroyAky(NativeStd.aky* self)
{
    pmh((NativeStd.alf*)self, (NativeStd.alg*)self);
}

/// <summary>
/// Runs qje on the stored menu item, then deletes its 1072 bytes; a null item is left alone.
/// </summary>
internal static void DestroyMenuItemStorage(NativeStd.sc* self)
{
    GMenuItem* item = *(GMenuItem**)self;
    if (item != null)
    {
        qje(item);
        delete(item, 1072UL);
    }
}

internal static void DestroyAla(NativeStd.ala* self)
{
    plq(self);
}

internal static void DestroyAlb(NativeStd.alb* self)
{
    pls(self);
}

internal static NativeStd.alg* CastToAlg(NativeStd.aky* self)
{
    return (NativeStd.alg*)self;
}

internal static NativeStd.kh* InitializeZeroFloat(NativeStd.kh* self)
{
    *(float*)self = 0f;
    return self;
}

/// <summary>
/// Calls pll only when the stored target is nonzero.
/// </summary>
internal static void ReleaseClearGuard2(NativeStd.aku._Clear_guard* self)
{
    ulong target = (ulong)(*(long*)self);
    if (target != 0UL)
        pll(target);
}

internal static ulong GetMaxCapacityAla(NativeStd.ala* self)
{
    return 2305843009213693951UL;
}

/// <summary>
/// Moves ownership: the source slot is nulled and its item placed in target, so only target holds
/// the pointer afterwards.
/// </summary>
internal static NativeStd.sc* MoveMenuItemPointer(NativeStd.sc* target, NativeStd.sc* _Right)
{
    GMenuItem* item = *(GMenuItem**)_Right;
    *(GMenuItem**)_Right = null;
    *(GMenuItem**)target = item;
    return target;
}

internal static void CopyAljHandle(NativeStd.alj** obj, NativeStd.alj** source)
{
    *(long*)obj = *(long*)source;
}

internal static void NoOpAlm(NativeStd.alm* self)
{
}

internal static void ReleaseAlr(NativeStd.alr* self)
{
    NativeStd.NativeBlock24J* storage = *(NativeStd.NativeBlock24J**)self;
    if (storage != null)
        pln(storage);
}

internal static ulong GetMaxCapacitySa(NativeStd.sa* self)
{
    return 768614336404564650UL;
}

internal static ulong GetMaxCapacityAkv(NativeStd.NativeBlock24J* self)
{
    return 329406144173384850UL;
}

internal static ulong GetMaxCapacityAlb(NativeStd.alb* self)
{
    return 329406144173384850UL;
}

internal static void CopySqHandle(NativeStd.sq** obj, NativeStd.sq** source)
{
    *(long*)obj = *(long*)source;
}

internal static void CopyAljHandleAlt(NativeStd.alj** obj, NativeStd.alj** source)
{
    *(long*)obj = *(long*)source;
}

internal static void CopyAleHandle(NativeStd.ale** obj, NativeStd.ale** source)
{
    *(long*)obj = *(long*)source;
}

/// <summary>
/// Reads the head value from the first field of self and passes it to pod with the icon id.
/// </summary>
internal static NativeStd.ale* CreateIconEntry(NativeStd.aky* self, IconId* iconId)
{
    long head = *(long*)self;
    return pod((NativeStd.alg*)self, head, iconId);
}

internal static void CopyAleIterator(NativeStd.ale** obj, NativeStd.ale** source)
{
    *(long*)obj = *(long*)source;
}

internal static void SetFindOptionBit4()
{
    hyv = hyx | DtFindOptions.MatchWholeWord;
}

/// <summary>
/// The geometry comes from the named application resource and is filled with the
/// IconForegroundBrush brush. The image scales uniformly to its box with a one-unit margin. The
/// cast throws if the resource is not a Geometry.
/// </summary>
internal static System.Windows.Controls.Image createGeometryIcon(string resourceName)
{
    System.Windows.Media.GeometryDrawing geometryDrawing = new System.Windows.Media.GeometryDrawing();
    geometryDrawing.Geometry = (System.Windows.Media.Geometry)WpfApp.Instance.findResource(resourceName);
    geometryDrawing.Brush = WpfApp.Instance.findBrush("IconForegroundBrush");
    System.Windows.Controls.Image img = new System.Windows.Controls.Image();
    img.Source = new System.Windows.Media.DrawingImage(geometryDrawing);
    img.Stretch = System.Windows.Media.Stretch.Uniform;
    img.Margin = new System.Windows.Thickness(1.0);
    return img;
}

internal static void DestroyAmi(NativeStd.ami* self)
{
    ppb((NativeStd.amm*)self);
}

[System.Security.SecuritySafeCritical]
internal static System.IDisposable GetDisposableTarget(amj* self)
{
    // The first eight bytes hold a GCHandle stored as an IntPtr, which is rebuilt to reach the
    // managed object.
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)self));
    return (System.IDisposable)handle.Target;
}

[System.Diagnostics.DebuggerStepThrough, System.Security.SecurityCritical]
internal static void FreeGcHandle(amj* self)
{
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)self));
    // The slot is zeroed right after Free, so it no longer holds the freed handle value.
    handle.Free();
    *(long*)self = 0L;
}

[System.Security.SecuritySafeCritical]
internal static WinHost.RecentFilesFilter GetRecentFilesFilter(amk* self)
{
    // Same GCHandle layout as GetDisposableTarget, with the target cast to RecentFilesFilter.
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)self));
    return (WinHost.RecentFilesFilter)handle.Target;
}

[System.Security.SecurityCritical, System.Diagnostics.DebuggerStepThrough]
internal static void FreeRecentFilesHandle(amk* self)
{
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)self));
    handle.Free();
    *(long*)self = 0L;
}

internal static void ReleaseAml(NativeStd.NativeBlock24X* self)
{
    ppk(self);
}

internal static void ReleaseAmp(NativeStd.amp* self)
{
    NativeStd.NativeBlock24X* storage = *(NativeStd.NativeBlock24X**)self;
    if (storage != null)
        ppk(storage);
}

internal static ulong GetMaxCapacityAml(NativeStd.NativeBlock24X* self)
{
    return 1152921504606846975UL;
}

internal static void SetFindOptionBit5()
{
    hzi = hzk | DtFindOptions.MatchWholeWord;
}

/// <summary>
/// Fills portableKeyCode and returns true only for the listed navigation and editing keys; for any
/// other key it returns false and leaves the output untouched.
/// </summary>
internal static bool/*MarshalAs(UnmanagedType.U1)*/ TryMapKeyToCharCode(System.Windows.Input.KeyEventArgs ke, CharCodeEnum* portableKeyCode)
{
    switch (ke.Key)
    {
        case System.Windows.Input.Key.Back:
            *portableKeyCode = CharCodeEnum.Backspace;
            break;
        case System.Windows.Input.Key.Tab:
            *portableKeyCode = CharCodeEnum.Tab;
            break;
        case System.Windows.Input.Key.Return:
        {
            // Return is split into Enter and Return. Windows marks the numeric keypad Enter as an
            // extended key, and WPF exposes that flag only through a non-public IsExtendedKey
            // property.
            bool isExtendedKey = false;
            try
            {
                System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty;
                // If the reflection call fails for any reason, the exception is swallowed and
                // isExtendedKey stays false, which maps to Return.
                isExtendedKey = (bool)ke.GetType().InvokeMember("IsExtendedKey", flags, null, ke, null);
            }
            catch (Exception)
            {
            }
            *portableKeyCode = isExtendedKey ? CharCodeEnum.Enter : CharCodeEnum.Return;
            break;
        }
        case System.Windows.Input.Key.Escape:
            *portableKeyCode = CharCodeEnum.Escape;
            break;
        case System.Windows.Input.Key.PageUp:
            *portableKeyCode = CharCodeEnum.PageUp;
            break;
        case System.Windows.Input.Key.PageDown:
            *portableKeyCode = CharCodeEnum.PageDown;
            break;
        case System.Windows.Input.Key.End:
            *portableKeyCode = CharCodeEnum.End;
            break;
        case System.Windows.Input.Key.Home:
            *portableKeyCode = CharCodeEnum.Home;
            break;
        case System.Windows.Input.Key.Left:
            *portableKeyCode = CharCodeEnum.LeftArrow;
            break;
        case System.Windows.Input.Key.Up:
            *portableKeyCode = CharCodeEnum.UpArrow;
            break;
        case System.Windows.Input.Key.Right:
            *portableKeyCode = CharCodeEnum.RightArrow;
            break;
        case System.Windows.Input.Key.Down:
            *portableKeyCode = CharCodeEnum.DownArrow;
            break;
        case System.Windows.Input.Key.Insert:
            *portableKeyCode = CharCodeEnum.Insert;
            break;
        case System.Windows.Input.Key.Delete:
            *portableKeyCode = CharCodeEnum.Delete;
            break;
        default:
            return false;
    }
    return true;
}

/// <summary>
/// Installs the new helper before tearing down the previous one. The previous helper's two-byte
/// value is passed to qne and then its two bytes are deleted.
/// </summary>
internal static void ReplaceModifierKeyHelper(NativeStd.ads* self, SetModifierKeyHelper* helper)
{
    SetModifierKeyHelper* previous = *(SetModifierKeyHelper**)self;
    *(SetModifierKeyHelper**)self = helper;
    if (previous != null)
    {
        qne(*(ushort*)previous);
        delete(previous, 2UL);
    }
}

internal static void SetFindOptionBit6()
{
    iac = iae | DtFindOptions.MatchWholeWord;
}

/// <summary>
/// Turns a 1-based index into a 0-based one for prg; zero or negative becomes -1. For example, 3
/// gives prg(2) and 0 gives prg(-1).
/// </summary>
internal static void SelectPaneByIndex(HostServices* host, int index)
{
    if (index > 0)
        prg(index - 1);
    else
        prg(-1);
}

internal static bool/*MarshalAs(UnmanagedType.U1)*/ IsTipOfTheDayAvailable(HostServices* host)
{
    return TipView.hasTipsOfTheDay();
}

internal static void SetFindOptionBit7()
{
    idx = idz | DtFindOptions.MatchWholeWord;
}

/// <summary>
/// Deletes the native GDI+ pen whose handle sits in the first field of the wrapper.
/// </summary>
internal static void DeletePen(Gdiplus.Pen* pen)
{
    GdipDeletePen(*(long*)pen);
}

/// <summary>
/// Does nothing when no view is tied to the window handle.
/// </summary>
internal static void InvalidateViewForHwnd(HostServices* host, HWND__* hWnd)
{
    View view = WindowMgr.Instance.viewFromHwnd((IntPtr)hWnd);
    if (view != null)
        view.invalidate();
}

/// <summary>
/// Walks the owned-window tree depth first. A window that has no native handle yet is skipped
/// together with everything it owns, because the recursion sits inside the handle check.
/// </summary>
internal static void ApplyFrameThemeToOwnedWindows(System.Windows.Window root)
{
    foreach (System.Windows.Window aWindow in root.OwnedWindows)
    {
        System.Windows.Interop.WindowInteropHelper windowHelper = new System.Windows.Interop.WindowInteropHelper(aWindow);
        if (windowHelper.Handle != System.IntPtr.Zero)
        {
            ThemeMgr.setWindowFrameTheme((HWND__*)windowHelper.Handle.ToPointer());
            ApplyFrameThemeToOwnedWindows(aWindow);
        }
    }
}

/// <summary>
/// Compares the extension case-insensitively against five image types; for example, "Chart.JPG" is
/// true and "data.tiff" is false. A name with no extension is false, and so is a path that makes
/// GetExtension throw ArgumentException.
/// </summary>
internal static bool/*MarshalAs(UnmanagedType.U1)*/ IsImageFileName(string filename)
{
    try
    {
        string extension = System.IO.Path.GetExtension(filename);
        if (string.IsNullOrEmpty(extension))
            return false;
        string lowerExtension = extension.ToLowerInvariant();
        return lowerExtension == ".png" || lowerExtension == ".jpg" || lowerExtension == ".jpeg" || lowerExtension == ".bmp" || lowerExtension == ".gif";
    }
    catch (ArgumentException)
    {
        return false;
    }
}

internal static void ReleaseAmy(NativeStd.amy* self)
{
    ptj((NativeStd.anp*)self);
}

/// <summary>
/// Climbs from child through GetLogicalOrVisualParent until parent is reached or the chain ends. A
/// null parent therefore matches any chain, and a null child matches only a null parent.
/// </summary>
internal static bool/*MarshalAs(UnmanagedType.U1)*/ IsDependencyDescendant(System.Windows.DependencyObject child, System.Windows.DependencyObject parent)
{
    System.Windows.DependencyObject current = child;
    while (current != null)
    {
        if (current == parent)
            return true;
        current = GetLogicalOrVisualParent(current);
    }
    return current == parent;
}

/// <summary>
/// Tries the content parent, then the logical parent, then the visual parent. A ContentElement
/// never reaches VisualTreeHelper; it returns null when it has neither parent.
/// </summary>
internal static System.Windows.DependencyObject GetLogicalOrVisualParent(System.Windows.DependencyObject child)
{
    if (child == null)
        return null;
    System.Windows.ContentElement contentElement = child as System.Windows.ContentElement;
    if (contentElement != null)
    {   
        System.Windows.DependencyObject contentElementParent = System.Windows.ContentOperations.GetParent(contentElement);
        if (contentElementParent != null)
            return contentElementParent;
        System.Windows.FrameworkContentElement frameworkContentElement = contentElement as System.Windows.FrameworkContentElement;
        if (frameworkContentElement != null)
        {
            return frameworkContentElement.Parent;
        }
        return null;
    }
    else
    {
        System.Windows.FrameworkElement frameworkElement = child as System.Windows.FrameworkElement;
        if (frameworkElement != null)
        {
            System.Windows.DependencyObject parent = frameworkElement.Parent;
            if (parent != null)
                return parent;
        }
    }
    return System.Windows.Media.VisualTreeHelper.GetParent(child);
}

/// <summary>
/// Sends CB_GETCURSEL to the combo box control with the given id. When GetDlgItem finds no such
/// control, it returns 0.
/// </summary>
internal static int getComboSelect(HWND__* hwnd, int comboID)
{
    const uint CB_GETCURSEL = 0x0147;
    HWND__* dialogItem = GetDlgItem(hwnd, comboID);
    if (dialogItem != null)
        return (int)SendMessageW(dialogItem, CB_GETCURSEL, 0UL, 0L);
    return 0;
}

internal static void RestorePrinterDPI(PushPrinterDPI* self)
{
    // Sets the printer DPI back to the int stored at the start of the object.
    setPrinterDPI(*(int*)self);
}

internal static int PrintDlgAlwaysContinueA(PrintDlgCallback* self)
{
    return 1;
}

internal static int PrintDlgAlwaysContinueB(PrintDlgCallback* self)
{
    return 1;
}

/// <summary>
/// On WM_INITDIALOG, takes the window two parents above hDlg as the dialog frame and registers it
/// as the active native modal dialog if it is a valid window. It then sets pResult to 1. Every
/// other message leaves pResult at 0, and the function always returns 1.
/// </summary>
internal static int HandlePrintDialogInit(PrintDlgCallback* self, HWND__* hDlg, uint uMsg, ulong wParam, long lParam, long* pResult)
{
    const uint WM_INITDIALOG = 0x0110;
    *pResult = 0L;
    if (uMsg == WM_INITDIALOG)
    {
        HWND__* dialogFrame = GetParent(GetParent(hDlg));
        if (IsWindow(dialogFrame) != 0)
            setWindowMgrActiveNativeModalDialog(dialogFrame);
        *pResult = 1L;
    }
    return 1;
}

/// <summary>
/// Throws for a null item. Otherwise it orders items by the string form of their headers, using
/// culture-sensitive comparison, and fits the Comparison delegate shape used to sort lists.
/// </summary>
internal static int CompareMenuItems(ELRORIAMenuItem item1, ELRORIAMenuItem item2)
{
    if (item1 == null)
    {
        throw new System.ArgumentNullException("item1");
    }
    if (item2 == null)
    {
        throw new ArgumentNullException("item2");
    }
    return string.Compare(item1.Header.ToString(), item2.Header.ToString());
}

/// <summary>
/// Returns null when the display window is null or lcd finds no analysis view for it.
/// </summary>
internal static Document GetDocumentFromDisplayWindow(WPFDisplayWindowImpl* pDW)
{
    if (pDW == null)
        return null;
    AnalysisView analysisView = WPFDisplayWindowImpl_getAnalysisView(pDW);
    if (analysisView == null)
        return null;
    return analysisView.getDocument();
}

/// <summary>
/// Calls rjk on the stored object, then deletes its 16 bytes; a null pointer is left alone.
/// </summary>
internal static void DestroyPushWindowMaybeClosing(NativeStd.anc* self)
{
    PushWindowMaybeClosing* pushWindow = *(PushWindowMaybeClosing**)self;
    if (pushWindow != null)
    {
        rjk(pushWindow);
        delete(pushWindow, 16UL);
    }
}

internal static void ConstructPushNode(NativeStd.ang* self)
{
    pus((NativeStd.anx*)self, (NativeStd.aob*)self);
}

internal static void ReleaseAnh(NativeStd.anh* self)
{
    Gdiplus.Graphics* graphics = *(Gdiplus.Graphics**)self;
    if (graphics != null)
        DisposeGraphics((NativeStd.aoc*)self, graphics);
}

/// <summary>
/// Deletes a 16-byte block when one is stored.
/// </summary>
internal static void FreeAniBlock(NativeStd.ani* self)
{
    void* block = *(void**)self;
    if (block != null)
        delete(block, 16UL);
}

internal static void DestroyAir(NativeStd.NativeBlock24R* self)
{
    ptw(self);
}

internal static void ConstructAns(NativeStd.ans* self)
{
    puu((NativeStd.anz*)self, (NativeStd.aoe*)self);
}

/// <summary>
/// Replaces the object referenced by the stored GCHandle with t, leaving the handle slot itself
/// unchanged.
/// </summary>
[System.Diagnostics.DebuggerStepThrough, System.Security.SecurityCritical]
internal static hm* SetGcHandleTarget(hm* self, System.Windows.RoutedEventArgs t)
{
    GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)self));
    handle.Target = t;
    return self;
}

internal static void ReleaseFx(NativeStd.NativeBlock24O* self)
{
    ikv(self);
}

/// <summary>
/// Calls rjj on the stored object, then deletes its one byte; a null pointer is left alone.
/// </summary>
internal static void DestroyPushCachingGui(NativeStd.anu* self)
{
    PushCachingGuiCloseSaveActions* actions = *(PushCachingGuiCloseSaveActions**)self;
    if (actions != null)
    {
        rjj(actions);
        delete(actions, 1UL);
    }
}

internal static void DestroyAnv(NativeStd.NativeBlock24S* self)
{
    pua(self);
}

/// <summary>
/// Stores only the node pointer; the _Plist argument is not used. InitializeAodNode follows the
/// same pattern.
/// </summary>
internal static NativeStd.aoa* InitializeAoaNode(NativeStd.aoa* self, NativeStd.anw* _Pnode, NativeStd.anx* _Plist)
{
    *(NativeStd.anw**)self = _Pnode;
    return self;
}

/// <summary>
/// Deletes the native GDI+ graphics handle held in the wrapper's first field, then frees the
/// wrapper memory with GdipFree; a null pointer does nothing.
/// </summary>
internal static void DisposeGraphics(NativeStd.aoc* self, Gdiplus.Graphics* _Ptr)
{
    if (_Ptr != null)
    {
        GdipDeleteGraphics(*(long*)_Ptr);
        GdipFree(_Ptr);
    }
}

internal static NativeStd.aod* InitializeAodNode(NativeStd.aod* self, NativeStd.any* _Pnode, NativeStd.anz* _Plist)
{
    *(NativeStd.any**)self = _Pnode;
    return self;
}

internal static void NoOpPrintCallback(PrintDlgCallback* self)
{
}

internal static void AssignFromAobPointer(NativeStd.ang* self)
{
    *(long*)self = puz((NativeStd.aob*)self);
}

internal static void AssignFromAoePointer(NativeStd.ans* self)
{
    *(long*)self = pva((NativeStd.aoe*)self);
}

/// <summary>
/// Frees _Count pointer-sized entries of eight bytes each; for example, 4 entries free 32 bytes.
/// </summary>
internal static void DeallocatePushArray(NativeStd.aof* self, NativeStd.anc* _Ptr, ulong _Count)
{
    iin(_Ptr, _Count * 8UL);
}

/// <summary>
/// Calls kpv only when the stored value is nonzero.
/// </summary>
internal static void ReleaseAoh(NativeStd.aoh* self)
{
    ulong storage = (ulong)(*(long*)self);
    if (storage != 0UL)
        kpv(storage);
}

/// <summary>
/// Installs _Ptr before tearing down the previous object, so the slot never points at a freed
/// object.
/// </summary>
internal static void ReplacePushCachingGui(NativeStd.anu* self, PushCachingGuiCloseSaveActions* _Ptr)
{
    PushCachingGuiCloseSaveActions* previous = *(PushCachingGuiCloseSaveActions**)self;
    *(PushCachingGuiCloseSaveActions**)self = _Ptr;
    if (previous != null)
    {
        rjj(previous);
        delete(previous, 1UL);
    }
}

internal static void CopyAnwHandle(NativeStd.anw** obj, NativeStd.anw** source)
{
    *(long*)obj = *(long*)source;
}

internal static void CopyAnyHandle(NativeStd.any** obj, NativeStd.any** source)
{
    *(long*)obj = *(long*)source;
}

internal static ulong GetMaxCapacityAnv(NativeStd.NativeBlock24S* self)
{
    return 2305843009213693951UL;
}

internal static ulong GetMaxCapacityAng(NativeStd.ang* self)
{
    return 461168601842738790UL;
}

internal static ulong GetMaxCapacityAns(NativeStd.ans* self)
{
    return 288230376151711743UL;
}

/// <summary>
/// Passes the view list by reference to StoreClosingViewList together with obj.
/// </summary>
internal static void InitializeViewListSnapshot(WinPushWindowMaybeClosing* obj, ref System.Collections.Generic.List<View> viewList)
{
    StoreClosingViewList(obj, viewList);
}

/// <summary>
/// Each node freed here is 40 bytes; the allocator argument is not used.
/// </summary>
internal static void DeallocateAnwArray(NativeStd.aob* allocator, NativeStd.anw* _Ptr)
{
    iin(_Ptr, 40UL);
}
}
