/*
 * Static host services that the native analysis engine calls into, mostly with a HostServices
 * pointer that the shown bodies never read. DPI helpers compare WindowMgr's DPI values against 96
 * and scale or unscale pixel counts. Several helpers keep a GCHandle in a native 64-bit slot so
 * that native code can hold managed objects such as cursors, timers, event args, data-table
 * holders and the speech synthesizer. For those slots the order is Alloc, then any number of
 * Get/Set calls, then exactly one Free, which zeroes the slot. The paired Set/Restore and
 * Enter/Exit calls save the old state inside the caller's struct and must be matched one-to-one,
 * in reverse order.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Security.Permissions;
using WinHost;
using WinHost.CSharp;

internal unsafe partial class Module1 {
    
    /// <summary>
    /// Converts a logical height to device pixels. At exactly 96 DPI the input is returned
    /// untouched; otherwise it is multiplied by DPI_Y_Scale. For example, if DPI_Y_Scale were 1.25,
    /// y = 10 gives 12.5, which becomes 13.
    /// </summary>
    internal static int ScaleHeight(HostServices* wrapper, int y)
    {
        int rslt;

        
        if (WindowMgr.DPI_Y == 96.0)
        {
            rslt = y;
        }
        else
        {
            // AwayFromZero makes halves round outward, so 2.5 gives 3 and -2.5 gives -3, where the
            // default rounding would give 2 and -2. The cast is exact because Math.Round has
            // already produced a whole number.
            rslt = (int)Math.Round(WindowMgr.DPI_Y_Scale * y, MidpointRounding.AwayFromZero);
        }

        return rslt;
    }

    /// <summary>
    /// Inverse of the width scaling. When DPI_X is anything other than exactly 96, it multiplies by
    /// DPI_X_Unscale and rounds halves away from zero.
    /// </summary>
    internal static int UnscaleWidth(HostServices* wrapper, int x)
    {
        int rslt;


        if (WindowMgr.DPI_X == 96.0)
        {
            rslt = x;
        }
        else
        {
            rslt = (int)Math.Round(WindowMgr.DPI_X_Unscale * x, MidpointRounding.AwayFromZero);
        }

        return rslt;
    }

    /// <summary>
    /// Vertical counterpart of UnscaleWidth, using DPI_Y and DPI_Y_Unscale with the same exact-96
    /// shortcut and the same rounding.
    /// </summary>
    internal static int UnscaleHeight(HostServices* wrapper, int y)
    {
        int rslt;


        if (WindowMgr.DPI_Y == 96.0)
        {
            rslt = y;
        }
        else
        {
            rslt = (int)Math.Round(WindowMgr.DPI_Y_Unscale * y, MidpointRounding.AwayFromZero);
        }

        return rslt;
    }

    /// <summary>
    /// The cast truncates any fractional DPI, so a value of 143.9 is reported as 143.
    /// </summary>
    internal static int GetDpiX(HostServices* wrapper)
    {
        return (int)WindowMgr.DPI_X;
    }

    internal static int GetDpiY(HostServices* wrapper)
    {
        return (int)WindowMgr.DPI_Y;
    }

    /// <summary>
    /// Both axes must be exactly 96. A display that differs on either axis counts as non-default.
    /// </summary>
    internal static bool IsDefaultDpi(HostServices* wrapper)
    {
        return (WindowMgr.DPI_X == 96.0 && WindowMgr.DPI_Y == 96.0);
    }

    /// <summary>
    /// Returns the same value as GetDpiX. Like GetDpiYNoContext and IsDefaultDpiNoContext, it takes
    /// no HostServices argument.
    /// </summary>
    internal static int GetDpiXNoContext()
    {
        return (int)WindowMgr.DPI_X;
    }

    internal static int GetDpiYNoContext()
    {
        return (int)WindowMgr.DPI_Y;
    }

    internal static bool IsDefaultDpiNoContext()
    {
        return (WindowMgr.DPI_X == 96.0 && WindowMgr.DPI_Y == 96.0);
    }

    /// <summary>
    /// Applies the same rule as ScaleHeight, but horizontally: no change at exactly 96 DPI,
    /// otherwise multiply by DPI_X_Scale and round halves away from zero.
    /// </summary>
    internal static int ScaleX(int x)
    {
        int rslt;


        if (WindowMgr.DPI_X == 96.0)
        {
            rslt = x;
        }
        else
        {
            rslt = (int)Math.Round(WindowMgr.DPI_X_Scale * x, MidpointRounding.AwayFromZero);
        }

        return rslt;
    }

    internal static int ScaleY(int y)
    {
        int rslt;


        if (WindowMgr.DPI_Y == 96.0)
        {
            rslt = y;
        }
        else
        {
            rslt = (int)Math.Round(WindowMgr.DPI_Y_Scale * y, MidpointRounding.AwayFromZero);
        }

        return rslt;
    }

    /// <summary>
    /// Returns a new SolidColorBrush on every call, built from the colour that ELRORIAColorToWPFColor
    /// produces.
    /// </summary>
    internal static Brush ELRORIAColorToWPFBrush(ELRORIAColor jc)
    {
        return new SolidColorBrush(ELRORIAColorToWPFColor(jc));
    }

    /// <summary>
    /// Writes the red, green and blue channels of clr into the caller's ELRORIAColor through qat. It
    /// returns the same pointer it was given. The alpha channel of clr is not passed on.
    /// </summary>
    internal static ELRORIAColor* WPFColorToELRORIAColor(ELRORIAColor* a, System.Windows.Media.Color clr)
    {
        int R;
        int G;
        int B;


        B = clr.B;
        G = clr.G;
        R = clr.R;

        qat(a, R, G, B);

        return a;
    }

    internal static IWaitCursor* CreateWaitCursor(HostServices* wrapper)
    {
        // Reserves a 16-byte native block for the cursor object before construction. If the
        // allocation returns null, the method returns null without calling osn.
        WPFWaitCursor* mem = (WPFWaitCursor*)@new(16ul);
        bool constructed = false;
        WPFWaitCursor* rslt;

        try
        {
            // The flag is set only after osn returns. If osn throws, the flag stays false, and the
            // finally block frees the block so it is not leaked.
            rslt = (mem != null) ? osn(mem) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(mem, 16ul);
            }
        }

        return (IWaitCursor*)rslt;
    }

    /// <summary>
    /// Takes no action on the pointer it receives.
    /// </summary>
    internal static void ReleaseWaitCursor(IWaitCursor* a)
    {
    }

    internal static void ReleaseSuppressWaitCursor(ISuppressWaitCursor* a)
    {
    }

    /// <summary>
    /// Follows the same allocate-then-construct pattern as CreateWaitCursor, but constructs with
    /// osv. The 16-byte block is freed only when construction throws.
    /// </summary>
    internal static ISuppressWaitCursor* CreateSuppressWaitCursor(HostServices* wrapper)
    {
        WPFSuppressWaitCursor* mem = (WPFSuppressWaitCursor*)@new(16ul);
        bool constructed = false;
        WPFSuppressWaitCursor* rslt;

        try
        {
            rslt = (mem != null) ? osv(mem) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(mem, 16ul);
            }
        }

        return (ISuppressWaitCursor*)rslt;
    }

    /// <summary>
    /// Returns the shared hfz flag unchanged.
    /// </summary>
    internal static bool isHourglassShowing()
    {
        return hfz;
    }

    /// <summary>
    /// Returns false and does no work while StopProcessMessage is set. Otherwise it runs callbacks,
    /// then background work, then otb, and pumps the dispatcher only when views report pending
    /// events. It returns true whenever it gets past the first check.
    /// </summary>
    internal static bool PumpMessages(HostServices* wrapper)
    {
        if (WpfApp.Instance.StopProcessMessage)
        {
            return false;
        }


        runCallbacks();
        runBackgrounds();

        otb();

        if (WindowMgr.Instance.ViewsHavePendingEvents)
        {
            var app = WpfApp.Instance;

            // The dispatcher is pumped only when views have pending events. Calls without pending
            // events therefore never enter DoEvents.
            WpfApp.DoEvents(System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        return true;
    }

    /// <summary>
    /// Push half of a save/restore pair. The current StopProcessMessage value is stored in the
    /// caller's struct before the new value is applied. RestoreStopProcessMessage must later
    /// receive the same pointer. For example, if the flag is false and this call sets true, the
    /// struct holds false, and Restore puts false back.
    /// </summary>
    internal static PushStopProcessMessage* SetStopProcessMessage(PushStopProcessMessage* thisptr, bool stopProcessMessage)
    {
        *(sbyte*)thisptr = 0;

        *(bool*)thisptr = WpfApp.Instance.StopProcessMessage;
        WpfApp.Instance.StopProcessMessage = stopProcessMessage;

        return thisptr;
    }

    internal static void RestoreStopProcessMessage(PushStopProcessMessage* thisptr)
    {
        // Any non-zero byte in the saved slot is treated as true.
        WpfApp.Instance.StopProcessMessage = *(byte*)thisptr != 0;
    }

    /// <summary>
    /// Returns null when there is no active view.
    /// </summary>
    internal static HWND__* GetActiveViewHandle(HostServices* wrapper)
    {
        HWND__* rslt = null;

        View v = View.getActiveView();
        if (v != null)
        {
            rslt = v.getHWND();
        }

        return rslt;
    }

    /// <summary>
    /// The cookie is a window handle carried as a 64-bit integer. Zero returns null at once, and so
    /// does a handle that WindowMgr cannot map to an AnalysisView.
    /// </summary>
    internal static HBITMAP__* GetStickyBitmapForWindow(HostServices* wrapper, long cookie)
    {
        AnalysisView view;
        HBITMAP__* rslt = null;


        if (cookie != 0)
        {
            view = WindowMgr.Instance.viewFromHwnd(new IntPtr(cookie)) as AnalysisView;
            if (view != null)
            {
                rslt = view.getClientCanvas().getStickyHBITMAP();
            }
        }

        return rslt;
    }

    internal static int GetPrimaryScreenWidth(HostServices* wrapper)
    {
        // SystemParameters reports WPF device-independent units, not raw pixels. The cast
        // truncates any fraction.
        return (int)SystemParameters.PrimaryScreenWidth;
    }

    internal static int GetPrimaryScreenHeight(HostServices* wrapper)
    {
        return (int)SystemParameters.PrimaryScreenHeight;
    }

    /// <summary>
    /// Ignores all of its arguments and leaves bestSize unchanged.
    /// </summary>
    internal static void ApplyDisplayPartition(HostServices* wrapper, DisplayPartition* tp, fv* bestSize)
    {
    }

    internal static bool HasMainWindow(HostServices* wrapper)
    {
        // Checks Instance before calling into it, so the result is false rather than an exception
        // when WindowMgr has not been created.
        return (WindowMgr.Instance != null && WindowMgr.Instance.getMainWindow() != null);
    }

    /// <summary>
    /// Searches the visual tree depth first and returns the first descendant assignable to T, or
    /// null if none matches. The subtree under each child is searched completely before the next
    /// sibling. outerDepObj itself is never tested.
    /// </summary>
    internal static T FindChildControl<T>(DependencyObject outerDepObj) where T : DependencyObject
    {
        DependencyObject childObj;
        int n;

        T rslt;


        rslt = null;

        n = 0;
        if (n < System.Windows.Media.VisualTreeHelper.GetChildrenCount(outerDepObj))
        {
            do
            {
                childObj = System.Windows.Media.VisualTreeHelper.GetChild(outerDepObj, n);

                // IsInstanceOfType also accepts subclasses of T. A matching child is returned
                // without searching beneath it.
                if (typeof(T).IsInstanceOfType(childObj))
                {
                    rslt = (T)childObj;
                }
                else if (System.Windows.Media.VisualTreeHelper.GetChildrenCount(childObj) > 0)
                {
                    rslt = FindChildControl<T>(childObj);
                }

                if (rslt != null)
                {
                    break;
                }

                n++;
            }
            while (n < System.Windows.Media.VisualTreeHelper.GetChildrenCount(outerDepObj));
        }

        return rslt;
    }

    /// <summary>
    /// Finds a Parent of a given item on the visual tree.
    /// </summary>
    /// <typeparam name="T">The type of the queried item.</typeparam>
    /// <param name="innerDepObj">A direct or indirect child of the queried item.</param>
    /// <returns>The first parent item that matches the submitted type parameter.
    /// If not matching item can be found, a null reference is being returned.</returns>
    internal static T FindParentControl<T>(DependencyObject innerDepObj) where T : DependencyObject
    {
        T rslt;


        rslt = null;

        if (innerDepObj != null)
        {
            do
            {
                innerDepObj = VisualTreeHelper.GetParent(innerDepObj);
                if (typeof(T).IsInstanceOfType(innerDepObj))
                {
                    rslt = (T)innerDepObj;
                    break;
                }
            }
            while (innerDepObj != null);
        }

        return rslt;
    }

    /// <summary>
    /// Uses the same depth-first order as FindChildControl, but a match needs both the target type
    /// and an exact, case-sensitive Name. The first match found in that order is returned, or null
    /// if there is none.
    /// </summary>
    internal static FrameworkElement FindNamedChildControl(DependencyObject parent, string targetName, Type targetType)
    {
        DependencyObject childObj;
        int n;
        FrameworkElement rslt;

        n = 0;

        if (n < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent))
        {
            do
            {
                childObj = VisualTreeHelper.GetChild(parent, n);

                if (targetType.IsInstanceOfType(childObj) &&
                    ((FrameworkElement)childObj).Name == targetName)
                {
                    return (FrameworkElement)childObj;
                }
                else if (VisualTreeHelper.GetChildrenCount(childObj) > 0)
                {
                    rslt = FindNamedChildControl(childObj, targetName, targetType);
                    if (rslt != null)
                    {
                        return rslt;
                    }
                }

                n++;
            } 
            while (n < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent));
        }

        return null;
    }

    /// <summary>
    /// SetResourceReference binds each font property to a resource key by name. Later changes to
    /// those resources, such as loading another theme dictionary, update the TextBlock without
    /// another call. Font values not handled by the switch leave the TextBlock untouched.
    /// </summary>
    internal static void ApplyELRORIAFontResourcesToElement(ELRORIAFont font, TextBlock textblock)
    {
        switch (font)
        {
            case ELRORIAFont.JMPFONT_Heading:
                textblock.SetResourceReference(TextBlock.FontSizeProperty, "JHeadingFont_FontSize");
                textblock.SetResourceReference(TextBlock.FontFamilyProperty, "JHeadingFont_FontFamily");
                textblock.SetResourceReference(TextBlock.FontStyleProperty, "JHeadingFont_FontStyle");
                textblock.SetResourceReference(TextBlock.FontWeightProperty, "JHeadingFont_FontWeight");
                break;
            case ELRORIAFont.JMPFONT_Title:
                textblock.SetResourceReference(TextBlock.FontSizeProperty, "JTitleFont_FontSize");
                textblock.SetResourceReference(TextBlock.FontFamilyProperty, "JTitleFont_FontFamily");
                textblock.SetResourceReference(TextBlock.FontStyleProperty, "JTitleFont_FontStyle");
                textblock.SetResourceReference(TextBlock.FontWeightProperty, "JTitleFont_FontWeight");
                break;
            case ELRORIAFont.JMPFONT_Control:
                textblock.SetResourceReference(TextBlock.FontSizeProperty, "JControlFont_FontSize");
                textblock.SetResourceReference(TextBlock.FontFamilyProperty, "JControlFont_FontFamily");
                textblock.SetResourceReference(TextBlock.FontStyleProperty, "JControlFont_FontStyle");
                textblock.SetResourceReference(TextBlock.FontWeightProperty, "JControlFont_FontWeight");
                break;
            case ELRORIAFont.JMPFONT_ControlSmall:
                textblock.SetResourceReference(TextBlock.FontSizeProperty, "JControlSmallFont_FontSize");
                textblock.SetResourceReference(TextBlock.FontFamilyProperty, "JControlSmallFont_FontFamily");
                textblock.SetResourceReference(TextBlock.FontStyleProperty, "JControlSmallFont_FontStyle");
                textblock.SetResourceReference(TextBlock.FontWeightProperty, "JControlSmallFont_FontWeight");
                break;
            case ELRORIAFont.JMPFONT_Text:
                textblock.SetResourceReference(TextBlock.FontSizeProperty, "JTextFont_FontSize");
                textblock.SetResourceReference(TextBlock.FontFamilyProperty, "JTextFont_FontFamily");
                textblock.SetResourceReference(TextBlock.FontStyleProperty, "JTextFont_FontStyle");
                textblock.SetResourceReference(TextBlock.FontWeightProperty, "JTextFont_FontWeight");
                break;
        }
    }

    /// <summary>
    /// Snaps a layout length to whole device pixels by scaling, rounding, then unscaling. For
    /// example, with dpiScale 1.5 and value 10.5, the product 15.75 rounds to 16, and 16 / 1.5
    /// gives about 10.667.
    /// </summary>
    internal static double RoundLayoutSize(double value, double dpiScale)
    {
        double newValue;

        if (!DoubleUtil.AreClose(dpiScale, 1.0))
        {
            newValue = Math.Round(value * dpiScale) / dpiScale;
            // If rounding produced NaN, infinity or a value near double.MaxValue, the original
            // unrounded value is returned instead.
            if(double.IsNaN(newValue) || double.IsInfinity(newValue) || DoubleUtil.AreClose(newValue, double.MaxValue))
            {
                newValue = value;
            }
        }
        else
        {
            // With a scale of about 1, plain Math.Round is used. Its default banker's rounding
            // turns 2.5 into 2.
            newValue = Math.Round(value);
        }
        return newValue;
    }

    /// <summary>
    /// Switches the calling thread to per-monitor-v2 DPI awareness. SetThreadDpiAwarenessContext
    /// returns the previous context, which is stored in the caller's struct.
    /// ExitPerMonitorDpiAwareness must be called on the same thread with the same pointer.
    /// </summary>
    internal static PushPerMonitorDpi* EnterPerMonitorDpiAwareness(PushPerMonitorDpi* thisptr)
    {
        const long DpiAwarenessContextPerMonitorAwareV2 = -4L;

        *(long*)thisptr = 0;
        *(long*)thisptr = SetThreadDpiAwarenessContext(DpiAwarenessContextPerMonitorAwareV2);
        return thisptr;
    }

    internal static void ExitPerMonitorDpiAwareness(PushPerMonitorDpi* thisptr)
    {
        // Restores the thread's DPI awareness to the context saved by EnterPerMonitorDpiAwareness.
        SetThreadDpiAwarenessContext(*(long*)thisptr);
    }

    internal static void RegisterExitHandler2()
    {
        // Registers oua through _atexit_m so that it runs when the module exits.
        _atexit_m(&oua);
    }

    internal static bool IsSynthesizerEmpty(msclr.ProxyAgh* _Ptr)
    {
        // Reads the synthesizer through its GCHandle slot. The result is true when the handle's
        // target is null.
        return GetSpeechSynthesizer((SynthesizerSlot*)_Ptr) == null;
    }

    internal static string SafeBoolToString(msclr.ProxyAgh* _Ptr)
    {
        // Returns one of msclr's two sentinel values, depending on whether the slot holds a
        // synthesizer.
        return (GetSpeechSynthesizer((SynthesizerSlot*)_Ptr) != null) ? msclr._detail_class._safe_true : msclr._detail_class._safe_false;
    }

    [System.Security.SecuritySafeCritical()]
    internal static HourglassTimer GetHourglassTimerTarget(HourglassTimerHandle* thisptr)
    {
        // The slot stores the GCHandle as a 64-bit integer. Converting IntPtr.Zero to a GCHandle
        // throws InvalidOperationException, so calling this after the Free method has zeroed the
        // slot throws instead of reading a stale handle.
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;
        
        return (HourglassTimer)handle.Target;
    }

    /// <summary>
    /// The engine's wait cursor keeps its hourglass timer in this slot: made here, started when a
    /// wait begins (the hourglass shows when the timer first pops) and stopped when it ends.
    /// </summary>
    internal static void CreateHourglassTimer(HourglassTimerHandle* thisptr)
    {
        *(long*)thisptr = (long)System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(new HourglassTimer()));
    }

    internal static void StartHourglassTimer(HourglassTimerHandle* thisptr)
    {
        GetHourglassTimerTarget(thisptr).start();
    }

    internal static void StopHourglassTimer(HourglassTimerHandle* thisptr)
    {
        GetHourglassTimerTarget(thisptr).stop();
        hfz = false;
    }

    /// <summary>
    /// Frees the handle, then zeroes the slot. A second call sees zero and throws on the conversion
    /// rather than freeing twice.
    /// </summary>
    [System.Security.SecurityCritical()]
	[System.Diagnostics.DebuggerStepThrough()]
    internal static void FreeHourglassTimerHandle(HourglassTimerHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        handle.Free();
        *(long*)thisptr = 0;
    }

    [System.Security.SecuritySafeCritical()]
    internal static System.Windows.Input.Cursor GetCursorTarget(CursorHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        return (System.Windows.Input.Cursor)handle.Target;
    }

    /// <summary>
    /// Replaces the target of the existing handle in place. The slot value does not change, and no
    /// new handle is allocated.
    /// </summary>
    [System.Security.SecurityCritical()]
	[System.Diagnostics.DebuggerStepThrough()]
    internal static CursorHandle* SetCursorTarget(CursorHandle* thisptr, System.Windows.Input.Cursor t)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        handle.Target = t;

        return thisptr;
    }

    [System.Security.SecurityCritical()]
	[System.Diagnostics.DebuggerStepThrough()]
    internal static void FreeCursorHandle(CursorHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        handle.Free();
        *(long*)thisptr = 0;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and stores it in the slot. Any value already
    /// in the slot is overwritten without being freed, so this belongs at the start of the slot's
    /// life.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
	[System.Diagnostics.DebuggerStepThrough()]
    internal static CursorHandle* AllocCursorHandle(CursorHandle* thisptr)
    {
#pragma warning disable 618
        IntPtr intptr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
#pragma warning restore 618

        *(long*)thisptr = intptr.ToInt64();
        return thisptr;
    }

    [System.Security.SecuritySafeCritical()]
    internal static System.Speech.Synthesis.SpeechSynthesizer GetSpeechSynthesizer(SynthesizerSlot* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        return (System.Speech.Synthesis.SpeechSynthesizer)handle.Target;
    }

    [System.Security.SecurityCritical()]
	[System.Diagnostics.DebuggerStepThrough()]
    internal static void FreeSpeechSynthesizerHandle(SynthesizerSlot* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        handle.Free();
        *(long*)thisptr = 0;
    }

    /// <summary>
    /// Does nothing when the new synthesizer is the same instance as the current one, so that
    /// object is not disposed. Otherwise it disposes the current synthesizer, if there is one, and
    /// then stores the new one. Passing null disposes the old synthesizer and leaves the slot
    /// empty.
    /// </summary>
    internal static void SetSpeechSynthesizer(msclr.ProxyAgh* _this, System.Speech.Synthesis.SpeechSynthesizer _new_ptr)
    {
        if (GetSpeechSynthesizer((SynthesizerSlot*)_this) != _new_ptr)
        {
            if (GetSpeechSynthesizer((SynthesizerSlot*)_this) != null)
            {
                System.Speech.Synthesis.SpeechSynthesizer _old_ptr = GetSpeechSynthesizer((SynthesizerSlot*)_this);
                if (_old_ptr != null)
                {
                    _old_ptr.Dispose();
                }
            }
            // The target is replaced only after disposal, so during Dispose the slot still refers
            // to the old synthesizer.
            SetSpeechSynthesizerTarget((SynthesizerSlot*)_this, _new_ptr);
        }
    }

	[System.Security.SecurityCritical()]
	[System.Diagnostics.DebuggerStepThrough()]
	internal static SynthesizerSlot* SetSpeechSynthesizerTarget(SynthesizerSlot* thisptr, System.Speech.Synthesis.SpeechSynthesizer t)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        handle.Target = t;

        return thisptr;
    }

    internal static void ReleaseSharedHandle(NativeStd.SharedPointer* _Ptr)
    {
        // The first eight bytes are read as a native pointer. A zero value is skipped, and the
        // slot is not cleared here.
        ulong p = (ulong)(*(long*)_Ptr);

        if (p != 0)
            ouw(p);
    }

    /// <summary>
    /// Unlike ReleaseSharedHandle, this clears the slot before calling ovp. The slot already holds
    /// zero while ovp runs, and a repeated call finds zero and does nothing.
    /// </summary>
    internal static void ReleaseSharedPointer(SharedHandle* _This)
    {
        ulong p = (ulong)(*(long*)_This);

        if (p != 0)
        {
            ulong ptrcopy = p;
            *(long*)_This = 0;

            ovp(ptrcopy);
        }
    }

    /// <summary>
    /// Stores hiu combined with MatchCase in his. Because flags are ORed, repeated calls give the
    /// same result.
    /// </summary>
    internal static void SetHisFindOption()
    {
        his = hiu | DtFindOptions.MatchCase;
    }

    internal static void SetHjkFindOption()
    {
        hjk = hjm | DtFindOptions.MatchCase;
    }

    internal static void AssignJString(JString* _Obj, JString* _Src)
    {
        qaq(_Obj, _Src);
    }

    /// <summary>
    /// Creates a GDI rectangular region from the two corners and attaches it to thisptr through
    /// ram, returning ram's result. GDI rectangular regions leave out the right and bottom edges.
    /// </summary>
    internal static int CreateRectangleRegion(CRgn* thisptr, int x1, int y1, int x2, int y2)
    {
        return ram((CGdiObject*)thisptr, CreateRectRgn(x1, y1, x2, y2));
    }

    /// <summary>
    /// This and the three following CObject hooks ignore their arguments and do nothing.
    /// </summary>
    internal static void InitCObject(CObject* thisptr)
    {
    }

    internal static void SerializeCObject(CObject* thisptr, CArchive* ar)
    {
    }

    internal static void DisposeCObject(CObject* thisptr)
    {
    }

    internal static void DumpCObject(CObject* thisptr, CDumpContext* dc)
    {
    }

    internal static void DeleteRawMemory(void* p)
    {
        delete(p);
    }

    internal static void* AllocRawMemory(ulong nSize)
    {
        return @new(nSize);
    }

    internal static void SetHlgFindOption()
    {
        hlg = hli | DtFindOptions.MatchCase;
    }

    internal static void SetStatusTextIfMain(HostServices* w, JString* msg, bool bImmediate)
    {
        // Status text is set only from the main thread. Calls from any other thread return without
        // effect.
        if (isMainThread())
        {
            WinHost.StatusMgr.Instance.setStatusText(msg, bImmediate);
        }
    }

    /// <summary>
    /// Passes the opcode and table through to StatusMgr without checking them.
    /// </summary>
    internal static void NotifyDataTableChain(HostServices* w, int opcode, DataTable* dt)
    {
        WinHost.StatusMgr.Instance.notifyDataTableChainChanged(opcode, dt);
    }

    internal static void NotifyLogStatusNote(HostServices* w, Workspace* ws, Note* note)
    {
        WinHost.StatusMgr.Instance.notifyLogStatusNote(ws, note);
    }

    internal static void ClearLogStatusNote(HostServices* w, Workspace* ws)
    {
        WinHost.StatusMgr.Instance.clearLogStatusNote(ws);
    }

    internal static void AnimateActiveLogIndicator(HostServices* w)
    {
        // Does nothing when there is no active analysis view.
        var av = WinHost.AnalysisView.getActiveAnalysisView();
        if (av != null)
        {
            av.animateLogStatusIndicator();
        }
    }

    internal static void ReleaseAhiHandle(NativeStd.ahi* _Ptr)
    {
        oyo(_Ptr);
    }

    internal static void ReleaseAhjHandle(NativeStd.ahj* _Ptr)
    {
        oyq(_Ptr);
    }

    /// <summary>
    /// Reads the event args from a GCHandle slot. The slot rules are the same as for the cursor and
    /// timer slots: the handle must be allocated and not yet freed.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static StatusLogClearedEventArgs GetStatusLogClearedArgs(StatusLogClearedHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        return (StatusLogClearedEventArgs)handle.Target;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot, so any later Get on this slot throws.
    /// </summary>
    [System.Security.SecurityCritical()]
	[System.Diagnostics.DebuggerStepThrough()]
    internal static void FreeStatusLogClearedHandle(StatusLogClearedHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        handle.Free();
        *(long*)thisptr = 0;
    }

    [System.Security.SecuritySafeCritical()]
    internal static StatusLogNoteEventArgs GetStatusLogNoteArgs(StatusLogNoteHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        return (StatusLogNoteEventArgs)handle.Target;
    }

    [System.Security.SecurityCritical()]
	[System.Diagnostics.DebuggerStepThrough()]
    internal static void FreeStatusLogNoteHandle(StatusLogNoteHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        handle.Free();
        *(long*)thisptr = 0;
    }

    [System.Security.SecuritySafeCritical()]
    internal static DataTableChainEventArgs GetDataTableChainArgs(DataTableChainHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        return (DataTableChainEventArgs)handle.Target;
    }

    [System.Security.SecurityCritical()]
	[System.Diagnostics.DebuggerStepThrough()]
    internal static void FreeDataTableChainHandle(DataTableChainHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        handle.Free();
        *(long*)thisptr = 0;
    }

    [System.Security.SecuritySafeCritical()]
    internal static StatusTextChangedEventArgs GetStatusTextChangedArgs(StatusTextChangedHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        return (StatusTextChangedEventArgs)handle.Target;
    }

    [System.Security.SecurityCritical()]
	[System.Diagnostics.DebuggerStepThrough()]
    internal static void FreeStatusTextChangedHandle(StatusTextChangedHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        handle.Free();
        *(long*)thisptr = 0;
    }

    /// <summary>
    /// Copies only the 64-bit pointer value from _Src into _Obj.
    /// </summary>
    internal static void AssignStdPointer(NativeStd.AhsPointer** _Obj, NativeStd.AhsPointer** _Src)
    {
        *(long*)_Obj = *(long*)_Src;
    }

    /// <summary>
    /// Takes no action on the pointer it receives.
    /// </summary>
    internal static void NoOpReleaseAht(NativeStd.aht* _This)
    {
    }

    internal static void ReleaseAhuHandle(NativeStd.ahu* _Ptr)
    {
        // A zero pointer is skipped. The slot keeps its value after oyr runs.
        ulong p = (ulong)(*(long*)_Ptr);

        if (p != 0)
            oyr(p);
    }

    /// <summary>
    /// Passes _Ptr to iin with a fixed block size of 40. The _Al argument is not used.
    /// </summary>
    internal static void DeallocateAhr(NativeStd.AhrHandle* _Al, NativeStd.AhsPointer* _Ptr)
    {
        iin(_Ptr, 40ul);
    }

    internal static void SetHmlFindOption()
    {
        hml = hmn | DtFindOptions.MatchCase;
    }

    /// <summary>
    /// Maps a theme to a relative resource dictionary URI. System, DefaultLight and any unlisted
    /// value all resolve to the light dictionary.
    /// </summary>
    internal static Uri GetThemeUri(Theme theme)
    {
        switch (theme)
        {
            case Theme.System:
            case Theme.DefaultLight:
            default:
                return new Uri(@"/calrera;component/Resources/Light.xaml", UriKind.Relative);
            case Theme.DefaultDark:
                return new Uri(@"/calrera;component/Resources/Dark.xaml", UriKind.Relative);
            case Theme.HighContrastDark:
                return new Uri(@"/calrera;component/Resources/HighContrastDark.xaml", UriKind.Relative);
        }
    }

    /// <summary>
    /// Uses the same grouping as GetThemeUri, with System and unlisted themes treated as light.
    /// Both switches need to change together if themes are added.
    /// </summary>
    internal static ColorModePref GetColorModePref(HostServices* wrapper)
    {
        switch (ThemeMgr.ActiveTheme)
        {
            case Theme.System:
            case Theme.DefaultLight:
            default:
                return ColorModePref.AlwaysLightColorMode;
            case Theme.DefaultDark:
                return ColorModePref.AlwaysDarkColorMode;
            case Theme.HighContrastDark:
                return ColorModePref.HighContrastColorMode;
        }
    }

    /// <summary>
    /// ThemeMgr fills the caller's colour. The same pointer is returned so the call can be used as
    /// an expression.
    /// </summary>
    internal static Gdiplus.Color* GetThemeResourceColorInto(HostServices* wrapper, Gdiplus.Color* rslt, JString* resourceName)
    {
        ThemeMgr.getThemeResourceColor(rslt, resourceName);
        return rslt;
    }

    internal static HBRUSH__* GetThemeBackgroundBrush(HostServices* wrapper, HBRUSH__* hbrBackground)
    {
        return ThemeMgr.setThemeBackgroundBrush(hbrBackground);
    }

    internal static void LoadIconSetForTheme(HostServices* wrapper, IconColorSet iconSet)
    {
        // Icon set values other than Light and Dark leave the loaded icons unchanged.
        switch (iconSet)
        {
            case IconColorSet.JMPICONCOLOR_Light:
                ImageLoader.LoadIconSet(IconSet.Light);
                break;
            case IconColorSet.JMPICONCOLOR_Dark:
                ImageLoader.LoadIconSet(IconSet.Dark);
                break;
        }
    }

    /// <summary>
    /// Returns the brightest channel as a percentage, truncated by integer division. For example, a
    /// maximum channel of 200 gives 20000 / 255 = 78, and 255 gives 100.
    /// </summary>
    internal static int ComputeBrightnessPercent(System.Windows.Media.Color color)
    {
        int rslt;
        int clrval;


        clrval = Math.Max(color.R, Math.Max(color.G, color.B));
        // Channels are bytes and cannot be negative, so this branch only handles black. Black
        // would also yield 0 through the division.
        if (clrval <= 0)
        {
            rslt = 0;
        }
        else
        {
            rslt = (clrval * 100) / 255;
        }

        return rslt;
    }

    /// <summary>
    /// Frees the 16-byte block only when _Dealloc is true. Otherwise the method returns without
    /// doing anything.
    /// </summary>
    internal static void DeallocateAhw(NativeStd.AhwHandle* _This, bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(_This, 16ul);
        }
    }

    internal static void SetHoeFindOption()
    {
        hoe = hog | DtFindOptions.MatchCase;
    }

    /// <summary>
    /// Returns the same result as GetDataTableHolderTarget. Both read the handle's target from the
    /// slot.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal static DataTableHolder GetDataTableHolder(DataTableHolderHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        return (DataTableHolder)handle.Target;
    }

    [System.Security.SecuritySafeCritical()]
    internal static DataTableHolder GetDataTableHolderTarget(DataTableHolderHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        return (DataTableHolder)handle.Target;
    }

    /// <summary>
    /// Repoints the existing handle at t without changing the slot value.
    /// </summary>
    [System.Security.SecurityCritical()]
	[System.Diagnostics.DebuggerStepThrough()]
    internal static DataTableHolderHandle* SetDataTableHolder(DataTableHolderHandle* thisptr, DataTableHolder t)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        handle.Target = t;

        return thisptr;
    }

    /// <summary>
    /// Frees the holder's handle and zeroes the slot. Any Get or Set afterwards throws on the zero
    /// value.
    /// </summary>
    [System.Security.SecurityCritical()]
	[System.Diagnostics.DebuggerStepThrough()]
    internal static void FreeDataTableHolder(DataTableHolderHandle* thisptr)
    {
        IntPtr intptr = new IntPtr(*(long*)thisptr);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)intptr;

        handle.Free();
        *(long*)thisptr = 0;
    }

    /// <summary>
    /// Starts a holder slot with a null target. It must come before any Get, Set or Free on that
    /// slot.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
	[System.Diagnostics.DebuggerStepThrough()]
    internal static DataTableHolderHandle* AllocDataTableHolder(DataTableHolderHandle* thisptr)
    {
#pragma warning disable 618
        IntPtr intptr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
#pragma warning restore 618

        *(long*)thisptr = intptr.ToInt64();

        return thisptr;
    }

    internal static void ReleaseGMenuCommands(NativeStd.hi* _Ptr)
    {
        GMenuCommandList* pmcl;
        ulong p = (ulong)(*(long*)_Ptr);

        // A zero pointer is skipped. Otherwise rbo runs on the command list before its 32-byte
        // block is freed. The slot is not cleared.
        if (p != 0)
        {
            pmcl = (GMenuCommandList*)p;
            rbo(pmcl);
            delete(pmcl, 32ul);
        }
    }

    internal static void ReleaseStdIe(NativeStd.NativeBlock16A* _This)
    {
        pas((NativeStd.ig*)_This);
    }

    internal static void DeallocateAib(NativeStd.StdBlockAib* _This, bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(_This, 24ul);
        }
    }

    /// <summary>
    /// The text box, text edit box and list box releases below all treat their pointer as a
    /// DisplayBoxPtr and pass it to qaw.
    /// </summary>
    internal static void ReleaseTextBoxPtr(TextBoxPtr* thisptr)
    {
        qaw((DisplayBoxPtr*)thisptr);
    }

    internal static void ReleaseTextEditBoxPtr(TextEditBoxPtr* thisptr)
    {
        qaw((DisplayBoxPtr*)thisptr);
    }

    internal static void ReleaseListBoxPtr(ListBoxPtr* thisptr)
    {
        qaw((DisplayBoxPtr*)thisptr);
    }

    internal static void SetHtjFindOption()
    {
        htj = htl | DtFindOptions.MatchCase;
    }

    internal static void DecrementSuspendDoEvents(SuspendDoEvents* thisptr)
    {
        // Lowers the shared hvn count by one each call, whatever its current value.
        hvn--;
    }

    internal static void InvalidateAllViews(HostServices* wrapper)
    {
        // This method, and the two ShowAllViews variants below, do nothing when WindowMgr has not
        // been created.
        if (WindowMgr.Instance != null)
        {
            WindowMgr.Instance.invalidateAllViews();
        }
    }

    internal static void ShowAllViews(HostServices* wrapper, bool bShow)
    {
        if (WindowMgr.Instance != null)
        {
            WindowMgr.Instance.showAllViews(bShow);
        }
    }

    internal static void ShowAllViewsExceptLog(HostServices* wrapper, bool bShow)
    {
        if (WindowMgr.Instance != null)
        {
            WindowMgr.Instance.showAllViewsExceptLog(bShow);
        }
    }

    internal static DisplayWindow* GetLogDisplayWindow(HostServices* wrapper)
    {
        return WindowMgr.Instance.getLogDisplayWindow();
    }

    internal static DisplayWindow* GetActiveDisplayWindow(HostServices* wrapper)
    {
        // Returns null when the active window is not an AnalysisView, including when no window is
        // active.
        AnalysisView av = WindowMgr.Instance.getActiveWindow() as AnalysisView;
        if (av == null)
        {
            return null;
        }
        return av.getDisplayWindow();
    }

    internal static void CloseWindowsOfType(HostServices* wrapper, JWindowClass* winTypeToClose)
    {
        // Passes the window class pointer straight to WindowMgr.
        WindowMgr.Instance.closeAllWindowsOfType(winTypeToClose);
    }
}
