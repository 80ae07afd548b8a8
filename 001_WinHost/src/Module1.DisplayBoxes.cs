/*
 * Links native display boxes to WPF controls and delegates through GCHandle slots. Each slot is a
 * pointer-sized cell at the start of a native holder: an Alloc method fills it with a strong
 * handle whose target is null, a Set...Target method points that handle at an object, Get methods
 * cast the target back, and a Free method releases the handle and zeroes the cell. The
 * Set...Handle methods reuse the one handle for the holder's whole life: they compare the new
 * object by reference, dispose the old one, then retarget. Display setters first pass the display,
 * cast to its native base type, to one helper, then call a host helper on the same display. Busy
 * and tooltip-timer holders are raw pointer cells that are swapped, and the old object is torn
 * down afterwards. The tooltip methods filter text, find the analysis view under a screen point,
 * and close an open tooltip.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;



internal static unsafe partial class Module1
{
    /// <summary>
    /// Reads the handle from the holder's first cell and points it at the delegate, which keeps the
    /// delegate reachable by the garbage collector while the native side holds the holder. The cell
    /// must already hold a handle from AllocHandleDelegate, because GCHandle.FromIntPtr throws on a
    /// zero value. Returning the holder lets a call be chained.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe zz* SetHandleDelegateTarget(zz* holder, WinHost.HostFilterFieldDisplay.delegate_proxy_type target)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Target = target;
        return holder;
    }

    /// <summary>
    /// Frees the handle, then zeroes the cell so the holder no longer refers to a released handle.
    /// Calling it again on the same holder passes zero to FromIntPtr, which throws.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeHandleDelegate(zz* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Free();
        *(IntPtr*)holder = IntPtr.Zero;
    }

    /// <summary>
    /// GCHandle.Alloc(null) creates a Normal handle with no target, and its IntPtr form is written
    /// into the cell. Allocating and setting the target are separate steps, so the handle exists
    /// before any delegate is attached.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe zz* AllocHandleDelegate(zz* holder)
    {
        *(IntPtr*)holder = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return holder;
    }

    /// <summary>
    /// Copies the option out of its pointer and passes it by value to neh for this display.
    /// </summary>
    internal static unsafe void ApplyFilterFieldOption(WinHost.HostFilterFieldDisplay* display, HostOnly* option)
    {
        neh(display, *option);
    }

    /// <summary>
    /// Same as the two-argument form, but neh also receives a second filter-field display.
    /// </summary>
    internal static unsafe void ApplyFilterFieldOptionTo(WinHost.HostFilterFieldDisplay* display, HostOnly* option, WinHost.HostFilterFieldDisplay* other)
    {
        neh(display, *option, other);
    }

    /// <summary>
    /// Sets fnv to fnx with the bit of value 8 added, and leaves fnx's other bits as they are. For
    /// example, fnx of 3 gives 11, and fnx of 9 gives 9.
    /// </summary>
    internal static void EnableFindOptionFnv()
    {
        fnv = fnx | (DtFindOptions)8;
    }

    /// <summary>
    /// Begin and end of initialisation for a label display do no work here, so both calls just
    /// return.
    /// </summary>
    internal static unsafe void LabelDisplayBeginInit(WinHost.HostLabelDisplay* display)
    {
    }

    internal static unsafe void LabelDisplayEndInit(WinHost.HostLabelDisplay* display)
    {
    }

    /// <summary>
    /// Always reports enabled; the display's state is never consulted.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsLabelDisplayEnabled(WinHost.HostLabelDisplay* display)
    {
        return true;
    }

    /// <summary>
    /// qmb gets the new size through the ControlDisplay view first, so that nhu runs after the size
    /// has been passed on.
    /// </summary>
    internal static unsafe void SetLabelControlSize(WinHost.HostLabelDisplay* display, eControlSize size)
    {
        qmb((ControlDisplay*)display, size);
        nhu(display);
    }

    /// <summary>
    /// Passes the text to qpo through the LabelDisplay view, then calls nhq so the host step
    /// follows the text change.
    /// </summary>
    internal static unsafe void SetLabelText(WinHost.HostLabelDisplay* display, JString* inText)
    {
        qpo((LabelDisplay*)display, inText);
        nhq(display);
    }

    /// <summary>
    /// Follows the same order as SetLabelText: the native helper qpq first, then nhq.
    /// </summary>
    internal static unsafe void SetLabelBullet(WinHost.HostLabelDisplay* display, [MarshalAs(UnmanagedType.U1)] bool inBullet)
    {
        qpq((LabelDisplay*)display, inBullet);
        nhq(display);
    }

    /// <summary>
    /// After qpp stores the width, all the host helpers that the single-property setters call one
    /// at a time run here in a fixed order: nhu as after a size change, nhq as after a text or
    /// bullet change, nhs, and nht as after a justification change.
    /// </summary>
    internal static unsafe void SetLabelWrapWidth(WinHost.HostLabelDisplay* display, int inWrapWidth)
    {
        qpp((LabelDisplay*)display, inWrapWidth);
        nhu(display);
        nhq(display);
        nhs(display);
        nht(display);
    }

    /// <summary>
    /// Only nht follows the justification change.
    /// </summary>
    internal static unsafe void SetLabelJustify(WinHost.HostLabelDisplay* display, EHorizontalJustify inJustify)
    {
        qpr((LabelDisplay*)display, inJustify);
        nht(display);
    }

    /// <summary>
    /// Three overloads of nhk take the option by value. They differ only in the extra text or
    /// target label they pass along.
    /// </summary>
    internal static unsafe void ApplyLabelOption(WinHost.HostLabelDisplay* display, HostOnly* option)
    {
        nhk(display, *option);
    }

    internal static unsafe void ApplyLabelOptionText(WinHost.HostLabelDisplay* display, HostOnly* option, JString* text)
    {
        nhk(display, *option, text);
    }

    internal static unsafe void ApplyLabelOptionTarget(WinHost.HostLabelDisplay* display, HostOnly* option, LabelDisplay* target)
    {
        nhk(display, *option, target);
    }

    /// <summary>
    /// Same bit pattern as the other EnableFindOption methods: frx becomes frz with the value-8 bit
    /// set.
    /// </summary>
    internal static void EnableFindOptionFrx()
    {
        frx = frz | (DtFindOptions)8;
    }

    /// <summary>
    /// Initialisation hooks for the 2D and 3D GL displays. None of them does any work.
    /// </summary>
    internal static unsafe void OpenGlDisplayBeginInit(WinHost.HostOpenGLDisplay* display)
    {
    }

    internal static unsafe void OpenGlDisplayEndInit(WinHost.HostOpenGLDisplay* display)
    {
    }

    internal static unsafe void OpenGl3DDisplayBeginInit(WinHost.HostOpenGLDisplay3D* display)
    {
    }

    internal static unsafe void OpenGl3DDisplayEndInit(WinHost.HostOpenGLDisplay3D* display)
    {
    }

    /// <summary>
    /// Casts the handle's target to OpenGlHost. A null target yields null, and a target of another
    /// type throws InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe WinHost.OpenGlHost GetOpenGlHostTarget(aan* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        return (WinHost.OpenGlHost)handle.Target;
    }

    /// <summary>
    /// Releases the host handle and zeroes the cell. The holder must not be read again until a new
    /// handle is stored.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeOpenGlHostHandle(aan* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Free();
        *(IntPtr*)holder = IntPtr.Zero;
    }

    /// <summary>
    /// Swaps the host held by the holder while keeping the same GCHandle. The ProxyAak holder is
    /// read as an aan, so both types must start with the handle cell.
    /// </summary>
    internal static unsafe void SetOpenGlHost(ProxyAak* holder, WinHost.OpenGlHost newHost)
    {
        WinHost.OpenGlHost current = GetOpenGlHostTarget((aan*)holder);
        // Reference comparison: passing the instance already held does nothing, which keeps it
        // from being disposed while it is still in use.
        if (!ReferenceEquals(current, newHost))
        {
            // A null current host, such as right after allocation, skips disposal. The new host
            // may itself be null, which empties the slot.
            if (current != null)
            {
                ((IDisposable)current).Dispose();
            }
            // Retargets the existing handle instead of allocating a new one, so the cell value
            // stays valid for the native side.
            SetOpenGlHostHandleTarget((aan*)holder, newHost);
        }
    }

    /// <summary>
    /// Points the existing handle at the host and returns the holder for chaining. It relies on a
    /// valid handle already being in the cell.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe aan* SetOpenGlHostHandleTarget(aan* holder, WinHost.OpenGlHost target)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Target = target;
        return holder;
    }

    /// <summary>
    /// Option forwarders for the GL displays: njp serves the 2D display and nju the 3D display. The
    /// three-argument forms also pass another display of the same kind.
    /// </summary>
    internal static unsafe void ApplyOpenGlDisplayOption(WinHost.HostOpenGLDisplay* display, HostOnly* option)
    {
        njp(display, *option);
    }

    internal static unsafe void ApplyOpenGl3DDisplayOption(WinHost.HostOpenGLDisplay3D* display, HostOnly* option)
    {
        nju(display, *option);
    }

    internal static unsafe void ApplyOpenGlDisplayOptionTo(WinHost.HostOpenGLDisplay* display, HostOnly* option, WinHost.HostOpenGLDisplay* other)
    {
        njp(display, *option, other);
    }

    internal static unsafe void ApplyOpenGl3DDisplayOptionTo(WinHost.HostOpenGLDisplay3D* display, HostOnly* option, WinHost.HostOpenGLDisplay3D* other)
    {
        nju(display, *option, other);
    }

    /// <summary>
    /// fuu becomes fuw with the value-8 bit set.
    /// </summary>
    internal static void EnableFindOptionFuu()
    {
        fuu = fuw | (DtFindOptions)8;
    }

    /// <summary>
    /// The panel is always reported as enabled.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsPanelDisplayEnabled(WinHost.HostPanelDisplay* display)
    {
        return true;
    }

    internal static unsafe void PanelDisplayBeginInit(WinHost.HostPanelDisplay* display)
    {
    }

    internal static unsafe void PanelDisplayEndInit(WinHost.HostPanelDisplay* display)
    {
    }

    /// <summary>
    /// Paint and post-paint hooks for panels draw nothing. The context and area are accepted but
    /// not read.
    /// </summary>
    internal static unsafe void PanelDisplayPaint(WinHost.HostPanelDisplay* display, DisplayContext* context, fw* area)
    {
    }

    internal static unsafe void PanelDisplayPostPaint(WinHost.HostPanelDisplay* display, DisplayContext* context, fw* area)
    {
    }

    /// <summary>
    /// qqf receives the title through the PanelDisplay view, and then nmn runs on the host display.
    /// </summary>
    internal static unsafe void SetPanelTitle(WinHost.HostPanelDisplay* display, JString* title)
    {
        qqf((PanelDisplay*)display, title);
        nmn(display);
    }

    /// <summary>
    /// Casts the slot's target to GroupBox. A null target gives null, and any other type throws.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe GroupBox GetGroupBoxTarget(aau* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        return (GroupBox)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeGroupBoxHandle(aau* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Free();
        *(IntPtr*)holder = IntPtr.Zero;
    }

    /// <summary>
    /// Same replace pattern as SetOpenGlHost, but the old control is disposed only if it implements
    /// IDisposable. Otherwise the handle is simply retargeted and the old GroupBox is no longer
    /// referenced from here.
    /// </summary>
    internal static unsafe void SetGroupBoxHandle(ProxyAas* holder, GroupBox newGroupBox)
    {
        GroupBox current = GetGroupBoxTarget((aau*)holder);
        if (!ReferenceEquals(current, newGroupBox))
        {
            if (current != null)
            {
                IDisposable disposable = (object)current as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            SetGroupBoxHandleTarget((aau*)holder, newGroupBox);
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe aau* SetGroupBoxHandleTarget(aau* holder, GroupBox target)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Target = target;
        return holder;
    }

    /// <summary>
    /// nmj overloads: the option by value alone, with text, or with a target panel.
    /// </summary>
    internal static unsafe void ApplyPanelDisplayOption(WinHost.HostPanelDisplay* display, HostOnly* option)
    {
        nmj(display, *option);
    }

    internal static unsafe void ApplyPanelDisplayOptionText(WinHost.HostPanelDisplay* display, HostOnly* option, JString* text)
    {
        nmj(display, *option, text);
    }

    internal static unsafe void ApplyPanelDisplayOptionTarget(WinHost.HostPanelDisplay* display, HostOnly* option, PanelDisplay* target)
    {
        nmj(display, *option, target);
    }

    /// <summary>
    /// fxn becomes fxp with the value-8 bit set.
    /// </summary>
    internal static void EnableFindOptionFxp()
    {
        fxn = fxp | (DtFindOptions)8;
    }

    /// <summary>
    /// Reads the oa buffer as an aba and releases it through npz, exactly as ReleaseSpinBuffer
    /// does.
    /// </summary>
    internal static unsafe void ReleaseSpinBufferOa(NativeStd.oa* buffer)
    {
        npz((NativeStd.aba*)buffer);
    }

    /// <summary>
    /// Spin display initialisation does nothing, and the display is always reported as enabled.
    /// </summary>
    internal static unsafe void SpinDisplayBeginInit(WinHost.HostSpinDisplay* display)
    {
    }

    internal static unsafe void SpinDisplayEndInit(WinHost.HostSpinDisplay* display)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSpinDisplayEnabled(WinHost.HostSpinDisplay* display)
    {
        return true;
    }

    /// <summary>
    /// Passes the offset to qqw through the DisplayBox view. Unlike the label setters, no host
    /// helper follows.
    /// </summary>
    internal static unsafe void SetSpinOffset(WinHost.HostSpinDisplay* display, fv* offset)
    {
        qqw((DisplayBox*)display, offset);
    }

    /// <summary>
    /// Here the host helper nou runs before the native helper qqv, which is the reverse of the
    /// label setters' order.
    /// </summary>
    internal static unsafe void RefreshSpinDisplay(WinHost.HostSpinDisplay* display)
    {
        nou(display);
        qqv((SpinDisplay*)display);
    }

    /// <summary>
    /// Hands the word stream and parse state straight to qqu for this spin display.
    /// </summary>
    internal static unsafe void ParseSpinDisplay(WinHost.HostSpinDisplay* display, WordStream* ws, ParseState* ps)
    {
        qqu((SpinDisplay*)display, ws, ps);
    }

    internal static unsafe void ReleaseSpinBuffer(NativeStd.aba* buffer)
    {
        npz(buffer);
    }

    /// <summary>
    /// Casts the slot's target to the SpinButton control. A null target gives null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe WinHost.CSharp.SpinButton GetSpinButtonTarget(abc* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        return (WinHost.CSharp.SpinButton)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeSpinButtonHandle(abc* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Free();
        *(IntPtr*)holder = IntPtr.Zero;
    }

    /// <summary>
    /// GetSpinDisplayDelegate and GetSpinDisplayProxy read the same cell and apply the same cast,
    /// so both return the same delegate.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe WinHost.HostSpinDisplay.delegate_proxy_type GetSpinDisplayDelegate(abd* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        return (WinHost.HostSpinDisplay.delegate_proxy_type)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.HostSpinDisplay.delegate_proxy_type GetSpinDisplayProxy(abd* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        return (WinHost.HostSpinDisplay.delegate_proxy_type)handle.Target;
    }

    /// <summary>
    /// Points the delegate slot at the target and returns the holder. The cell must hold a handle
    /// from AllocSpinDisplayHandle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe abd* SetSpinDisplayProxyTarget(abd* holder, WinHost.HostSpinDisplay.delegate_proxy_type target)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Target = target;
        return holder;
    }

    /// <summary>
    /// Frees the delegate handle and zeroes the cell. A later Set or Get needs a fresh
    /// AllocSpinDisplayHandle first.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeSpinDisplayHandle(abd* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Free();
        *(IntPtr*)holder = IntPtr.Zero;
    }

    /// <summary>
    /// Creates the empty strong handle that SetSpinDisplayProxyTarget later fills.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe abd* AllocSpinDisplayHandle(abd* holder)
    {
        *(IntPtr*)holder = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return holder;
    }

    /// <summary>
    /// The old spin button is disposed only when it differs by reference from the new one and
    /// implements IDisposable. The handle is then retargeted.
    /// </summary>
    internal static unsafe void SetSpinButtonHandle(ProxyAay* holder, WinHost.CSharp.SpinButton newButton)
    {
        WinHost.CSharp.SpinButton current = GetSpinButtonTarget((abc*)holder);
        if (!ReferenceEquals(current, newButton))
        {
            if (current != null)
            {
                IDisposable disposable = (object)current as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            SetSpinButtonHandleTarget((abc*)holder, newButton);
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe abc* SetSpinButtonHandleTarget(abc* holder, WinHost.CSharp.SpinButton target)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Target = target;
        return holder;
    }

    /// <summary>
    /// non receives the option by value. The three-argument form also passes another spin display.
    /// </summary>
    internal static unsafe void ApplySpinDisplayOption(WinHost.HostSpinDisplay* display, HostOnly* option)
    {
        non(display, *option);
    }

    internal static unsafe void ApplySpinDisplayOptionTo(WinHost.HostSpinDisplay* display, HostOnly* option, WinHost.HostSpinDisplay* other)
    {
        non(display, *option, other);
    }

    /// <summary>
    /// gco becomes gcq with the value-8 bit set.
    /// </summary>
    internal static void EnableFindOptionGco()
    {
        gco = gcq | (DtFindOptions)8;
    }

    /// <summary>
    /// Registers nrg's address with _atexit_m so that nrg runs during process shutdown.
    /// </summary>
    internal static unsafe void RegisterReleaseAtExit()
    {
        _atexit_m((delegate*<void>)&nrg);
    }

    /// <summary>
    /// Returns qro's result for the radio box, which SetRadioButtonEnabled also uses in its index
    /// arithmetic.
    /// </summary>
    internal static unsafe int GetRadioBoxCount(WinHost.abi* radioBox)
    {
        return qro((RadioBoxDisplay*)radioBox);
    }

    /// <summary>
    /// qtq records the index, and then qtx runs on the DisplayBox view of the same radio box.
    /// </summary>
    internal static unsafe void SetRadioBoxSelection(WinHost.abi* radioBox, int index)
    {
        qtq((RadioBoxDisplay*)radioBox, index);
        qtx((DisplayBox*)radioBox);
    }

    /// <summary>
    /// The native state is updated first through qtp, and the flag is then mirrored onto the WPF
    /// button.
    /// </summary>
    internal static unsafe void SetRadioButtonEnabled(WinHost.abi* radioBox, int index, [MarshalAs(UnmanagedType.U1)] bool enable)
    {
        qtp((RadioBoxDisplay*)radioBox, index, enable);
        // GetRadioBoxButton is asked for the item at index minus the count from qro.
        int count = qro((RadioBoxDisplay*)radioBox);
        WinHost.CancellableRadioButton button = GetRadioBoxButton(radioBox, index - count) as WinHost.CancellableRadioButton;
        // When GetRadioBoxButton returns null or something other than a CancellableRadioButton, only the native
        // state changes.
        if (button != null)
        {
            button.IsEnabled = enable;
        }
    }

    /// <summary>
    /// The new pointer is stored before the old object is torn down, so the cell never holds a
    /// pointer to freed memory. The previous object, if any, goes through qti and is then deleted
    /// with the size 8. A null previous pointer skips the teardown.
    /// </summary>
    internal static unsafe void ReplaceBusyPointer(NativeStd.abn* holder, Busy* busy)
    {
        Busy* previous = *(Busy**)holder;
        *(Busy**)holder = busy;
        if (previous != null)
        {
            qti(previous);
            @delete(previous, 8UL);
        }
    }

    /// <summary>
    /// Tears down and deletes the held Busy object in the same way as ReplaceBusyPointer. A null
    /// cell does nothing.
    /// </summary>
    internal static unsafe void ReleaseBusyPointer(NativeStd.abn* holder)
    {
        Busy* busy = *(Busy**)holder;
        if (busy != null)
        {
            qti(busy);
            @delete(busy, 8UL);
        }
    }

    /// <summary>
    /// Per-item paint hook for radio boxes. Nothing is drawn and none of the arguments is read.
    /// </summary>
    internal static unsafe void RadioBoxPaint(WinHost.abi* radioBox, DisplayContext* context, fv origin, GCanvas* canvas, fw* area, int index, [MarshalAs(UnmanagedType.U1)] bool selected, [MarshalAs(UnmanagedType.U1)] bool focused)
    {
    }

    /// <summary>
    /// Radio boxes are always reported as enabled, and their initialisation does no work.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsRadioBoxEnabled(WinHost.abi* radioBox)
    {
        return true;
    }

    internal static unsafe void RadioBoxBeginInit(WinHost.abi* radioBox)
    {
    }

    /// <summary>
    /// Per-item paint hook for check boxes, empty like the radio-box one.
    /// </summary>
    internal static unsafe void CheckBoxPaint(WinHost.abj* checkBox, DisplayContext* context, fv origin, GCanvas* canvas, fw* area, int index, [MarshalAs(UnmanagedType.U1)] bool selected, [MarshalAs(UnmanagedType.U1)] bool focused)
    {
    }

    /// <summary>
    /// Check boxes are always reported as enabled, and their initialisation does no work.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsCheckBoxEnabled(WinHost.abj* checkBox)
    {
        return true;
    }

    internal static unsafe void CheckBoxBeginInit(WinHost.abj* checkBox)
    {
    }

    /// <summary>
    /// Both accessors read the same cell and cast to the radio box's delegate type, so they return
    /// the same object.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe WinHost.abi.delegate_proxy_type GetRadioBoxDelegate(abt* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        return (WinHost.abi.delegate_proxy_type)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.abi.delegate_proxy_type GetRadioBoxProxy(abt* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        return (WinHost.abi.delegate_proxy_type)handle.Target;
    }

    /// <summary>
    /// Retargets the radio-box delegate handle and returns the holder. It needs a handle from
    /// AllocRadioBoxHandle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe abt* SetRadioBoxProxyTarget(abt* holder, WinHost.abi.delegate_proxy_type target)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Target = target;
        return holder;
    }

    /// <summary>
    /// Releases the radio-box delegate handle and zeroes the cell.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeRadioBoxHandle(abt* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Free();
        *(IntPtr*)holder = IntPtr.Zero;
    }

    /// <summary>
    /// Both accessors read the same cell and cast to the check box's delegate type, so they return
    /// the same object.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe WinHost.abj.delegate_proxy_type GetCheckBoxDelegate(abu* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        return (WinHost.abj.delegate_proxy_type)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe WinHost.abj.delegate_proxy_type GetCheckBoxProxy(abu* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        return (WinHost.abj.delegate_proxy_type)handle.Target;
    }

    /// <summary>
    /// Retargets the check-box delegate handle and returns the holder. It needs a handle from
    /// AllocCheckBoxHandle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe abu* SetCheckBoxProxyTarget(abu* holder, WinHost.abj.delegate_proxy_type target)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Target = target;
        return holder;
    }

    /// <summary>
    /// Releases the check-box delegate handle and zeroes the cell.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeCheckBoxHandle(abu* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Free();
        *(IntPtr*)holder = IntPtr.Zero;
    }

    /// <summary>
    /// Casts the slot's target to Grid. A null target gives null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Grid GetGridTarget(abv* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        return (Grid)handle.Target;
    }

    /// <summary>
    /// Turns the input method on for the ToggleButton that raised the event, whether focus was
    /// gained or lost. Senders of other types are left alone.
    /// </summary>
    internal static unsafe void OnCheckBoxKeyboardFocusChanged(WinHost.abj* checkBox, object sender, KeyboardFocusChangedEventArgs args)
    {
        ToggleButton button = sender as ToggleButton;
        if (button != null)
        {
            InputMethod.SetIsInputMethodEnabled(button, true);
        }
    }

    /// <summary>
    /// Acts only when the control has just become enabled, qkh is true and qkg is false; then qle
    /// runs on the display. Disabling never reaches qle.
    /// </summary>
    internal static unsafe void OnCheckBoxIsEnabledChanged(WinHost.abj* checkBox, object sender, DependencyPropertyChangedEventArgs args)
    {
        if ((bool)args.NewValue && qkh((DisplayBox*)checkBox) && !qkg((DisplayBox*)checkBox))
        {
            qle((DisplayBox*)checkBox);
        }
    }

    /// <summary>
    /// qmb gets the size through the ControlDisplay view, and then nwp runs for the check box.
    /// </summary>
    internal static unsafe void SetCheckBoxControlSize(WinHost.abj* checkBox, eControlSize size)
    {
        qmb((ControlDisplay*)checkBox, size);
        nwp(checkBox);
    }

    /// <summary>
    /// qri runs on the CheckBoxDisplay view, and then nwk runs on the host check box.
    /// </summary>
    internal static unsafe void RefreshCheckBox(WinHost.abj* checkBox)
    {
        qri((CheckBoxDisplay*)checkBox);
        nwk(checkBox);
    }

    /// <summary>
    /// Same handler as the check-box one: the input method is turned on for any ToggleButton
    /// sender.
    /// </summary>
    internal static unsafe void OnRadioBoxKeyboardFocusChanged(WinHost.abi* radioBox, object sender, KeyboardFocusChangedEventArgs args)
    {
        ToggleButton button = sender as ToggleButton;
        if (button != null)
        {
            InputMethod.SetIsInputMethodEnabled(button, true);
        }
    }

    /// <summary>
    /// Same condition as the check-box handler: newly enabled, qkh true and qkg false, and then qle
    /// runs.
    /// </summary>
    internal static unsafe void OnRadioBoxIsEnabledChanged(WinHost.abi* radioBox, object sender, DependencyPropertyChangedEventArgs args)
    {
        if ((bool)args.NewValue && qkh((DisplayBox*)radioBox) && !qkg((DisplayBox*)radioBox))
        {
            qle((DisplayBox*)radioBox);
        }
    }

    /// <summary>
    /// The radio-box size change follows the check-box order, with nwz as the host step.
    /// </summary>
    internal static unsafe void SetRadioBoxControlSize(WinHost.abi* radioBox, eControlSize size)
    {
        qmb((ControlDisplay*)radioBox, size);
        nwz(radioBox);
    }

    /// <summary>
    /// qrs runs on the RadioBoxDisplay view, and then nwu runs on the host radio box.
    /// </summary>
    internal static unsafe void RefreshRadioBox(WinHost.abi* radioBox)
    {
        qrs((RadioBoxDisplay*)radioBox);
        nwu(radioBox);
    }

    /// <summary>
    /// Reads the abw storage as an abz and delegates to ReleaseStorageBuffer.
    /// </summary>
    internal static unsafe void ReleaseStorageBufferAbw(NativeStd.abw* storage)
    {
        ReleaseStorageBuffer((NativeStd.abz*)storage);
    }

    /// <summary>
    /// nxo receives the same address twice, read once as an acb and once as an acc.
    /// </summary>
    internal static unsafe void ReleaseStorageBuffer(NativeStd.abz* storage)
    {
        nxo((NativeStd.acb*)storage, (NativeStd.acc*)storage);
    }

    /// <summary>
    /// Casts the slot's target to Border. A null target gives null.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Border GetBorderTarget(acd* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        return (Border)handle.Target;
    }

    /// <summary>
    /// Frees the Border handle and zeroes the cell.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeBorderHandle(acd* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Free();
        *(IntPtr*)holder = IntPtr.Zero;
    }

    /// <summary>
    /// Frees the Grid handle and zeroes the cell.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeGridHandle(abv* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Free();
        *(IntPtr*)holder = IntPtr.Zero;
    }

    /// <summary>
    /// Returns the same constant whatever the storage holds.
    /// </summary>
    internal static unsafe ulong GetStorageMaxSize(NativeStd.abz* storage)
    {
        return 461168601842738790UL;
    }

    /// <summary>
    /// The old Border is disposed only if it differs by reference from the new one and implements
    /// IDisposable. The existing handle is then retargeted.
    /// </summary>
    internal static unsafe void SetBorderHandle(ProxyAca* holder, Border newBorder)
    {
        Border current = GetBorderTarget((acd*)holder);
        if (!ReferenceEquals(current, newBorder))
        {
            if (current != null)
            {
                IDisposable disposable = (object)current as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            SetBorderHandleTarget((acd*)holder, newBorder);
        }
    }

    /// <summary>
    /// Points the Border slot's existing handle at the target and returns the holder.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe acd* SetBorderHandleTarget(acd* holder, Border target)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Target = target;
        return holder;
    }

    /// <summary>
    /// nyn receives the check-box option by value. The second form also passes a target
    /// CheckBoxDisplay.
    /// </summary>
    internal static unsafe void ApplyCheckBoxOption(WinHost.abj* checkBox, HostOnly* option)
    {
        nyn(checkBox, *option);
    }

    internal static unsafe void ApplyCheckBoxOptionTo(WinHost.abj* checkBox, HostOnly* option, CheckBoxDisplay* target)
    {
        nyn(checkBox, *option, target);
    }

    /// <summary>
    /// nyo receives the radio-box option by value. The second form also passes a target
    /// RadioBoxDisplay.
    /// </summary>
    internal static unsafe void ApplyRadioBoxOption(WinHost.abi* radioBox, HostOnly* option)
    {
        nyo(radioBox, *option);
    }

    internal static unsafe void ApplyRadioBoxOptionTo(WinHost.abi* radioBox, HostOnly* option, RadioBoxDisplay* target)
    {
        nyo(radioBox, *option, target);
    }

    /// <summary>
    /// Copies only the pointer value, so both cells then refer to the same object and nothing is
    /// duplicated.
    /// </summary>
    internal static unsafe void CopyStdPointer(NativeStd.acg** target, NativeStd.acg** source)
    {
        *target = *source;
    }

    /// <summary>
    /// Passes the pointer and the constant 40 to iin. The allocator argument is not consulted.
    /// </summary>
    internal static unsafe void DeallocateStdBuffer(NativeStd.acc* allocator, NativeStd.acg* pointer)
    {
        iin(pointer, 40UL);
    }

    /// <summary>
    /// Creates the empty strong handle for the radio-box delegate slot.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe abt* AllocRadioBoxHandle(abt* holder)
    {
        *(IntPtr*)holder = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return holder;
    }

    /// <summary>
    /// Creates the empty strong handle for the check-box delegate slot.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe abu* AllocCheckBoxHandle(abu* holder)
    {
        *(IntPtr*)holder = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return holder;
    }

    /// <summary>
    /// Writes nyy's result into the first 8 bytes of the storage. nyy receives the same address
    /// read as an acc.
    /// </summary>
    internal static unsafe void SetStorageValue(NativeStd.abz* storage)
    {
        *(long*)storage = nyy((NativeStd.acc*)storage);
    }

    /// <summary>
    /// Swaps the held Grid using the same rules as SetBorderHandle: a reference check, disposal
    /// only if IDisposable, then a retarget.
    /// </summary>
    internal static unsafe void SetGridHandle(ProxyAbq* holder, Grid newGrid)
    {
        Grid current = GetGridTarget((abv*)holder);
        if (!ReferenceEquals(current, newGrid))
        {
            if (current != null)
            {
                IDisposable disposable = (object)current as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            SetGridHandleTarget((abv*)holder, newGrid);
        }
    }

    /// <summary>
    /// Points the Grid slot's existing handle at the target and returns the holder.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe abv* SetGridHandleTarget(abv* holder, Grid target)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Target = target;
        return holder;
    }

    /// <summary>
    /// Behaves identically to CopyStdPointer.
    /// </summary>
    internal static unsafe void CopyStdPointerAlt(NativeStd.acg** target, NativeStd.acg** source)
    {
        *target = *source;
    }

    /// <summary>
    /// gug becomes gui with the value-8 bit set.
    /// </summary>
    internal static void EnableFindOptionGug()
    {
        gug = gui | (DtFindOptions)8;
    }

    /// <summary>
    /// Registers nzs with _atexit_m so that it runs at process exit.
    /// </summary>
    internal static unsafe void RegisterReleaseAtExitAlt()
    {
        _atexit_m((delegate*<void>)&nzs);
    }

    /// <summary>
    /// Shows the tooltip only when both qhn and qay return false for the text. nzx then receives
    /// the object from nzy together with the window, the boundary and the text.
    /// </summary>
    internal static unsafe void ShowToolTipIfValid(WinHost.HostServices* services, DisplayWindow* dw, fw* boundary, JString* text)
    {
        if (!qhn(text) && !qay(text))
        {
            nzx(nzy(), dw, boundary, text);
        }
    }

    /// <summary>
    /// Calls oaa, which takes no arguments.
    /// </summary>
    internal static unsafe void ResetHostServices(WinHost.HostServices* services)
    {
        oaa();
    }

    /// <summary>
    /// Passes the point on to oab unchanged.
    /// </summary>
    internal static void NotifyToolTipPoint(fv gPt)
    {
        oab(gPt);
    }

    /// <summary>
    /// Acts only on a tooltip that exists, is open and is visible, so repeated calls do nothing.
    /// The visibility is set to Hidden before IsOpen is cleared.
    /// </summary>
    internal static unsafe void HideToolTip(ToolTipTimer* timer, JString* reason)
    {
        ToolTip toolTip = GetToolTipTimerToolTip(timer);
        if (toolTip != null && toolTip.IsOpen && toolTip.IsVisible)
        {
            toolTip.Visibility = Visibility.Hidden;
            toolTip.IsOpen = false;
        }
    }

    /// <summary>
    /// WindowFromPoint returns null when no window lies under the screen point, and the method then
    /// returns null. Otherwise the WindowMgr singleton maps that window to a view, and the result
    /// is returned only if it is an AnalysisView.
    /// </summary>
    internal static unsafe WinHost.AnalysisView FindViewAtPoint(ToolTipTimer* timer, tagPOINT* pt)
    {
        HWND__* hwnd = WindowFromPoint(*pt);
        if (hwnd == null)
        {
            return null;
        }
        WinHost.WindowMgr windowMgr = WinHost.WindowMgr.Instance;
        return (object)windowMgr.viewFromHwnd((IntPtr)hwnd) as WinHost.AnalysisView;
    }

    /// <summary>
    /// Stores the new timer before tearing down the old one. The previous timer, if any, goes
    /// through oat and is then deleted with the size 88.
    /// </summary>
    internal static unsafe void ReplaceToolTipTimer(NativeStd.acs* holder, ToolTipTimer* timer)
    {
        ToolTipTimer* previous = *(ToolTipTimer**)holder;
        *(ToolTipTimer**)holder = timer;
        if (previous != null)
        {
            oat(previous);
            @delete(previous, 88UL);
        }
    }

    /// <summary>
    /// Both accessors read the same cell and cast to the timer's delegate type, so they return the
    /// same object.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe ToolTipTimer.delegate_proxy_type GetToolTipTimerDelegate(acu* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        return (ToolTipTimer.delegate_proxy_type)handle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe ToolTipTimer.delegate_proxy_type GetToolTipTimerProxy(acu* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        return (ToolTipTimer.delegate_proxy_type)handle.Target;
    }

    /// <summary>
    /// Retargets the timer delegate handle and returns the holder. It needs a handle from
    /// AllocToolTipTimerHandle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe acu* SetToolTipTimerProxyTarget(acu* holder, ToolTipTimer.delegate_proxy_type target)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Target = target;
        return holder;
    }

    /// <summary>
    /// Releases the timer delegate handle and zeroes the cell.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeToolTipTimerHandle(acu* holder)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)holder);
        handle.Free();
        *(IntPtr*)holder = IntPtr.Zero;
    }

    /// <summary>
    /// Creates the empty strong handle for the timer delegate slot.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe acu* AllocToolTipTimerHandle(acu* holder)
    {
        *(IntPtr*)holder = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return holder;
    }

    /// <summary>
    /// Passes the callback to obb.
    /// </summary>
    internal static unsafe void ReleaseTimerCallback(acv* callback)
    {
        obb(callback);
    }

    /// <summary>
    /// Nothing is released for the base callback type.
    /// </summary>
    internal static unsafe void DisposeTimerCallbackBase(TimerCallbackBase* callback)
    {
    }

    /// <summary>
    /// Clears the cell before calling obd, so a zero cell means no handle and a second call does
    /// nothing. For example, a cell holding 42 becomes 0 and obd(42) runs once.
    /// </summary>
    internal static unsafe void ReleaseTimerHandle(acw* holder)
    {
        ulong handle = *(ulong*)holder;
        if (handle != 0UL)
        {
            *(ulong*)holder = 0UL;
            obd(handle);
        }
    }

    /// <summary>
    /// gyd becomes gyf with the value-8 bit set.
    /// </summary>
    internal static void EnableFindOptionGyd()
    {
        gyd = gyf | (DtFindOptions)8;
    }

    /// <summary>
    /// Tree display initialisation does nothing, and the tree is always reported as enabled.
    /// </summary>
    internal static unsafe void TreeDisplayBeginInit(WinHost.HostTreeDisplay* display)
    {
    }

    internal static unsafe void TreeDisplayEndInit(WinHost.HostTreeDisplay* display)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTreeDisplayEnabled(WinHost.HostTreeDisplay* display)
    {
        return true;
    }

    /// <summary>
    /// Reads the pauser's first 8 bytes as a long and passes that value to ocx.
    /// </summary>
    internal static unsafe void PausePushWpfEvents(WinHost.HostTreeDisplay.PushPauseWPFEvents* pauser)
    {
        ocx(*(long*)pauser);
    }
}
