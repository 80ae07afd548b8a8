/*
 * Gives the code in this class two ways to reach managed objects through raw memory blocks, plus a
 * few host helpers. Managed objects such as encoders, fonts, PDF documents, cursors and speech
 * synthesizers are held through GCHandles whose value sits in the first 8 bytes of a block, and
 * the Get, Set, Store, Allocate and Free methods cast that value back to a handle. Raw arrays are
 * sized in bytes, and the byte count picks fkm at 4096 or more, otherwise @new. DPI helpers turn
 * coordinates using the WindowMgr DPI values. Message pumping, status text and find-option flags
 * go through the WpfApp, StatusMgr and Module1 static state.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using NativeLayouts;

internal unsafe partial class Module1
{
    /// <summary>
    /// Reads the first 8 bytes of the block as a GCHandle value and returns its target cast to the
    /// encoder type. The block must hold a live handle, because converting a zero IntPtr to
    /// GCHandle throws InvalidOperationException.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe JpegBitmapEncoder GetJpegEncoder(NativeKelp* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      return (JpegBitmapEncoder) gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe JpegBitmapEncoder PeekJpegEncoder(NativeKelp* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      return (JpegBitmapEncoder) gcHandle.Target;
    }

    /// <summary>
    /// Frees the handle and then zeroes the slot, so the slot no longer holds the freed handle's
    /// value. A slot can only be freed once, because a zeroed slot cannot be turned back into a
    /// GCHandle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeJpegEncoderHandle(NativeKelp* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Free();
      *(long*) a = 0L;
    }

    [SecuritySafeCritical]
    internal static unsafe BitmapFrame GetBitmapFrame(NativeIris* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      return (BitmapFrame) gcHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeBitmapFrameHandle(NativeIris* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Free();
      *(long*) a = 0L;
    }

    internal static unsafe void ReleaseVectorStorage(NativeLayouts.NativeBlock24_73* a)
    {
      Module1.ixv(a);
    }

    [SecuritySafeCritical]
    internal static unsafe GARRETRA.Pdf.Generator.Font GetFont(NativeJuniper* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      return (GARRETRA.Pdf.Generator.Font) gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe GARRETRA.Pdf.Generator.Font PeekFont(NativeJuniper* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      return (GARRETRA.Pdf.Generator.Font) gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeFontHandle(NativeJuniper* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Free();
      *(long*) a = 0L;
    }

    internal static unsafe void ReleaseChunkStorage(NativeLayouts.NativeBlock24_70* a)
    {
      Module1.iyg(a);
    }

    internal static unsafe void ReleasePathStorage(NativeLayouts.NativeBlock24_92* a)
    {
      Module1.iyi(a);
    }

    [SecuritySafeCritical]
    internal static unsafe GARRETRA.Pdf.Generator.PdfDocument GetPdfDocument(NativeKettle* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      return (GARRETRA.Pdf.Generator.PdfDocument) gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreePdfDocumentHandle(NativeKettle* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Free();
      *(long*) a = 0L;
    }

    [SecuritySafeCritical]
    internal static unsafe PdfGCanvas.delegate_proxy_type GetDelegateProxy(NativeIsland* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      return (PdfGCanvas.delegate_proxy_type) gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe PdfGCanvas.delegate_proxy_type PeekDelegateProxy(NativeIsland* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      return (PdfGCanvas.delegate_proxy_type) gcHandle.Target;
    }

    /// <summary>
    /// Replaces the target of the handle already in the slot rather than allocating a new one, so
    /// AllocateDelegateProxyHandle must have run on this block first.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe NativeIsland* SetDelegateProxy(NativeIsland* a, PdfGCanvas.delegate_proxy_type t)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Target = t;
      return a;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeDelegateProxyHandle(NativeIsland* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Free();
      *(long*) a = 0L;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and writes its value into the slot, so later
    /// Get calls return null until a Set call fills in the target.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe NativeIsland* AllocateDelegateProxyHandle(NativeIsland* a)
    {
      IntPtr raw = (IntPtr) GCHandle.Alloc(null);
      *(long*) a = (long) raw.ToPointer();
      return a;
    }

    /// <summary>
    /// Swaps in a new PdfDocument while keeping the same handle, and disposes the document it
    /// replaces.
    /// </summary>
    internal static unsafe void AssignPdfDocument(msclr.PdfDocumentSlot* a, GARRETRA.Pdf.Generator.PdfDocument _new_ptr)
    {
      // Returns when the new document is the one already held, so an object is never disposed
      // while it is also being stored.
      if (Module1.GetPdfDocument((NativeKettle*) a) == _new_ptr)
        return;
      if (Module1.GetPdfDocument((NativeKettle*) a) != null)
      {
        GARRETRA.Pdf.Generator.PdfDocument doc = Module1.GetPdfDocument((NativeKettle*) a);
        if (doc != null)
          doc.Dispose();
      }
      // Writes into the existing handle, so the slot must already hold an allocated handle.
      // Passing null disposes the old document and leaves the handle with an empty target.
      Module1.StorePdfDocument((NativeKettle*) a, _new_ptr);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe NativeKettle* StorePdfDocument(NativeKettle* a, GARRETRA.Pdf.Generator.PdfDocument t)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Target = t;
      return a;
    }

    internal static unsafe void ValidateByteRange(byte* _First, byte* _Last, NativeLayouts.AllocatorHint* _Al)
    {
    }

    /// <summary>
    /// A zero value in the block means nothing is held and iyh is not called. The value is not
    /// cleared afterwards.
    /// </summary>
    internal static unsafe void ReleaseUlongHandleBlock(NativeLayouts.UlongHandleBlock* a)
    {
      ulong num1 = (ulong) (*(long*) a);
      if (num1 == 0UL)
        return;
      Module1.iyh(num1);
    }

    /// <summary>
    /// Returns storage for _Count 16-byte entries.
    /// </summary>
    internal static unsafe NativeLayouts._Container_proxy* AllocateContainerProxy(NativeLayouts.ContainerProxyAllocator* a, ulong _Count)
    {
      // 1152921504606846975 is 2^60 - 1, the largest count whose size in bytes (times 16) still
      // fits in a ulong. Larger counts go to fkf before the multiplication.
      if (_Count > 1152921504606846975UL)
        Module1.fkf();
      ulong num = _Count * 16UL;
      void* p;
      // Picks the allocator by byte count. For example, 300 entries is 4800 bytes and goes to fkm,
      // 100 entries is 1600 bytes and goes to @new, and a count of zero returns a null pointer
      // without allocating.
      if (num >= 4096UL)
        p = Module1.fkm(num);
      else
        p = num == 0UL ? (void*) 0L : Module1.@new(num);
      return (NativeLayouts._Container_proxy*) p;
    }

    /// <summary>
    /// Stores the new pointer before releasing the old one, so the slot never holds the pointer
    /// that is being torn down. A null old pointer means there is nothing to release.
    /// </summary>
    internal static unsafe void ReplacePictureSlot(NativeLayouts.NativeBlock8_36* a, GPicture* _Ptr)
    {
      GPicture* ptr = (GPicture*) (*(long*) a);
      *(long*) a = (long) _Ptr;
      if (ptr == null)
        return;
      // The old object goes through kpr and is then deleted with an 80-byte size.
      Module1.kpr(ptr);
      Module1.delete(ptr, 80UL);
    }

    /// <summary>
    /// Storage for _Count 8-byte pointers. 2305843009213693951 is 2^61 - 1, the overflow limit for
    /// times 8, and 512 entries (4096 bytes) is the first count routed to fkm.
    /// </summary>
    internal static unsafe NativeLayouts.NativeBlock24_66** AllocateAcxPointerArray(NativeLayouts.AcxPointerArray* a, ulong _Count)
    {
      if (_Count > 2305843009213693951UL)
        Module1.fkf();
      ulong num = _Count * 8UL;
      void* p;
      if (num >= 4096UL)
        p = Module1.fkm(num);
      else
        p = num == 0UL ? (void*) 0L : Module1.@new(num);
      return (NativeLayouts.NativeBlock24_66**) p;
    }

    /// <summary>
    /// Same sizing as AllocateAcxPointerArray: 8 bytes per element, the same count limit, and the
    /// same 4096-byte switch.
    /// </summary>
    internal static unsafe NativeLayouts.NativeBlock24_66*** AllocateAcxPointerPointerArray(NativeLayouts.AcxPointerPointerArray* a, ulong _Count)
    {
      if (_Count > 2305843009213693951UL)
        Module1.fkf();
      ulong num = _Count * 8UL;
      void* p;
      if (num >= 4096UL)
        p = Module1.fkm(num);
      else
        p = num == 0UL ? (void*) 0L : Module1.@new(num);
      return (NativeLayouts.NativeBlock24_66***) p;
    }

    /// <summary>
    /// Storage for _Count 200-byte elements.
    /// </summary>
    internal static unsafe GPath* AllocatePathArray(NativeLayouts.PathArrayAllocator* a, ulong _Count)
    {
      // 92233720368547758 times 200 is 18446744073709551600, which still fits in a ulong. With
      // this layout, 20 elements (4000 bytes) come from @new and 21 elements (4200 bytes) from
      // fkm.
      if (_Count > 92233720368547758UL)
        Module1.fkf();
      ulong num = _Count * 200UL;
      void* p;
      if (num >= 4096UL)
        p = Module1.fkm(num);
      else
        p = num == 0UL ? (void*) 0L : Module1.@new(num);
      return (GPath*) p;
    }

    /// <summary>
    /// True only when the first int of the block is 1, 2 or 5.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsCoreLanguageBlock(WinHost.ElroriaLanguageBlock* a) => *(int*) a == 1 || *(int*) a == 2 || *(int*) a == 5;

    /// <summary>
    /// Sets ell to eln with dtFindNoDot added. eln itself is left unchanged.
    /// </summary>
    internal static void ApplyNoDotFindOptions() => Module1.ell = Module1.eln | DtFindOptions.dtFindNoDot;

    /// <summary>
    /// Writes the code into the first int of the exception block and returns the same pointer, so
    /// calls can be chained.
    /// </summary>
    internal static unsafe TopAbortException* SetTopAbortCode(
      TopAbortException* a,
      TopAbortException.ETopAbortException ee)
    {
      *(int*) a = (int) ee;
      return a;
    }

    /// <summary>
    /// At exactly 96 DPI the value is returned unchanged. Otherwise it is multiplied and rounded
    /// away from zero: with a factor of 1.5, 5 gives 7.5, which becomes 8, and -5 becomes -8.
    /// </summary>
    internal static unsafe int ScaleXToDpi(WinHost.HostServices* a, int x) => !WinHost.WindowMgr.DPI_X.Equals(96.0) ? (int) Math.Round(WinHost.WindowMgr.DPI_X_Scale * x, MidpointRounding.AwayFromZero) : x;

    internal static unsafe int ScaleYToDpi(WinHost.HostServices* a, int y) => !WinHost.WindowMgr.DPI_Y.Equals(96.0) ? (int) Math.Round(WinHost.WindowMgr.DPI_Y_Scale * y, MidpointRounding.AwayFromZero) : y;

    /// <summary>
    /// Uses the unscale factor to turn device values back into 96-DPI units, with the same skip at
    /// 96 and the same rounding as the scale methods.
    /// </summary>
    internal static unsafe int UnscaleXFromDpi(WinHost.HostServices* a, int x) => !WinHost.WindowMgr.DPI_X.Equals(96.0) ? (int) Math.Round(WinHost.WindowMgr.DPI_X_Unscale * x, MidpointRounding.AwayFromZero) : x;

    internal static unsafe int UnscaleYFromDpi(WinHost.HostServices* a, int y) => !WinHost.WindowMgr.DPI_Y.Equals(96.0) ? (int) Math.Round(WinHost.WindowMgr.DPI_Y_Unscale * y, MidpointRounding.AwayFromZero) : y;

    /// <summary>
    /// Both axes must be exactly 96. A mismatch on either axis means coordinates need scaling.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsStandardDpi(WinHost.HostServices* a) => WinHost.WindowMgr.DPI_X.Equals(96.0) && WinHost.WindowMgr.DPI_Y.Equals(96.0);

    /// <summary>
    /// Casting to int drops any fractional part of the DPI value.
    /// </summary>
    internal static int GetSystemDpiX() => (int) WinHost.WindowMgr.DPI_X;

    internal static int GetSystemDpiY() => (int) WinHost.WindowMgr.DPI_Y;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsStandardDpiStatic() => WinHost.WindowMgr.DPI_X.Equals(96.0) && WinHost.WindowMgr.DPI_Y.Equals(96.0);

    /// <summary>
    /// Same as ScaleXToDpi but needs no host pointer, for callers that only have the coordinate.
    /// </summary>
    internal static int ScaleXForDpi(int x) => !WinHost.WindowMgr.DPI_X.Equals(96.0) ? (int) Math.Round(WinHost.WindowMgr.DPI_X_Scale * x, MidpointRounding.AwayFromZero) : x;

    internal static int ScaleYForDpi(int y) => !WinHost.WindowMgr.DPI_Y.Equals(96.0) ? (int) Math.Round(WinHost.WindowMgr.DPI_Y_Scale * y, MidpointRounding.AwayFromZero) : y;

    internal static int UnscaleXForDpi(int x) => !WinHost.WindowMgr.DPI_X.Equals(96.0) ? (int) Math.Round(WinHost.WindowMgr.DPI_X_Unscale * x, MidpointRounding.AwayFromZero) : x;

    internal static int UnscaleYForDpi(int y) => !WinHost.WindowMgr.DPI_Y.Equals(96.0) ? (int) Math.Round(WinHost.WindowMgr.DPI_Y_Unscale * y, MidpointRounding.AwayFromZero) : y;

    /// <summary>
    /// One pumping pass. It returns false without doing anything while StopProcessMessage is set,
    /// and otherwise returns true after the work below.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ProcessPendingMessages(WinHost.HostServices* a)
    {
      if (WinHost.WpfApp.Instance.StopProcessMessage)
        return false;
      // Callbacks run first, then background tasks, then jbv, before any dispatcher pumping.
      Module1.runCallbacks();
      Module1.runBackgrounds();
      Module1.jbv();
      // The dispatcher is pumped only when views report pending events. It is pumped at
      // ContextIdle priority, so work queued at that priority or above is processed.
      if (WinHost.WindowMgr.Instance.ViewsHavePendingEvents)
      {
        WinHost.WpfApp wpfApp = WinHost.WpfApp.Instance;
        WinHost.WpfApp.DoEvents(DispatcherPriority.ContextIdle);
      }
      return true;
    }

    /// <summary>
    /// Saves the current StopProcessMessage flag in the block's first byte and sets the new value.
    /// PopStopProcessMessageFlag on the same block restores it, so nested pushes must be popped in
    /// reverse order.
    /// </summary>
    internal static unsafe WinHost.PushStopProcessMessage* PushStopProcessMessageFlag(
      WinHost.PushStopProcessMessage* a,
      [MarshalAs(UnmanagedType.U1)] bool stopProcessMessage)
    {
      *(sbyte*) a = 0;
      *(bool*) a = WinHost.WpfApp.Instance.StopProcessMessage;
      WinHost.WpfApp.Instance.StopProcessMessage = stopProcessMessage;
      return a;
    }

    /// <summary>
    /// Restores the flag saved by PushStopProcessMessageFlag. Any nonzero byte counts as true.
    /// </summary>
    internal static unsafe void PopStopProcessMessageFlag(WinHost.PushStopProcessMessage* a) => WinHost.WpfApp.Instance.StopProcessMessage = *(byte*) a > 0;

    /// <summary>
    /// The cookie is treated as a window handle.
    /// </summary>
    internal static unsafe HBITMAP__* GetStickyHBitmapForCookie(WinHost.HostServices* a, long cookie)
    {
      // Returns null when the cookie is zero or when the window is not an AnalysisView.
      if (cookie == 0L)
        return (HBITMAP__*) null;
      WinHost.AnalysisView viewFromHwnd = WinHost.WindowMgr.Instance.viewFromHwnd((IntPtr) cookie) as WinHost.AnalysisView;
      if (viewFromHwnd != null)
        return viewFromHwnd.getClientCanvas().getStickyHBITMAP();
      return (HBITMAP__*) null;
    }

    internal static unsafe void ComputeDisplayBestSize(WinHost.HostServices* a, DisplayPartition* tp, NativeIndexBlock* bestSize)
    {
    }

    /// <summary>
    /// Chooses between the two shared true/false strings depending on whether the slot currently
    /// holds a synthesizer.
    /// </summary>
    internal static unsafe string GetSpeechStateLabel(msclr.SpeechSlot* a) => Module1.GetSpeechSynthesizer((NativeRidge*) a) != null ? msclr._detail_class._safe_true : msclr._detail_class._safe_false;

    [SecuritySafeCritical]
    internal static unsafe WinHost.HourglassTimer GetHourglassTimer(HourglassTimerSlot* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      return (WinHost.HourglassTimer) gcHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeHourglassTimerHandle(HourglassTimerSlot* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Free();
      *(long*) a = 0L;
    }

    [SecuritySafeCritical]
    internal static unsafe Cursor GetCursor(NativeElm* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      return (Cursor) gcHandle.Target;
    }

    /// <summary>
    /// Retargets the existing cursor handle. Like the other Set methods, it needs
    /// AllocateCursorHandle to have filled the slot first.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe NativeElm* SetCursor(NativeElm* a, Cursor t)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Target = t;
      return a;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeCursorHandle(NativeElm* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Free();
      *(long*) a = 0L;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe NativeElm* AllocateCursorHandle(NativeElm* a)
    {
      IntPtr raw = (IntPtr) GCHandle.Alloc(null);
      *(long*) a = (long) raw.ToPointer();
      return a;
    }

    [SecuritySafeCritical]
    internal static unsafe SpeechSynthesizer GetSpeechSynthesizer(NativeRidge* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      return (SpeechSynthesizer) gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeSpeechSynthesizerHandle(NativeRidge* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Free();
      *(long*) a = 0L;
    }

    [SecuritySafeCritical]
    internal static unsafe ImageSource GetImageSource(NativeGrove* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      return (ImageSource) gcHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeImageSourceHandle(NativeGrove* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Free();
      *(long*) a = 0L;
    }

    /// <summary>
    /// Same swap as AssignPdfDocument: it does nothing if the synthesizer is the same one, disposes
    /// the old synthesizer, and stores the new one into the existing handle.
    /// </summary>
    internal static unsafe void AssignSpeechSynthesizer(msclr.SpeechSlot* a, SpeechSynthesizer _new_ptr)
    {
      if (Module1.GetSpeechSynthesizer((NativeRidge*) a) == _new_ptr)
        return;
      if (Module1.GetSpeechSynthesizer((NativeRidge*) a) != null)
      {
        SpeechSynthesizer speechSynthesizer = Module1.GetSpeechSynthesizer((NativeRidge*) a);
        if (speechSynthesizer != null)
          speechSynthesizer.Dispose();
      }
      Module1.StoreSpeechSynthesizer((NativeRidge*) a, _new_ptr);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe NativeRidge* StoreSpeechSynthesizer(
      NativeRidge* a,
      SpeechSynthesizer t)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Target = t;
      return a;
    }

    /// <summary>
    /// A zero value skips gee. The block keeps its value after the call.
    /// </summary>
    internal static unsafe void ReleaseHandleBlockA(NativeLayouts.HandleBlockA* a)
    {
      ulong num1 = (ulong) (*(long*) a);
      if (num1 == 0UL)
        return;
      Module1.gee(num1);
    }

    internal static unsafe void ReleaseHandleBlockB(NativeLayouts.HandleBlockB* a)
    {
      ulong num1 = (ulong) (*(long*) a);
      if (num1 == 0UL)
        return;
      Module1.jdn(num1);
    }

    /// <summary>
    /// Unlike ReleaseHandleBlockA and ReleaseHandleBlockB, this method zeroes the slot before
    /// calling jej, so the slot is already empty while jej runs and a second call does nothing.
    /// </summary>
    internal static unsafe void ReleaseAndClearHandle(NativeCinder* a)
    {
      ulong num1 = (ulong) (*(long*) a);
      if (num1 == 0UL)
        return;
      *(long*) a = 0L;
      Module1.jej(num1);
    }

    internal static unsafe ulong GetMaxSize(NativeLayouts.SizeLimitProvider* a) => 9223372036854775806UL;

    /// <summary>
    /// Storage for _Count chars at 2 bytes each. 9223372036854775807 is 2^63 - 1, the limit for
    /// times 2, and 2048 chars (4096 bytes) is the first count sent to fkm.
    /// </summary>
    internal static unsafe char* AllocateCharBuffer(NativeLayouts.CharBufferAllocator* a, ulong _Count)
    {
      if (_Count > 9223372036854775807UL)
        Module1.fkf();
      ulong num = _Count * 2UL;
      void* p;
      if (num >= 4096UL)
        p = Module1.fkm(num);
      else
        p = num == 0UL ? (void*) 0L : Module1.@new(num);
      return (char*) p;
    }

    /// <summary>
    /// _Size is a char count, not a byte count. It must equal the count given to AllocateCharBuffer
    /// so that the same 4096-byte test sends the buffer back to the matching release path.
    /// </summary>
    internal static unsafe void DeallocateCharBuffer(char* _Ptr, ulong _Size)
    {
      // Each buffer goes back where AllocateCharBuffer took it from: 4096 bytes or more to the
      // engine, which allocated it through fkm, smaller ones to delete.
      ulong num = _Size * 2UL;
      if (num >= 4096UL)
        Module1.iin(_Ptr, num);
      else
        Module1.delete(_Ptr);
    }

    /// <summary>
    /// Sets enm to eno with dtFindNoDot added, leaving eno unchanged.
    /// </summary>
    internal static void SetSecondaryFindOptions3()
    {
      Module1.enm = Module1.eno | DtFindOptions.dtFindNoDot;
    }

    /// <summary>
    /// Returns null when the pane's Title is not a string.
    /// </summary>
    internal static string SelectPaneTitle(Telerik.Windows.Controls.RadPane pane) => pane.Title as string;

    internal static void SetTertiaryFindOptions2()
    {
      Module1.eoe = Module1.eog | DtFindOptions.dtFindNoDot;
    }

    /// <summary>
    /// Creates a Win32 rectangle region from the two corners and hands it to lez, returning lez's
    /// result.
    /// </summary>
    internal static unsafe int CreateRectRegion(CRgn* a, int x1, int y1, int x2, int y2) => Module1.lez((CGdiObject*) a, Module1.CreateRectRgn(x1, y1, x2, y2));

    internal static unsafe void DisposeObject(CObject* a)
    {
    }

    internal static unsafe void SerializeObject(CObject* a, CArchive* ar)
    {
    }

    internal static unsafe void ValidateObject(CObject* a)
    {
    }

    internal static unsafe void DumpObject(CObject* a, CDumpContext* dc)
    {
    }

    internal static unsafe void DeleteMemory(void* p)
    {
      Module1.delete(p);
    }

    internal static unsafe void* AllocateMemory(ulong nSize) => Module1.@new(nSize);

    internal static void SetExtendedFindOptions()
    {
      Module1.epq = Module1.eps | DtFindOptions.dtFindNoDot;
    }

    /// <summary>
    /// Drops the status text without a trace when the call comes from a thread other than the main
    /// thread.
    /// </summary>
    internal static unsafe void SetStatusText(WinHost.HostServices* a, JString* msg, [MarshalAs(UnmanagedType.U1)] bool bImmediate)
    {
      if (!Module1.isMainThread())
        return;
      WinHost.StatusMgr.Instance.setStatusText(msg, bImmediate);
    }

    internal static unsafe void NotifyDataTableChainChanged(WinHost.HostServices* a, int opcode, DataTable* dt) => WinHost.StatusMgr.Instance.notifyDataTableChainChanged(opcode, dt);

    /// <summary>
    /// Does nothing when no analysis view is active.
    /// </summary>
    internal static unsafe void AnimateLogStatusIndicator(WinHost.HostServices* a)
    {
      WinHost.AnalysisView analysisView = WinHost.AnalysisView.getActiveAnalysisView();
      if (analysisView == null)
        return;
      analysisView.animateLogStatusIndicator();
    }

    internal static unsafe void ReleaseStatusHandleA(NativeLayouts.StatusHandleBlockA* a) => Module1.jhq(a);

    internal static unsafe void ReleaseStatusHandleB(NativeLayouts.StatusHandleBlockB* a) => Module1.jhs(a);

    /// <summary>
    /// Same handle pattern as the other Get methods: the slot's first 8 bytes must hold a live
    /// GCHandle.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe WinHost.StatusLogClearedEventArgs GetStatusLogClearedArgs(StatusLogClearedArgsSlot* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      return (WinHost.StatusLogClearedEventArgs) gcHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeStatusLogClearedArgsHandle(StatusLogClearedArgsSlot* a)
    {
      IntPtr target1 = (IntPtr) (*(long*) a);
      GCHandle gcHandle = (GCHandle) target1;
      gcHandle.Free();
      *(long*) a = 0L;
    }
}
