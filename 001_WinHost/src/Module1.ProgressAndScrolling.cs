/*
 * Links native window structures to managed WPF and WebView2 objects through GCHandle slots. Each
 * handle struct starts with an 8-byte slot that holds a GCHandle as an integer. An Alloc method
 * fills the slot with an empty normal handle, Store methods point it at an object, Get and Read
 * methods cast it back, and Free methods release it and zero the slot. Set methods build on these:
 * they compare the current target with the new one, dispose some old targets, then store. The rest
 * are the progress dialog's entries, Move methods that hand raw pointers between owner slots,
 * lifecycle hooks with fixed answers, forwarders to native helpers, and methods that OR the
 * Interprocess flag into stored find options.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using WinHost;

internal partial class Module1
{
	/// <summary>
	/// Moves ownership of a WPFPopupMenu pointer. It reads the pointer from _Right, zeroes _Right,
	/// and then writes the pointer into target, so only target holds it afterwards. Because the
	/// write comes last, passing the same slot as both arguments keeps the pointer: it is read,
	/// zeroed and written back.
	/// </summary>
	internal unsafe static NativeStd.hj* MoveHandleInto(NativeStd.hj* target, NativeStd.tn* _Right)
	{
		WPFPopupMenu* num = *(WPFPopupMenu**)_Right;
		*(long*)_Right = 0L;
		*(WPFPopupMenu**)target = num;
		return target;
	}

	/// <summary>
	/// The progress entries. The window's first 8 bytes are the GCHandle slot of its
	/// HostProgressBar: CreateProgressWindow fills it, the others reach the dialog through it, and
	/// ReleaseWindowState closes the dialog and frees it. Text arrives as null-terminated UTF-16;
	/// percentages as fractions from 0 to 1.
	/// </summary>
	internal unsafe static void CreateProgressWindow(ProgressWindow* window, [MarshalAs(UnmanagedType.U1)] bool includeTop)
	{
		SetProgressBarHandle(AllocProgressBarHandle((ProgressBarHandle*)window), new HostProgressBar(includeTop));
	}

	internal unsafe static void ShowProgressWindow(ProgressWindow* window)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).Show();
	}

	internal unsafe static void SetProgressTitle(ProgressWindow* window, char* text)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).setTitle(new string(text));
	}

	internal unsafe static void SetProgressMessage(ProgressWindow* window, char* text)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).setMessage(new string(text));
	}

	internal unsafe static void SetProgressCancelText(ProgressWindow* window, char* text)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).setCancelText(new string(text));
	}

	internal unsafe static void EnableProgressCancel(ProgressWindow* window, [MarshalAs(UnmanagedType.U1)] bool enabled)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).enableCancel(enabled);
	}

	internal unsafe static void SetProgressIndeterminate(ProgressWindow* window, [MarshalAs(UnmanagedType.U1)] bool isIndeterminate)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).setIndeterminate(isIndeterminate);
	}

	internal unsafe static void UpdateProgress(ProgressWindow* window, double percentDone)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).update(percentDone);
	}

	internal unsafe static void SetProgressTopTitle(ProgressWindow* window, char* text)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).setTopTitle(new string(text));
	}

	internal unsafe static void SetProgressTopMessage(ProgressWindow* window, char* text)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).setTopMessage(new string(text));
	}

	internal unsafe static void SetProgressTopCancelText(ProgressWindow* window, char* text)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).setTopCancelText(new string(text));
	}

	internal unsafe static void EnableProgressTopCancel(ProgressWindow* window, [MarshalAs(UnmanagedType.U1)] bool enabled)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).enableTopCancel(enabled);
	}

	internal unsafe static void SetProgressTopIndeterminate(ProgressWindow* window, [MarshalAs(UnmanagedType.U1)] bool isIndeterminate)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).setTopIndeterminate(isIndeterminate);
	}

	internal unsafe static void UpdateProgressTop(ProgressWindow* window, double percentDone)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).topUpdate(percentDone);
	}

	/// <summary>
	/// With confirm set, closing from the 'X' asks for a cancel and leaves the dialog open; a close
	/// marked as the user's cancels the whole process.
	/// </summary>
	internal unsafe static void SetProgressConfirmCancel(ProgressWindow* window, [MarshalAs(UnmanagedType.U1)] bool confirm)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).setConfirmCancel(confirm);
	}

	internal unsafe static void SetProgressUserClosed(ProgressWindow* window, [MarshalAs(UnmanagedType.U1)] bool userClosed)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).setUserClosed(userClosed);
	}

	/// <summary>
	/// True once the main row's Cancel has been clicked, until ResetWindowState.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsCancelled(ProgressWindow* window)
	{
		return GetProgressBarFromHandle((ProgressBarHandle*)window).cancelClicked();
	}

	/// <summary>
	/// Closes the dialog and frees its slot. The confirm setting is cleared first, so this close is
	/// not turned into a cancel request that keeps the dialog open.
	/// </summary>
	internal unsafe static void ReleaseWindowState(ProgressWindow* window)
	{
		HostProgressBar progressBar = GetProgressBarFromHandle((ProgressBarHandle*)window);
		progressBar.setConfirmCancel(false);
		progressBar.Close();
		progressBar.Dispose();
		FreeProgressBarHandle((ProgressBarHandle*)window);
	}

	/// <summary>
	/// Clears both cancel flags, so the dialog can be dismissed without counting as a cancel.
	/// </summary>
	internal unsafe static void ResetWindowState(ProgressWindow* window)
	{
		GetProgressBarFromHandle((ProgressBarHandle*)window).resetCancel();
	}

	/// <summary>
	/// True while a cancel of the whole process waits for the engine: the top row's Cancel was
	/// clicked, or the dialog was closed as a cancel, until ResetWindowState.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasPendingUpdate(ProgressWindow* window)
	{
		return GetProgressBarFromHandle((ProgressBarHandle*)window).topCancelClicked();
	}

	/// <summary>
	/// Reads the slot's first 8 bytes as the IntPtr of a GCHandle and casts its target to
	/// HostProgressBar. An empty target gives null. A target of another type throws
	/// InvalidCastException, and a zeroed slot makes FromIntPtr throw.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static HostProgressBar GetProgressBarFromHandle(ProgressBarHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (HostProgressBar)gCHandle.Target;
	}

	/// <summary>
	/// Reads the same slot in the same way as GetProgressBarFromHandle and gives the same result.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static HostProgressBar ReadProgressBarHandle(ProgressBarHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (HostProgressBar)gCHandle.Target;
	}

	/// <summary>
	/// Points the existing GCHandle at value instead of allocating a new one, so the integer in the
	/// slot does not change. The handle keeps value reachable by the collector until
	/// FreeProgressBarHandle runs. Returns the handle pointer itself.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static ProgressBarHandle* SetProgressBarHandle(ProgressBarHandle* handle, HostProgressBar value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	/// <summary>
	/// Frees the GCHandle so its target can be collected, then writes zero into the slot. After
	/// this only AllocProgressBarHandle can make the slot usable again, because FromIntPtr rejects
	/// a zero pointer.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeProgressBarHandle(ProgressBarHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Allocates a normal GCHandle with a null target and stores its integer form in the slot; a
	/// later Store call supplies the object. Any earlier value in the slot is overwritten without
	/// being read.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static ProgressBarHandle* AllocProgressBarHandle(ProgressBarHandle* handle)
	{
		*(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
		return handle;
	}

	/// <summary>
	/// ORs the Interprocess flag into enn and stores the result in enl, leaving enn unchanged.
	/// Calling it again gives the same value.
	/// </summary>
	internal static void ApplyFindOptionsFlag()
	{
		enl = (enn | DtFindOptions.Interprocess);
	}

	/// <summary>
	/// Always reports the owner as attached.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsOwnerDetached(HostControlOwner* owner)
	{
		return false;
	}

	/// <summary>
	/// Neither hook does anything with scrollable, so creation and disposal add no steps of their
	/// own.
	/// </summary>
	internal unsafe static void ScrollableInitialize(WPFScrollable* scrollable)
	{
	}

	internal unsafe static void ScrollableDispose(WPFScrollable* scrollable)
	{
	}

	internal unsafe static HostScrollableBase* CreateHostScrollable(HostServices* services, Scrollable* scrollable)
	{
		WPFScrollable* ptr = (WPFScrollable*)@new(96uL);
		bool constructed = false;
		WPFScrollable* ptr2;
		try
		{
			// If @new returned null, lyn is skipped and the method returns null.
			if (ptr != null)
			{
				ptr2 = lyn(ptr, scrollable);
			}
			else
			{
				ptr2 = null;
			}
			// Set only after lyn returns, so an exception from lyn leaves it false.
			constructed = true;
		}
		finally
		{
			// When lyn threw, the 96 bytes are deleted and the exception propagates. On success
			// the memory stays with the returned object.
			if (!constructed)
			{
				delete(ptr, 96uL);
			}
		}
		return (HostScrollableBase*)ptr2;
	}

	/// <summary>
	/// Does nothing with scrollable.
	/// </summary>
	internal unsafe static void DestroyHostScrollable(HostScrollableBase* scrollable)
	{
	}

	/// <summary>
	/// Gets the AnalysisView through GetScrollableAnalysisView. When a view exists and textFocusCommit returns false, the
	/// event is marked handled so the mouse-down goes no further along the WPF route. With no view,
	/// or when the commit succeeds, the event continues normally.
	/// </summary>
	internal unsafe static void HandleScrollableMouseDown(WPFScrollable* scrollable, object sender, MouseButtonEventArgs e)
	{
		AnalysisView analysisView = GetScrollableAnalysisView(scrollable);
		if (analysisView != null && !analysisView.textFocusCommit())
		{
			e.Handled = true;
		}
	}

	/// <summary>
	/// Returns the target of the slot's GCHandle cast to the scrollable proxy delegate type, with
	/// the same null and cast behaviour as the other Get methods.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static WPFScrollable.delegate_proxy_type GetScrollableProxy(ScrollableProxyHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (WPFScrollable.delegate_proxy_type)gCHandle.Target;
	}

	/// <summary>
	/// Identical to GetScrollableProxy.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static WPFScrollable.delegate_proxy_type ReadScrollableProxy(ScrollableProxyHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (WPFScrollable.delegate_proxy_type)gCHandle.Target;
	}

	/// <summary>
	/// Points the existing handle at value, so the delegate stays reachable until
	/// FreeScrollableProxy runs.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ScrollableProxyHandle* SetScrollableProxy(ScrollableProxyHandle* handle, WPFScrollable.delegate_proxy_type value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	/// <summary>
	/// Frees the proxy's GCHandle and zeroes the slot; the slot needs AllocScrollableProxy before
	/// it can be used again.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeScrollableProxy(ScrollableProxyHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Creates an empty normal handle for SetScrollableProxy to fill.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static ScrollableProxyHandle* AllocScrollableProxy(ScrollableProxyHandle* handle)
	{
		*(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
		return handle;
	}

	/// <summary>
	/// Returns the HostControlCanvas held by the slot's GCHandle, or null when no object has been
	/// stored yet.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static HostControlCanvas GetHostControlCanvas(HostCanvasHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (HostControlCanvas)gCHandle.Target;
	}

	/// <summary>
	/// Releases the canvas handle and zeroes the slot, so the canvas can be collected once nothing
	/// else refers to it.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeHostControlCanvas(HostCanvasHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Casts the slot's GCHandle target to ScrollInfoPanel.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static WinHost.CSharp.ScrollInfoPanel GetScrollInfoPanel(ScrollInfoPanelHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (WinHost.CSharp.ScrollInfoPanel)gCHandle.Target;
	}

	/// <summary>
	/// Frees the panel's handle and zeroes the slot.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeScrollInfoPanel(ScrollInfoPanelHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Casts the slot's GCHandle target to ClickThruScrollViewer.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static ClickThruScrollViewer GetClickThruScrollViewer(ClickThruViewerHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (ClickThruScrollViewer)gCHandle.Target;
	}

	/// <summary>
	/// Frees the viewer's handle and zeroes the slot.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeClickThruScrollViewer(ClickThruViewerHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Frees a Canvas handle and zeroes the slot; the Canvas object itself is left as it is.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeCanvasHandle(CanvasHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Casts the slot's GCHandle target to WPFScrollableUpdater.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static WPFScrollableUpdater GetScrollableUpdater(ScrollableUpdaterHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (WPFScrollableUpdater)gCHandle.Target;
	}

	/// <summary>
	/// Frees the updater's handle and zeroes the slot.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeScrollableUpdater(ScrollableUpdaterHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Stores _new_ptr only when it is a different reference from the current canvas, so setting
	/// the same object twice does nothing. The second read of the current canvas discards its
	/// result, and nothing is disposed before the store.
	/// </summary>
	internal unsafe static void SetHostControlCanvas(msclr.ProxyUa* proxy, HostControlCanvas _new_ptr)
	{
		if (GetHostControlCanvas((HostCanvasHandle*)proxy) != _new_ptr)
		{
			GetHostControlCanvas((HostCanvasHandle*)proxy);
			StoreHostControlCanvas((HostCanvasHandle*)proxy, _new_ptr);
		}
	}

	/// <summary>
	/// When the panel changes, the old panel is disposed first if it implements IDisposable, and
	/// then _new_ptr is stored. Passing null disposes the current panel and leaves the handle's
	/// target empty. Passing the current panel again does nothing.
	/// </summary>
	internal unsafe static void SetScrollInfoPanel(msclr.ProxyPn* proxy, WinHost.CSharp.ScrollInfoPanel _new_ptr)
	{
		if (GetScrollInfoPanel((ScrollInfoPanelHandle*)proxy) != _new_ptr)
		{
			if (GetScrollInfoPanel((ScrollInfoPanelHandle*)proxy) != null)
			{
				IDisposable obj = GetScrollInfoPanel((ScrollInfoPanelHandle*)proxy) as IDisposable;
				if (obj != null)
				{
					obj.Dispose();
				}
			}
			StoreScrollInfoPanel((ScrollInfoPanelHandle*)proxy, _new_ptr);
		}
	}

	/// <summary>
	/// Replaces the viewer only when the reference differs. The extra read discards its result and
	/// nothing is disposed.
	/// </summary>
	internal unsafe static void SetClickThruScrollViewer(msclr.ProxyPo* proxy, ClickThruScrollViewer _new_ptr)
	{
		if (GetClickThruScrollViewer((ClickThruViewerHandle*)proxy) != _new_ptr)
		{
			GetClickThruScrollViewer((ClickThruViewerHandle*)proxy);
			StoreClickThruScrollViewer((ClickThruViewerHandle*)proxy, _new_ptr);
		}
	}

	/// <summary>
	/// Same order as SetScrollInfoPanel: the old canvas is disposed first if it implements
	/// IDisposable, then the new one is stored. The as-cast gives null for a canvas that does not
	/// implement IDisposable, so that case skips disposal.
	/// </summary>
	internal unsafe static void SetCanvas(msclr.ProxyPp* proxy, Canvas _new_ptr)
	{
		if (GetCanvasFromHandle((CanvasHandle*)proxy) != _new_ptr)
		{
			if (GetCanvasFromHandle((CanvasHandle*)proxy) != null)
			{
				IDisposable obj = GetCanvasFromHandle((CanvasHandle*)proxy) as IDisposable;
				if (obj != null)
				{
					obj.Dispose();
				}
			}
			StoreCanvas((CanvasHandle*)proxy, _new_ptr);
		}
	}

	/// <summary>
	/// Replaces the updater only when the reference differs. The extra read discards its result and
	/// the old updater is not disposed.
	/// </summary>
	internal unsafe static void SetScrollableUpdater(msclr.ProxyUb* proxy, WPFScrollableUpdater _new_ptr)
	{
		if (GetScrollableUpdater((ScrollableUpdaterHandle*)proxy) != _new_ptr)
		{
			GetScrollableUpdater((ScrollableUpdaterHandle*)proxy);
			StoreScrollableUpdater((ScrollableUpdaterHandle*)proxy, _new_ptr);
		}
	}

	/// <summary>
	/// Each Store method points the slot's existing GCHandle at the new value and returns the
	/// handle pointer. The slot must already hold a live handle, and the integer in it stays the
	/// same.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static HostCanvasHandle* StoreHostControlCanvas(HostCanvasHandle* handle, HostControlCanvas value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ScrollInfoPanelHandle* StoreScrollInfoPanel(ScrollInfoPanelHandle* handle, WinHost.CSharp.ScrollInfoPanel value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static ClickThruViewerHandle* StoreClickThruScrollViewer(ClickThruViewerHandle* handle, ClickThruScrollViewer value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static CanvasHandle* StoreCanvas(CanvasHandle* handle, Canvas value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static ScrollableUpdaterHandle* StoreScrollableUpdater(ScrollableUpdaterHandle* handle, WPFScrollableUpdater value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	/// <summary>
	/// Reinterprets services as IHostServices and passes it to qjs.
	/// </summary>
	internal unsafe static void InitHostServices(HostServices* services)
	{
		qjs((IHostServices*)services);
	}

	/// <summary>
	/// Same pattern as ApplyFindOptionsFlag: epw receives epy with Interprocess ORed in, and
	/// repeated calls give the same result.
	/// </summary>
	internal static void ApplyDefaultFindOptions()
	{
		epw = (epy | DtFindOptions.Interprocess);
	}

	/// <summary>
	/// Returns false without rendering when wc is null. Otherwise it treats wc as a WPFWContext,
	/// passes bounds and fs on unchanged, and returns mcn's result.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryRenderWContext(HostServices* services, WContext* wc, fw* bounds, FileSpec* fs)
	{
		if (wc != null)
		{
			return mcn((WPFWContext*)wc, bounds, fs);
		}
		return false;
	}

	/// <summary>
	/// Casts the slot's GCHandle target to BitmapEncoder.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static BitmapEncoder GetBitmapEncoder(BitmapEncoderHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (BitmapEncoder)gCHandle.Target;
	}

	/// <summary>
	/// Same read as GetBitmapEncoder.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static BitmapEncoder ReadBitmapEncoder(BitmapEncoderHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (BitmapEncoder)gCHandle.Target;
	}

	/// <summary>
	/// Points the handle at the encoder, which keeps it reachable until FreeBitmapEncoder runs.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static BitmapEncoderHandle* StoreBitmapEncoder(BitmapEncoderHandle* handle, BitmapEncoder value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	/// <summary>
	/// Frees only the GCHandle and zeroes the slot; the encoder itself is not touched.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeBitmapEncoder(BitmapEncoderHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Starts the encoder slot with an empty normal handle, ready for StoreBitmapEncoder.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static BitmapEncoderHandle* AllocBitmapEncoder(BitmapEncoderHandle* handle)
	{
		*(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
		return handle;
	}

	/// <summary>
	/// Casts the slot's GCHandle target to GeneralTransform.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static GeneralTransform GetGeneralTransform(GeneralTransformHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (GeneralTransform)gCHandle.Target;
	}

	/// <summary>
	/// Frees the transform's handle and zeroes the slot.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeGeneralTransform(GeneralTransformHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Casts the slot's GCHandle target to RenderTargetBitmap.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static RenderTargetBitmap GetRenderTargetBitmap(RenderTargetBitmapHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (RenderTargetBitmap)gCHandle.Target;
	}

	/// <summary>
	/// Same read as GetRenderTargetBitmap.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static RenderTargetBitmap ReadRenderTargetBitmap(RenderTargetBitmapHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (RenderTargetBitmap)gCHandle.Target;
	}

	/// <summary>
	/// Frees the bitmap's handle and zeroes the slot.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeRenderTargetBitmap(RenderTargetBitmapHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Casts the slot's GCHandle target to Stream.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Stream GetStream(StreamHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (Stream)gCHandle.Target;
	}

	/// <summary>
	/// Keeps the stream reachable through the existing handle until FreeStream runs.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static StreamHandle* StoreStream(StreamHandle* handle, Stream value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	/// <summary>
	/// Releasing the handle does not close or dispose the stream; that is left to whoever holds it.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeStream(StreamHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Starts the stream slot with an empty normal handle.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static StreamHandle* AllocStream(StreamHandle* handle)
	{
		*(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
		return handle;
	}

	/// <summary>
	/// Casts the slot's GCHandle target to AnalysisView.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static AnalysisView GetAnalysisView(AnalysisViewHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (AnalysisView)gCHandle.Target;
	}

	/// <summary>
	/// Same read as GetAnalysisView.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static AnalysisView ReadAnalysisView(AnalysisViewHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (AnalysisView)gCHandle.Target;
	}

	/// <summary>
	/// Points the slot's handle at the view and returns the handle pointer.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static AnalysisViewHandle* StoreAnalysisView(AnalysisViewHandle* handle, AnalysisView value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	/// <summary>
	/// Stores ewm with Interprocess ORed in as ewk; ewm is not changed.
	/// </summary>
	internal static void ApplyEwmFindOptions()
	{
		ewk = (ewm | DtFindOptions.Interprocess);
	}

	/// <summary>
	/// Reinterprets the vector pointer and hands it to ClearStdVector.
	/// </summary>
	internal unsafe static void ResetStdVector(NativeStd.uz* vector)
	{
		ClearStdVector((NativeStd.vg*)vector);
	}

	/// <summary>
	/// Always ready; the start and stop hooks below do nothing with host.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsUiReady(DelegateHost* host)
	{
		return true;
	}

	internal unsafe static void OnUiStart(DelegateHost* host)
	{
	}

	internal unsafe static void OnUiStop(DelegateHost* host)
	{
	}

	/// <summary>
	/// Same fixed answer and empty hooks for DelegateHostB.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsUjReady(DelegateHostB* host)
	{
		return true;
	}

	internal unsafe static void OnUjStart(DelegateHostB* host)
	{
	}

	internal unsafe static void OnUjStop(DelegateHostB* host)
	{
	}

	/// <summary>
	/// Passes the same address to mhg under two pointer types.
	/// </summary>
	internal unsafe static void ClearStdVector(NativeStd.vg* vector)
	{
		mhg((NativeStd.vn*)vector, (NativeStd.vo*)vector);
	}

	/// <summary>
	/// Reinterprets the list block and passes it to mfl.
	/// </summary>
	internal unsafe static void ClearStdList(NativeStd.NativeBlock16D* list)
	{
		mfl((NativeStd.vh*)list);
	}

	/// <summary>
	/// Casts the slot's GCHandle target to the DelegateHost proxy delegate type.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static DelegateHost.delegate_proxy_type GetUiDelegateProxy(UiDelegateProxyHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (DelegateHost.delegate_proxy_type)gCHandle.Target;
	}

	/// <summary>
	/// Same read as GetUiDelegateProxy.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static DelegateHost.delegate_proxy_type ReadUiDelegateProxy(UiDelegateProxyHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (DelegateHost.delegate_proxy_type)gCHandle.Target;
	}

	/// <summary>
	/// Frees the delegate's handle and zeroes the slot, so the delegate can be collected.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeUiDelegateProxy(UiDelegateProxyHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Casts the slot's GCHandle target to the DelegateHostB proxy delegate type.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static DelegateHostB.delegate_proxy_type GetUjDelegateProxy(UjDelegateProxyHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (DelegateHostB.delegate_proxy_type)gCHandle.Target;
	}

	/// <summary>
	/// Same read as GetUjDelegateProxy.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static DelegateHostB.delegate_proxy_type ReadUjDelegateProxy(UjDelegateProxyHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (DelegateHostB.delegate_proxy_type)gCHandle.Target;
	}

	/// <summary>
	/// Frees the delegate's handle and zeroes the slot.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeUjDelegateProxy(UjDelegateProxyHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Casts the slot's GCHandle target to CoreWebView2EnvironmentOptions.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static CoreWebView2EnvironmentOptions GetEnvironmentOptions(EnvironmentOptionsHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (CoreWebView2EnvironmentOptions)gCHandle.Target;
	}

	/// <summary>
	/// Frees the options handle and zeroes the slot.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeEnvironmentOptions(EnvironmentOptionsHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// A pointer cast only, with no offset, so the base view starts at the same address.
	/// </summary>
	internal unsafe static NativeStd.vo* CastToStdVectorBase(NativeStd.vg* vector)
	{
		return (NativeStd.vo*)vector;
	}

	/// <summary>
	/// Moves the Top pointer: it reads _Right, zeroes _Right, then writes the pointer into target,
	/// which keeps the pointer even when both arguments are the same slot.
	/// </summary>
	internal unsafe static NativeStd.ii* MoveAssignTop(NativeStd.ii* target, NativeStd.ii* _Right)
	{
		Top* num = *(Top**)_Right;
		*(long*)_Right = 0L;
		*(Top**)target = num;
		return target;
	}

	/// <summary>
	/// Same move for a DirSpec pointer; afterwards only target refers to it.
	/// </summary>
	internal unsafe static NativeStd.gk* MoveAssignDirSpec(NativeStd.gk* target, NativeStd.gk* _Right)
	{
		DirSpec* ptr = *(DirSpec**)_Right;
		*(long*)_Right = 0L;
		*(DirSpec**)target = ptr;
		return target;
	}

	/// <summary>
	/// Both offset setters reinterpret their host as a DisplayBox and pass offset to qkr.
	/// </summary>
	internal unsafe static void SetUiOffset(DelegateHost* host, fv* offset)
	{
		qkr((DisplayBox*)host, offset);
	}

	internal unsafe static void SetUjOffset(DelegateHostB* host, fv* offset)
	{
		qkr((DisplayBox*)host, offset);
	}

	/// <summary>
	/// Treats the block as a JString and passes it to qas; ReleaseVqJString does the same for its
	/// own block type.
	/// </summary>
	internal unsafe static void ReleaseVpJString(WinHost.ad.__l5.DocumentBlock* block)
	{
		qas((JString*)block);
	}

	/// <summary>
	/// Reinterprets container and passes it to mil, the same call ClearStdWaPtr makes directly.
	/// </summary>
	internal unsafe static void ClearStdWa(NativeStd.ny* container)
	{
		mil((NativeStd.wa*)container);
	}

	internal unsafe static void ReleaseVqJString(WinHost.ac.__l5.CanvasBlock* block)
	{
		qas((JString*)block);
	}

	/// <summary>
	/// Reads the DelegateHost pointer from the owner's first 8 bytes. A null pointer makes the call
	/// a no-op. Otherwise mfr runs on the object while its memory is still valid, and then its 960
	/// bytes are deleted.
	/// </summary>
	internal unsafe static void DestroyStdVx(NativeStd.vx* owner)
	{
		DelegateHost* ptr = *(DelegateHost**)owner;
		if (ptr != null)
		{
			mfr(ptr);
			delete(ptr, 960uL);
		}
	}

	/// <summary>
	/// Same teardown for DelegateHostB: mgl runs first, then the 960 bytes are deleted.
	/// </summary>
	internal unsafe static void DestroyStdVz(NativeStd.vz* owner)
	{
		DelegateHostB* ptr = *(DelegateHostB**)owner;
		if (ptr != null)
		{
			mgl(ptr);
			delete(ptr, 960uL);
		}
	}

	internal unsafe static void ClearStdWaPtr(NativeStd.wa* container)
	{
		mil(container);
	}

	/// <summary>
	/// Each remaining Clear method forwards container unchanged to its own native helper.
	/// </summary>
	internal unsafe static void ClearStdWb(NativeStd.wb* container)
	{
		mim(container);
	}

	internal unsafe static void ClearStdWf(NativeStd.NativeBlock24V* container)
	{
		miv(container);
	}

	internal unsafe static void ClearStdWg(NativeStd.NativeBlock24U* container)
	{
		miw(container);
	}

	internal unsafe static void ClearStdWh(NativeStd.NativeBlock24T* container)
	{
		mix(container);
	}

	/// <summary>
	/// Both methods leave container untouched.
	/// </summary>
	internal unsafe static void NoOpStdVw(NativeStd.vw* container)
	{
	}

	internal unsafe static void NoOpStdVy(NativeStd.vy* container)
	{
	}

	/// <summary>
	/// Casts the slot's GCHandle target to WebView2CompositionControl.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static WebView2CompositionControl GetWebView2CompositionControl(CompositionControlHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (WebView2CompositionControl)gCHandle.Target;
	}

	/// <summary>
	/// Frees the control's handle and zeroes the slot without disposing the control.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeWebView2CompositionControl(CompositionControlHandle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Starts the UiDelegateProxyHandle slot with an empty normal handle for StoreUiDelegateProxy
	/// to fill.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static UiDelegateProxyHandle* AllocVjHandle(UiDelegateProxyHandle* handle)
	{
		*(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
		return handle;
	}

	/// <summary>
	/// Casts the slot's GCHandle target to WebView2.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static WebView2 GetWebView2(WebView2Handle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		return (WebView2)gCHandle.Target;
	}

	/// <summary>
	/// Frees the WebView2 handle and zeroes the slot; the control itself stays alive unless it was
	/// disposed elsewhere.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeWebView2(WebView2Handle* handle)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Free();
		*(long*)handle = 0L;
	}

	/// <summary>
	/// Starts the UjDelegateProxyHandle slot with an empty normal handle.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static UjDelegateProxyHandle* AllocVlHandle(UjDelegateProxyHandle* handle)
	{
		*(long*)handle = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
		return handle;
	}

	/// <summary>
	/// Returns at once when target and _Right are the same block, so miz never acts on the source
	/// before mjx reads it. Otherwise it runs miz on target, then mjx with both pointers, and
	/// returns target.
	/// </summary>
	internal unsafe static NativeStd.vg* AssignStdVector(NativeStd.vg* target, NativeStd.vg* _Right)
	{
		if (target == _Right)
		{
			return target;
		}
		miz(target);
		mjx(target, _Right);
		return target;
	}

	/// <summary>
	/// Overwrites only the first 8 bytes of vector with mjy's result for the same address; the
	/// other fields are left unchanged.
	/// </summary>
	internal unsafe static void ResetStdVectorPtr(NativeStd.vg* vector)
	{
		*(long*)vector = mjy((NativeStd.vo*)vector);
	}

	/// <summary>
	/// True while the handle has no target. A slot that has been freed throws in FromIntPtr instead
	/// of returning true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsCompositionControlNull(msclr.ProxyWd* proxy)
	{
		return GetWebView2CompositionControl((CompositionControlHandle*)proxy) == null;
	}

	/// <summary>
	/// True while the WebView2 handle has no target; this needs a live handle, as above.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsWebView2Null(msclr.ProxyWe* proxy)
	{
		return GetWebView2((WebView2Handle*)proxy) == null;
	}

	/// <summary>
	/// Points the UI delegate slot's handle at value, which keeps the delegate reachable for native
	/// callers.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static UiDelegateProxyHandle* StoreUiDelegateProxy(UiDelegateProxyHandle* handle, DelegateHost.delegate_proxy_type value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	/// <summary>
	/// Points the Uj delegate slot's handle at value, with the same effect.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static UjDelegateProxyHandle* StoreUjDelegateProxy(UjDelegateProxyHandle* handle, DelegateHostB.delegate_proxy_type value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	/// <summary>
	/// When the control changes, the old one is disposed through IDisposable before the new one is
	/// stored, so the slot never refers to an old control after replacement. The inner null check
	/// repeats the outer one, and passing the current control again does nothing.
	/// </summary>
	internal unsafe static void SetCompositionControl(msclr.ProxyWd* proxy, WebView2CompositionControl _new_ptr)
	{
		if (GetWebView2CompositionControl((CompositionControlHandle*)proxy) != _new_ptr)
		{
			if (GetWebView2CompositionControl((CompositionControlHandle*)proxy) != null)
			{
				WebView2CompositionControl webView2CompositionControl = GetWebView2CompositionControl((CompositionControlHandle*)proxy);
				if (webView2CompositionControl != null)
				{
					((IDisposable)webView2CompositionControl).Dispose();
				}
			}
			StoreCompositionControl((CompositionControlHandle*)proxy, _new_ptr);
		}
	}

	/// <summary>
	/// Same replace order for WebView2: dispose the old control, then store _new_ptr. Passing null
	/// disposes the current control and leaves the target empty.
	/// </summary>
	internal unsafe static void SetWebView2(msclr.ProxyWe* proxy, WebView2 _new_ptr)
	{
		if (GetWebView2((WebView2Handle*)proxy) != _new_ptr)
		{
			if (GetWebView2((WebView2Handle*)proxy) != null)
			{
				WebView2 webView = GetWebView2((WebView2Handle*)proxy);
				if (webView != null)
				{
					((IDisposable)webView).Dispose();
				}
			}
			StoreWebView2((WebView2Handle*)proxy, _new_ptr);
		}
	}

	/// <summary>
	/// Points the composition control handle at value without disposing anything.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static CompositionControlHandle* StoreCompositionControl(CompositionControlHandle* handle, WebView2CompositionControl value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	/// <summary>
	/// Points the WebView2 handle at value without disposing anything.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static WebView2Handle* StoreWebView2(WebView2Handle* handle, WebView2 value)
	{
		GCHandle gCHandle = GCHandle.FromIntPtr(new IntPtr(*(long*)handle));
		gCHandle.Target = value;
		return handle;
	}

	/// <summary>
	/// Passes the promise straight to qkc.
	/// </summary>
	internal unsafe static void ReleasePromise(Promise* _Obj)
	{
		qkc(_Obj);
	}

	internal unsafe static void CopyPromiseHandle(NativeStd.wt** _Obj, NativeStd.wt** source)
	{
		*(long*)_Obj = *(long*)source;
	}
}
