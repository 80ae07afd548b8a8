/*
 * Helpers that let native code reach the managed Windows host. Some bridge unmanaged slots and
 * managed objects, some allocate arrays, some release native blocks, some forward host-services
 * calls to the window manager and WPF application singletons, and some check keys and file names.
 * A GCHandle slot stores its handle as a 64-bit integer in its first 8 bytes. The Get methods read
 * that handle back and cast its target, and the Free methods free it and write 0. The allocators
 * share one scheme: counts whose byte size would overflow go to fkf, sizes of 4096 bytes or more
 * go through fkm, smaller non-zero sizes go through @new, and zero gives null. Most release
 * routines read the first 8 bytes of a block and act only when they are non-zero, and static
 * fields such as evj, eyd and hvd keep state between calls.
 */
#pragma warning disable CA1806
#pragma warning disable CS8500
#pragma warning disable CS8777
using NativeLayouts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Reads the handle stored in the slot's first 8 bytes and returns its target cast to
    /// StatusLogNoteEventArgs. A target of another type makes the cast throw InvalidCastException,
    /// and a null target comes back as null.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static WinHost.StatusLogNoteEventArgs GetStatusLogNoteEventArgs(StatusLogNoteArgsSlot* self)
    {
      nint integer = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) integer;
      return (WinHost.StatusLogNoteEventArgs) gcHandle.Target;
    }

    /// <summary>
    /// Frees the handle and then writes 0 into the slot, so the slot reads as empty. The target
    /// becomes collectable once nothing else references it. A second call would try to turn 0 back
    /// into a handle, and GCHandle conversion rejects a zero pointer.
    /// </summary>
    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeStatusLogNoteHandle(StatusLogNoteArgsSlot* self)
    {
      nint integer = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) integer;
      gcHandle.Free();
      *(long*) self = 0L;
    }

    /// <summary>
    /// Same read as GetStatusLogNoteEventArgs, but the target is cast to DataTableChainEventArgs.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static WinHost.DataTableChainEventArgs GetDataTableChainEventArgs(DataTableChainArgsSlot* self)
    {
      nint integer = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) integer;
      return (WinHost.DataTableChainEventArgs) gcHandle.Target;
    }

    /// <summary>
    /// Same free-then-zero order as FreeStatusLogNoteHandle, here for a DataTableChainArgsSlot.
    /// </summary>
    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeDataTableChainHandle(DataTableChainArgsSlot* self)
    {
      nint integer = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) integer;
      gcHandle.Free();
      *(long*) self = 0L;
    }

    /// <summary>
    /// Same read again, with the target cast to StatusTextChangedEventArgs.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static WinHost.StatusTextChangedEventArgs GetStatusTextChangedEventArgs(StatusTextChangedArgsSlot* self)
    {
      nint integer = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) integer;
      return (WinHost.StatusTextChangedEventArgs) gcHandle.Target;
    }

    /// <summary>
    /// Frees the handle and zeroes the StatusTextChangedArgsSlot, in the same order as the other
    /// Free methods.
    /// </summary>
    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeStatusTextChangedHandle(StatusTextChangedArgsSlot* self)
    {
      nint integer = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) integer;
      gcHandle.Free();
      *(long*) self = 0L;
    }

    internal unsafe static aet* AllocateElementArray8(afj* self, ulong _Count)
    {
      if (_Count > 0x1FFFFFFFFFFFFFFFUL)
      {
        fkf();
      }

      ulong num = _Count * 8UL;
      void* memory;
      if (num >= 4096UL)
      {
        memory = fkm(num);
      }
      else if (num != 0)
      {
        memory = @new(num);
      }
      else
      {
        memory = null;
      }

      return (aet*) memory;
    }

    internal unsafe static afl* AllocateElementArray40(afk* self, ulong _Count)
    {
      if (_Count > 0x666666666666666UL)
      {
        fkf();
      }

      ulong num = _Count * 40UL;
      void* memory;
      if (num >= 4096UL)
      {
        memory = fkm(num);
      }
      else if (num != 0)
      {
        memory = @new(num);
      }
      else
      {
        memory = null;
      }

      return (afl*) memory;
    }

    /// <summary>
    /// Has an empty body, so calling it changes no state.
    /// </summary>
    internal unsafe static void DisposeNoOp(afm* self)
    {
    }

    /// <summary>
    /// Passes the address held in the first 8 bytes to jht only when it is non-zero; the slot keeps
    /// its value afterwards.
    /// </summary>
    internal unsafe static void FreeBufferIfAllocated(afn* self)
    {
      ulong num = (ulong) *(long*) self;
      if (num != 0)
      {
        jht(num);
      }
    }

    /// <summary>
    /// eri becomes erk with the flag value 8 added by bitwise OR, and any bits erk already has are
    /// kept. Calling it again gives the same result. A later change to erk does not reach eri until
    /// this runs again.
    /// </summary>
    internal static void SetFindOptionsPrimary()
    {
      eri = erk | (DtFindOptions) 8;
    }

    /// <summary>
    /// lfq must run before delete, because once delete returns the 32 bytes they no longer belong
    /// to the list. A zero slot skips both calls, and the slot keeps the old address afterwards.
    /// </summary>
    internal unsafe static void DestroyMenuCommandList(NativeBlock8_34* self)
    {
      GMenuCommandList* menuCommandList;
      ulong num = (ulong) *(long*) self;
      if (num != 0)
      {
        menuCommandList = (GMenuCommandList*) num;
        lfq(menuCommandList);
        delete(menuCommandList, 32UL);
      }
    }

    /// <summary>
    /// GetDataTableHolder and GetDataTableHolderTarget read the slot the same way and return the
    /// same object.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static WinHost.DataTableHolder GetDataTableHolder(DataTableHolderSlot* self)
    {
      IntPtr value = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) value;
      return (WinHost.DataTableHolder) gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal unsafe static WinHost.DataTableHolder GetDataTableHolderTarget(DataTableHolderSlot* self)
    {
      IntPtr value = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) value;
      return (WinHost.DataTableHolder) gcHandle.Target;
    }

    /// <summary>
    /// Retargets the existing handle in place rather than allocating a new one, so the value stored
    /// in the slot stays the same. The slot must already hold a live handle, such as one from
    /// AllocateEmptyHandle. Returns self so calls can be chained.
    /// </summary>
    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static DataTableHolderSlot* SetDataTableHolder(DataTableHolderSlot* self, WinHost.DataTableHolder t)
    {
      IntPtr value = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) value;
      gcHandle.Target = t;
      return self;
    }

    /// <summary>
    /// Frees the holder's handle and zeroes the slot, so the Get and Set methods cannot use the
    /// slot again until a new handle is stored.
    /// </summary>
    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeDataTableHolderHandle(DataTableHolderSlot* self)
    {
      IntPtr value = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) value;
      gcHandle.Free();
      *(long*) self = 0L;
    }

    /// <summary>
    /// Allocates a normal handle with a null target and stores it in the slot. SetDataTableHolder
    /// and the Get methods need a handle there, so this call comes first and
    /// FreeDataTableHolderHandle comes last.
    /// </summary>
    [SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static DataTableHolderSlot* AllocateEmptyHandle(DataTableHolderSlot* self)
    {
      IntPtr integer = (IntPtr) GCHandle.Alloc(null);
      *(long*) self = (long) integer.ToPointer();
      return self;
    }

    /// <summary>
    /// Reinterprets the block as a gt pointer for jix; no data is converted.
    /// </summary>
    internal unsafe static void DestroyGroupStorage(NativeBlock16_95* self)
    {
      jix((gt*) self);
    }

    /// <summary>
    /// Frees the 24-byte block only when _Dealloc is true; with false the memory stays with the
    /// caller.
    /// </summary>
    internal unsafe static void DeallocateBuffer24(afs* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
      if (_Dealloc)
      {
        delete(self, 24UL);
      }
    }

    /// <summary>
    /// TextBoxPtr, TextEditBoxPtr, ListBoxPtr and BorderBoxPtr slots are all released through kmh
    /// as a DisplayBoxPtr, so each must share that pointer layout.
    /// </summary>
    internal unsafe static void ReleaseTextBox(TextBoxPtr* self)
    {
      kmh((DisplayBoxPtr*) self);
    }

    internal unsafe static void ReleaseTextEditBox(TextEditBoxPtr* self)
    {
      kmh((DisplayBoxPtr*) self);
    }

    internal unsafe static void ReleaseListBox(ListBoxPtr* self)
    {
      kmh((DisplayBoxPtr*) self);
    }

    /// <summary>
    /// Same OR pattern as SetFindOptionsPrimary: ewe takes ewg's bits plus 8.
    /// </summary>
    internal static void SetFindOptionsSecondary()
    {
      ewe = ewg | (DtFindOptions) 8;
    }

    /// <summary>
    /// Each call lowers eyd by one, whatever self points at; nothing here stops it from going below
    /// zero.
    /// </summary>
    internal unsafe static void DecrementSuspendCount(WinHost.SuspendDoEvents* self)
    {
      eyd = eyd - 1;
    }

    /// <summary>
    /// The result of getActiveWindow is tested with as, so a non-analysis window and no active
    /// window both give null rather than an exception.
    /// </summary>
    internal unsafe static DisplayWindow* GetActiveAnalysisDisplayWindow(WinHost.HostServices* self)
    {
      WinHost.AnalysisView analysisView = WinHost.WindowMgr.Instance.getActiveWindow() as WinHost.AnalysisView;
      if (analysisView == null)
      {
        return null;
      }

      return analysisView.getDisplayWindow();
    }

    /// <summary>
    /// This method and the HostServices forwarders after it pass their arguments to the WindowMgr
    /// singleton without reading self, so WindowMgr.Instance must exist when they run.
    /// </summary>
    internal unsafe static void CloseAllWindowsOfType(WinHost.HostServices* self, JWindowClass* winTypeToClose)
    {
      WinHost.WindowMgr.Instance.closeAllWindowsOfType(winTypeToClose);
    }

    internal unsafe static void QueuePostMessage(WinHost.HostServices* self, uint msg, ulong wParam, long lParam)
    {
      WinHost.WindowMgr.Instance.queuePostMessage(msg, wParam, lParam);
    }

    internal unsafe static void SetActiveNativeModalDialog(WinHost.HostServices* self, CWnd* dialog)
    {
      WinHost.WindowMgr.Instance.setActiveNativeModalDialog(dialog);
    }

    /// <summary>
    /// Overload taking a raw dialog handle instead of a CWnd; both versions go to
    /// setActiveNativeModalDialog.
    /// </summary>
    internal unsafe static void SetActiveNativeModalDialog(WinHost.HostServices* self, WindowHandle* hDlg)
    {
      WinHost.WindowMgr.Instance.setActiveNativeModalDialog(hDlg);
    }

    internal unsafe static void NotifyDisplayLanguageChange(WinHost.HostServices* self)
    {
      WinHost.WindowMgr.Instance.onDisplayLanguageChange();
    }

    internal unsafe static void ClearActiveNativeModalDialog(WinHost.HostServices* self)
    {
      WinHost.WindowMgr.Instance.clearActiveNativeModalDialog();
    }

    internal unsafe static void NotifyFontPreferenceChange(WinHost.HostServices* self)
    {
      WinHost.WindowMgr.Instance.onFontPreferenceChange();
    }

    /// <summary>
    /// Returns 1 when a cancel is detected and 0 otherwise. When kpg reports true, lik runs and 1
    /// comes back at once. Otherwise the window manager's cancel check runs at most once per 100
    /// ms, and evj holds the tick of the last check.
    /// </summary>
    internal unsafe static int PollCancelButton(WinHost.HostServices* self)
    {
      int num = 0;
      if (kpg())
      {
        lik();
        num = 1;
      }
      else
      {
        // GetTickCount64 is cut to 32 bits and the difference is taken in uint, so it stays
        // correct when the low bits wrap. Example: evj 0xFFFFFFF0 and tick 0x60 give 0x70, which
        // is 112 ms, so the check runs. Without a wrap, evj 1000 and tick 1050 give 50, and 0 is
        // returned with no check.
        uint tickCount64 = (uint) GetTickCount64();
        if (tickCount64 - evj >= 100)
        {
          evj = tickCount64;
          WinHost.WindowMgr.Instance.cancelButtonCheck(true);
          // kpf is read only after cancelButtonCheck(true) has run in this same call.
          num = kpf() ? 1 : 0;
        }
      }

      return num;
    }

    internal unsafe static void CustomizeMenusAndToolBars(WinHost.HostServices* self, [MarshalAs(UnmanagedType.U1)] bool bDoImport, FileSpec* fsImport)
    {
      WinHost.WindowMgr.Instance.customizeMenusAndToolBars(bDoImport, fsImport);
    }

    /// <summary>
    /// Returns 0 on both paths. When kiv gives 0 for the message, kmn is called on self as a
    /// Subscriber and onPrefChange is skipped; any other value passes the message to the window
    /// manager.
    /// </summary>
    internal unsafe static int HandlePrefChange(WindowMgrPrefSubscriber* self, Subscription* subscription, SubMessage* msg)
    {
      if (kiv(msg) == 0)
      {
        kmn((Subscriber*) self);
      }
      else
      {
        WinHost.WindowMgr.Instance.onPrefChange(msg);
      }

      return 0;
    }

    internal unsafe static void ReleaseBorderBox(BorderBoxPtr* self)
    {
      kmh((DisplayBoxPtr*) self);
    }

    /// <summary>
    /// Hands jlz both the block and the address it holds; a zero address does nothing, and the slot
    /// is not cleared.
    /// </summary>
    internal unsafe static void DestroyWideBuffer(NativeBlock8_54* self)
    {
      ulong num = (ulong) *(long*) self;
      if (num != 0)
      {
        jlz((agw*) self, num);
      }
    }

    /// <summary>
    /// Treats a non-zero address as a FileWatcherChangeMessage and passes it to
    /// FreeFileWatcherMessages, which releases its inner buffer and then deletes the message.
    /// </summary>
    internal unsafe static void FreeSizedBuffer(NativeBlock8_53* self)
    {
      ulong num = (ulong) *(long*) self;
      if (num != 0)
      {
        FreeFileWatcherMessages((agx*) self, (WinHost.FileWatcherChangeMessage*) num);
      }
    }

    /// <summary>
    /// iyi runs on the 24-byte block before delete frees it, and a zero address skips both calls.
    /// </summary>
    internal unsafe static void ReleaseGroupList(NativeBlock8_60* self)
    {
      NativeBlock24_92* block;
      ulong num = (ulong) *(long*) self;
      if (num != 0)
      {
        block = (NativeBlock24_92*) num;
        iyi(block);
        delete(block, 24UL);
      }
    }

    internal unsafe static void ReleaseDeque(NativeBlock24_72* self)
    {
      jmb(self);
    }

    internal unsafe static void ReleaseSmallBuffer(NativeBlock24_75* self)
    {
      jmc(self);
    }

    /// <summary>
    /// Does nothing for null. Otherwise the message's first field is set to 0 before jpo receives
    /// the old value, so the message never points at a buffer being released. The 16-byte message
    /// is then deleted. Example: a message holding 0 skips jpo and is only deleted.
    /// </summary>
    internal unsafe static void FreeFileWatcherMessages(agx* self, WinHost.FileWatcherChangeMessage* _Ptr)
    {
      if (_Ptr != null)
      {
        ulong num = (ulong) *(long*) _Ptr;
        if (num != 0)
        {
          ulong pending = num;
          *(long*) _Ptr = 0L;
          jpo(pending);
        }

        delete(_Ptr, 16UL);
      }
    }

    /// <summary>
    /// Stores jnd's result in the slot, overwriting whatever the slot held.
    /// </summary>
    internal unsafe static void InitializeNodeHandle(agr* self)
    {
      *(long*) self = jnd((agy*) self);
    }

    /// <summary>
    /// Clears the slot before ghm receives the old pointer, so the slot already reads empty while
    /// ghm runs; a zero slot is left alone.
    /// </summary>
    internal unsafe static void ReleaseNodePointer(NativeAnchor* self)
    {
      ulong num = (ulong) *(long*) self;
      if (num != 0)
      {
        ulong _Ptr = num;
        *(long*) self = 0L;
        ghm(_Ptr);
      }
    }

    /// <summary>
    /// First drops the current node as ReleaseNodePointer does. Then, for a non-null window, it
    /// stores the node that gfu builds from kiw's handle and the window. A null obj leaves the slot
    /// at 0.
    /// </summary>
    internal unsafe static void ReplaceWindowNode(NativeAnchor* self, JWindow* obj)
    {
      ulong num = (ulong) *(long*) self;
      if (num != 0)
      {
        ulong _Ptr = num;
        *(long*) self = 0L;
        ghm(_Ptr);
      }

      if (obj != null)
      {
        HandleBlock8C* handle = kiw(obj);
        *(long*) self = gfu(handle, obj);
      }
    }

    /// <summary>
    /// jmc gets the held address here, while ReleaseSmallBuffer passes jmc the block itself.
    /// </summary>
    internal unsafe static void ReleaseAhcBuffer(ahc* self)
    {
      ulong num = (ulong) *(long*) self;
      if (num != 0)
      {
        jmc(num);
      }
    }

    internal unsafe static void DestroyAhdList(ahd* self)
    {
      jnn((ahi*) self);
    }

    internal unsafe static agu* AllocateAgyArray32(agy* self, ulong _Count)
    {
      if (_Count > 0x7FFFFFFFFFFFFFFUL)
      {
        fkf();
      }

      ulong num = _Count * 32UL;
      void* memory;
      if (num >= 4096UL)
      {
        memory = fkm(num);
      }
      else if (num != 0)
      {
        memory = @new(num);
      }
      else
      {
        memory = null;
      }

      return (agu*) memory;
    }

    internal unsafe static void ReleaseAhgList(NativeBlock24_89* self)
    {
      jnr(self);
    }

    internal unsafe static void DestroyAheBuffer(NativeHeader* self)
    {
      jnv((ahh*) self);
    }

    /// <summary>
    /// Same limit and 8-byte element size as AllocateElementArray8, with the result typed as
    /// NativeAnchor slots.
    /// </summary>
    internal unsafe static NativeAnchor* AllocatePointerArray(agt* self, ulong _Count)
    {
      if (_Count > 0x1FFFFFFFFFFFFFFFUL)
      {
        fkf();
      }

      ulong num = _Count * 8UL;
      void* memory;
      if (num >= 4096UL)
      {
        memory = fkm(num);
      }
      else if (num != 0)
      {
        memory = @new(num);
      }
      else
      {
        memory = null;
      }

      return (NativeAnchor*) memory;
    }

    /// <summary>
    /// jnr gets the held address here, while ReleaseAhgList passes it the block itself.
    /// </summary>
    internal unsafe static void FreeAhmBuffer(ahm* self)
    {
      ulong num = (ulong) *(long*) self;
      if (num != 0)
      {
        jnr(num);
      }
    }

    internal unsafe static void DestroyAhoBuffer(aho* self)
    {
      jph((ahp*) self);
    }

    /// <summary>
    /// Frees the 24 bytes only when _Dealloc is true, as DeallocateBuffer24 does.
    /// </summary>
    internal unsafe static void DeallocateAhqBuffer(ahq* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
      if (_Dealloc)
      {
        delete(self, 24UL);
      }
    }

    internal unsafe static GWindowInfo* AllocateWindowInfoArray(agz* self, ulong _Count)
    {
      if (_Count > 0x2AAAAAAAAAAAAAAUL)
      {
        fkf();
      }

      ulong num = _Count * 96UL;
      void* memory;
      if (num >= 4096UL)
      {
        memory = fkm(num);
      }
      else if (num != 0)
      {
        memory = @new(num);
      }
      else
      {
        memory = null;
      }

      return (GWindowInfo*) memory;
    }

    internal unsafe static void DestroyAhrBuffer(ahr* self)
    {
      jph((ahp*) self);
    }

    internal unsafe static agn* AllocateAgnArray24(aha* self, ulong _Count)
    {
      if (_Count > 768614336404564650L)
      {
        fkf();
      }

      ulong num = _Count * 24UL;
      void* memory;
      if (num >= 4096UL)
      {
        memory = fkm(num);
      }
      else if (num != 0)
      {
        memory = @new(num);
      }
      else
      {
        memory = null;
      }

      return (agn*) memory;
    }

    internal unsafe static NativeHeader* AllocateAheArray16(ahj* self, ulong _Count)
    {
      if (_Count > 1152921504606846975L)
      {
        fkf();
      }

      ulong num = _Count * 16UL;
      void* memory;
      if (num >= 4096UL)
      {
        memory = fkm(num);
      }
      else if (num != 0)
      {
        memory = @new(num);
      }
      else
      {
        memory = null;
      }

      return (NativeHeader*) memory;
    }

    /// <summary>
    /// Builds the value in place through jqv from the tag and the text, then returns self so the
    /// caller keeps the same pointer.
    /// </summary>
    internal unsafe static fy* ConstructStringFromArgs(fy* self, agc tag, JString** text)
    {
      agc value = tag;
      jqv((gg*) self, value, text);
      return self;
    }

    /// <summary>
    /// Passes the target first and the source second to lgy.
    /// </summary>
    internal unsafe static void AssignWindowInfo(agz* allocator, GWindowInfo* _Ptr, GWindowInfo* source)
    {
      lgy(_Ptr, source);
    }

    /// <summary>
    /// tertiary variant: eya takes eyc's bits plus 8.
    /// </summary>
    internal static void SetFindOptionsTertiary()
    {
      eya = eyc | (DtFindOptions) 8;
    }

    /// <summary>
    /// Reinterprets the 96-byte layout as a JString and hands it to kgp.
    /// </summary>
    internal unsafe static void ReleaseJString(LayoutBlock96* self)
    {
      kgp((JString*) self);
    }

    /// <summary>
    /// True only when liveInstanceCount is exactly 1; zero or several live instances both give
    /// false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSingleLiveInstance(WinHost.HostServices* self)
    {
      return WinHost.WpfApp.Instance.liveInstanceCount() == 1 ? true : false;
    }

    internal unsafe static void SetAutomationFlag(WinHost.HostServices* self, OleFlags flag)
    {
      WinHost.WpfApp.Instance.setAutomationFlag(flag);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsAutomated(WinHost.HostServices* self)
    {
      return WinHost.WpfApp.Instance.isAutomated();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsAutoQuit(WinHost.HostServices* self)
    {
      return WinHost.WpfApp.Instance.isAutoQuit();
    }

    /// <summary>
    /// OA_QUIT is set before the request is queued, so the flag is already in place when the idle
    /// queue reaches the exit. bNoSave true gives NoSave and false gives SaveWithPrompt. The
    /// request's second argument is false in both cases.
    /// </summary>
    internal unsafe static void EnqueueExitRequest(WinHost.HostServices* self, [MarshalAs(UnmanagedType.U1)] bool bNoSave)
    {
      WinHost.WpfApp.Instance.setAutomationFlag(OleFlags.OA_QUIT);
      WinHost.SavePromptingMode savePromptingMode = !bNoSave ? WinHost.SavePromptingMode.SaveWithPrompt : WinHost.SavePromptingMode.NoSave;
      WinHost.WpfApp.Instance.enqueueIdleRequest(new WinHost.ExitELRORIARequest(savePromptingMode, false));
    }

    /// <summary>
    /// Queues a no-save exit only when a WindowMgr instance exists; otherwise the call does
    /// nothing. Unlike EnqueueExitRequest, it sets no automation flag.
    /// </summary>
    internal unsafe static void EnqueueNoSaveExit(WinHost.HostServices* self)
    {
      if (WinHost.WindowMgr.Instance != null)
      {
        WinHost.WpfApp.Instance.enqueueIdleRequest(new WinHost.ExitELRORIARequest(WinHost.SavePromptingMode.NoSave, false));
      }
    }

    internal unsafe static void SuspendIdleProcessing(WinHost.HostServices* self, [MarshalAs(UnmanagedType.U1)] bool inSuspend)
    {
      WinHost.WpfApp.Instance.suspendIdleProcessing(inSuspend);
    }

    internal unsafe static void ProcessQueuedIdleWork(WinHost.HostServices* self)
    {
      // Run callbacks are queued before idle-time processing, so both reach the queue in that
      // order.
      WinHost.WpfApp.Instance.queueRunCallbacks();
      WinHost.WpfApp.Instance.queueIdleTimeProcessing();
    }

    /// <summary>
    /// Only writes flag into hvd.
    /// </summary>
    internal unsafe static void SetNoExceptionMessages(WinHost.HostServices* self, [MarshalAs(UnmanagedType.U1)] bool flag)
    {
      hvd = flag;
    }

    internal static void NoOpInitializer()
    {
    }

    internal unsafe static void DestroyKaBuffer(NativeBlock24_67* self)
    {
      jsc(self);
    }

    /// <summary>
    /// Passes the stored 64-bit value, not the address of the slot, to kfy.
    /// </summary>
    internal unsafe static void FreeNativeHandle(msclr.interop.details.aid* self)
    {
      kfy(*(long*) self);
    }

    /// <summary>
    /// eyz takes ezb's bits plus 8, and fal below takes fan's bits plus 8, in the same way.
    /// </summary>
    internal static void SetFindOptionsQuaternary()
    {
      eyz = ezb | (DtFindOptions) 8;
    }

    internal static void SetFindOptionsQuinary()
    {
      fal = fan | (DtFindOptions) 8;
    }

    /// <summary>
    /// Ctrl alone, with neither Alt nor Shift, matches Z, Y, X, C, G, V, A and Insert. Shift alone,
    /// without Ctrl or Alt, matches Delete and Insert. Any Alt combination or Ctrl+Shift gives
    /// false, so Ctrl+Shift+Z is false while Shift+Insert is true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsClipboardOrEditShortcut([MarshalAs(UnmanagedType.U1)] bool ctrl, [MarshalAs(UnmanagedType.U1)] bool alt, [MarshalAs(UnmanagedType.U1)] bool shift, System.Windows.Input.Key key)
    {
      bool flag = false;
      if (ctrl)
      {
        if (!alt && !shift)
        {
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
              flag = true;
              break;
          }
        }
      }
      else if (!alt && shift && (key == System.Windows.Input.Key.Delete || key == System.Windows.Input.Key.Insert))
      {
        flag = true;
      }

      return flag;
    }

    internal unsafe static void DestroyAiiBuffer(NativeBlock24_74* self)
    {
      jtd(self);
    }

    /// <summary>
    /// koy runs on the menu item before its 1072 bytes are deleted; the slot keeps the old address
    /// afterwards.
    /// </summary>
    internal unsafe static void DestroyMenuItemBuffer(NativeBlock8_35* self)
    {
      GMenuItem* gMenuItem;
      ulong num = (ulong) *(long*) self;
      if (num != 0)
      {
        gMenuItem = (GMenuItem*) num;
        koy(gMenuItem);
        delete(gMenuItem, 1072UL);
      }
    }

    internal unsafe static void DestroyAilBuffer(ail* self)
    {
      jte(self);
    }

    internal unsafe static void DestroyAimBuffer(aim* self)
    {
      jtf(self);
    }

    /// <summary>
    /// jtb gets the held address when it is non-zero; this method does not reset the guard's slot.
    /// </summary>
    internal unsafe static void ReleaseClearGuard(aih._Clear_guard* self)
    {
      ulong num = (ulong) *(long*) self;
      if (num != 0)
      {
        jtb(num);
      }
    }

    internal unsafe static aif* AllocateAifArray8(aip* self, ulong _Count)
    {
      if (_Count > 0x1FFFFFFFFFFFFFFFUL)
      {
        fkf();
      }

      ulong num = _Count * 8UL;
      void* memory;
      if (num >= 4096UL)
      {
        memory = fkm(num);
      }
      else if (num != 0)
      {
        memory = @new(num);
      }
      else
      {
        memory = null;
      }

      return (aif*) memory;
    }

    internal unsafe static ais* AllocateAisArray56(air* self, ulong _Count)
    {
      if (_Count > 329406144173384850L)
      {
        fkf();
      }

      ulong num = _Count * 56UL;
      void* memory;
      if (num >= 4096UL)
      {
        memory = fkm(num);
      }
      else if (num != 0)
      {
        memory = @new(num);
      }
      else
      {
        memory = null;
      }

      return (ais*) memory;
    }

    internal unsafe static void DestroyAivNoOp(aiv* self)
    {
    }

    internal unsafe static void FreeAizBuffer(aiz* self)
    {
      ulong num = (ulong) *(long*) self;
      if (num != 0)
      {
        jtd(num);
      }
    }

    /// <summary>
    /// Same limit and 56-byte element size as AllocateAisArray56, typed as PickFileFilter entries.
    /// </summary>
    internal unsafe static PickFileFilter* AllocatePickFileFilters(aij* self, ulong _Count)
    {
      if (_Count > 329406144173384850L)
      {
        fkf();
      }

      ulong num = _Count * 56UL;
      void* memory;
      if (num >= 4096UL)
      {
        memory = fkm(num);
      }
      else if (num != 0)
      {
        memory = @new(num);
      }
      else
      {
        memory = null;
      }

      return (PickFileFilter*) memory;
    }

    /// <summary>
    /// Same 24-byte limit and size as AllocateAgnArray24, typed as rk elements.
    /// </summary>
    internal unsafe static rk* AllocateRkArray24(aja* self, ulong _Count)
    {
      if (_Count > 768614336404564650L)
      {
        fkf();
      }

      ulong num = _Count * 24UL;
      void* memory;
      if (num >= 4096UL)
      {
        memory = fkm(num);
      }
      else if (num != 0)
      {
        memory = @new(num);
      }
      else
      {
        memory = null;
      }

      return (rk*) memory;
    }

    internal static void SetFindOptionsSenary()
    {
      fbf = fbh | (DtFindOptions) 8;
    }

    internal unsafe static void DestroyAjnBuffer(NativeHandleBlock* self)
    {
      jvr((ajr*) self);
    }

    /// <summary>
    /// Returns the handle's target as IDisposable without disposing it; FreeDisposableHandle frees
    /// the handle and zeroes the slot.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static IDisposable GetDisposable(NativePrairie* self)
    {
      IntPtr value = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) value;
      return (IDisposable) gcHandle.Target;
    }

    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeDisposableHandle(NativePrairie* self)
    {
      IntPtr value = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) value;
      gcHandle.Free();
      *(long*) self = 0L;
    }

    /// <summary>
    /// Returns the target as RecentFilesFilter; FreeRecentFilesFilterHandle frees it and zeroes the
    /// slot, in the same pattern as the other handle slots.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static WinHost.RecentFilesFilter GetRecentFilesFilter(RecentFilesFilterSlot* self)
    {
      IntPtr value = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) value;
      return (WinHost.RecentFilesFilter) gcHandle.Target;
    }

    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void FreeRecentFilesFilterHandle(RecentFilesFilterSlot* self)
    {
      IntPtr value = new IntPtr(*(long*) self);
      GCHandle gcHandle = (GCHandle) value;
      gcHandle.Free();
      *(long*) self = 0L;
    }

    internal unsafe static void DestroyAjqBuffer(NativeBlock24_88* self)
    {
      jwa(self);
    }

    internal unsafe static void FreeAjuBuffer(aju* self)
    {
      ulong num = (ulong) *(long*) self;
      if (num != 0)
      {
        jwa(num);
      }
    }

    /// <summary>
    /// 0xFFFFFFFFFFFFFFF is the 16-byte limit, the same value written in decimal in
    /// AllocateAheArray16.
    /// </summary>
    internal unsafe static NativeHandleBlock* AllocateAjnArray16(ajt* self, ulong _Count)
    {
      if (_Count > 0xFFFFFFFFFFFFFFFUL)
      {
        fkf();
      }

      ulong num = _Count * 16UL;
      void* memory;
      if (num >= 4096UL)
      {
        memory = fkm(num);
      }
      else if (num != 0)
      {
        memory = @new(num);
      }
      else
      {
        memory = null;
      }

      return (NativeHandleBlock*) memory;
    }

    internal static void SetFindOptionsSeptenary()
    {
      fbo = fbq | (DtFindOptions) 8;
    }

    /// <summary>
    /// Writes a code and returns true for the listed keys; any other key returns false and leaves
    /// portableKeyCode untouched.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryMapPortableKeyCode(System.Windows.Input.KeyEventArgs ke, CharCodeEnum* portableKeyCode)
    {
      switch (ke.Key)
      {
        case System.Windows.Input.Key.Back:
          *(int*) portableKeyCode = 8;
          return true;
        case System.Windows.Input.Key.Tab:
          *(int*) portableKeyCode = 9;
          return true;
        case System.Windows.Input.Key.Return:
        {
          bool flag = false;
          try
          {
            // IsExtendedKey is not public on KeyEventArgs, so it is read through reflection. If
            // the lookup or the call fails, the catch keeps flag false. An extended Return gives
            // 12, and any other Return, including a failed lookup, gives 14.
            BindingFlags bindingAttr = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty;
            flag = (bool) ke.GetType().InvokeMember("IsExtendedKey", bindingAttr, null, ke, null);
          }
          catch (Exception)
          {
          }

          *(int*) portableKeyCode = flag ? 12 : 14;
          return true;
        }
        case System.Windows.Input.Key.Escape:
          *(int*) portableKeyCode = 10;
          return true;
        case System.Windows.Input.Key.PageUp:
          *(int*) portableKeyCode = 2;
          return true;
        case System.Windows.Input.Key.PageDown:
          *(int*) portableKeyCode = 3;
          return true;
        case System.Windows.Input.Key.End:
          *(int*) portableKeyCode = 13;
          return true;
        case System.Windows.Input.Key.Home:
          *(int*) portableKeyCode = 1;
          return true;
        case System.Windows.Input.Key.Left:
          *(int*) portableKeyCode = 4;
          return true;
        case System.Windows.Input.Key.Up:
          *(int*) portableKeyCode = 6;
          return true;
        case System.Windows.Input.Key.Right:
          *(int*) portableKeyCode = 5;
          return true;
        case System.Windows.Input.Key.Down:
          *(int*) portableKeyCode = 7;
          return true;
        case System.Windows.Input.Key.Insert:
          *(int*) portableKeyCode = 15;
          return true;
        case System.Windows.Input.Key.Delete:
          *(int*) portableKeyCode = 11;
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Stores the new pointer before handling the old helper, so the slot never refers to a helper
    /// that is being deleted. The old helper's 2-byte value goes to ksr and then its 2 bytes are
    /// freed; a null old pointer skips both steps.
    /// </summary>
    internal unsafe static void ReplaceModifierKeyHelper(NativeBlock8_56* self, WinHost.SetModifierKeyHelper* _Ptr)
    {
      WinHost.SetModifierKeyHelper* setModifierKeyHelper = *(WinHost.SetModifierKeyHelper**) self;
      *(WinHost.SetModifierKeyHelper**) self = _Ptr;
      if (setModifierKeyHelper != null)
      {
        ksr(*(ushort*) setModifierKeyHelper);
        delete(setModifierKeyHelper, 2UL);
      }
    }

    /// <summary>
    /// Octonary variant: fck takes fcm's bits plus 8.
    /// </summary>
    internal static void SetFindOptionsOctonary()
    {
      fck = fcm | (DtFindOptions) 8;
    }

    /// <summary>
    /// Turns a 1-based index into the 0-based one that jxr takes: 3 becomes 2 and 1 becomes 0,
    /// while 0 or any negative value becomes -1.
    /// </summary>
    internal unsafe static void NavigateToIndex(WinHost.HostServices* self, int index)
    {
      if (index > 0)
      {
        jxr(index - 1);
      }
      else
      {
        jxr(-1);
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool HasTipsOfTheDay(WinHost.HostServices* self)
    {
      return WinHost.TipView.hasTipsOfTheDay();
    }

    /// <summary>
    /// The engine asks for the tip of the day (at start-up when its preference says so): the tip
    /// view opens, or comes forward, once the app is idle. Not through ShowTipOfTheDayRequest,
    /// whose jxr call hands the tip back to the engine, which would ask again.
    /// </summary>
    internal unsafe static void ShowTipOfTheDay(WinHost.HostServices* self)
    {
      // BeginInvoke returns at once, so the native caller does not wait for the view, and
      // Application.Current must be non-null here.
      System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new System.Action(WinHost.TipView.showTipOfTheDay));
    }

    /// <summary>
    /// Nonary variant: fgj takes fgl's bits plus 8.
    /// </summary>
    internal static void SetFindOptionsNonary()
    {
      fgj = fgl | (DtFindOptions) 8;
    }

    /// <summary>
    /// Passes the native pen pointer held in the first 8 bytes to GdipDeletePen; the slot is not
    /// cleared.
    /// </summary>
    internal unsafe static void DeletePenHandle(Gdiplus.Pen* self)
    {
      GdipDeletePen(*(long*) self);
    }

    internal unsafe static void InvalidateViewFromHwnd(WinHost.HostServices* self, WindowHandle* hWnd)
    {
      // The window handle is wrapped as an IntPtr for the lookup; a handle with no view gives
      // null, and nothing is invalidated.
      WinHost.View view = WinHost.WindowMgr.Instance.viewFromHwnd(new IntPtr(hWnd));
      if (view != null)
      {
        view.invalidate();
      }
    }

    /// <summary>
    /// A null name, a name with no extension, or a name ending in a dot makes GetExtension return
    /// null or an empty string, so the method returns false. An ArgumentException from GetExtension
    /// also gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsImageFileExtension(string filename)
    {
      string extension;
      try
      {
        string ext = Path.GetExtension(filename);
        if (string.IsNullOrEmpty(ext))
        {
          return false;
        }

        // The extension keeps its dot and is lower-cased with the invariant culture, so photo.JPG
        // matches .jpg, while archive.tar.gz yields .gz and gives false.
        extension = ext.ToLowerInvariant();
      }
      catch (ArgumentException)
      {
        return false;
      }

      switch (extension)
      {
        case ".png":
        case ".jpg":
        case ".jpeg":
        case ".bmp":
        case ".gif":
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Walks up through FindLogicalOrVisualParent, so an ancestor found through either the logical
    /// or the visual parent counts. A child equal to parent matches on the first step, so an
    /// element counts as its own descendant.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDescendantOf(System.Windows.DependencyObject child, System.Windows.DependencyObject parent)
    {
      System.Windows.DependencyObject current = child;
      while (current != null)
      {
        if (current == parent)
        {
          return true;
        }

        current = FindLogicalOrVisualParent(current);
      }

      return current == parent;
    }
}


#pragma warning restore CA1806
#pragma warning restore CS8500
#pragma warning restore CS8777
