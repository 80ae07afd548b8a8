/*
 * Wraps native memory slots that each hold a GCHandle as a 64-bit integer, so native code can
 * reach WPF controls, WebView2 objects, bitmap encoders, streams and proxy delegates. The Allocate
 * methods store a strong handle with a null target, the Set methods retarget that handle without
 * changing the slot value, the Get methods cast the target back, and the Free methods release the
 * handle and zero the slot. A slot therefore goes through allocate, set and get, then free. The
 * Replace methods compare the current target by reference, dispose some old targets, and then
 * retarget the handle. Other members pass reinterpreted pointers to native routines, allocate
 * element blocks that are split at 4096 bytes between fkm and @new, and update button display
 * state before refreshing it.
 */
using nint = System.IntPtr;

internal partial class Module1
{
	/// <summary>
	/// Releases the handle in the NativeValley slot, which is the same slot layout that GetCanvas,
	/// SetCanvas and ReplaceCanvas use. Once the slot is zero, it converts back to an unallocated
	/// GCHandle, and reading or setting that handle's Target then throws, so no getter or setter
	/// may touch this slot until a new handle is stored.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeCanvasHandle(NativeValley* a)
	{
		// The native slot holds the GCHandle as a 64-bit integer; it is converted back into a
		// handle before use.
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		// After Free the handle value is invalid, so the slot is zeroed next and any later read
		// sees zero instead of a freed handle.
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Rebuilds the handle from the slot and casts its target. A handle whose target is null yields
	/// null, and a target of another type makes the cast throw InvalidCastException.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe WinHost.WPFScrollableUpdater GetScrollableUpdater(ScrollableUpdaterSlot* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (WinHost.WPFScrollableUpdater)gCHandle.Target;
	}

	/// <summary>
	/// Follows the same release pattern as FreeCanvasHandle: Free first, then zero the slot so that
	/// a stale handle value never stays behind.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeScrollableUpdater(ScrollableUpdaterSlot* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// The msclr.sm pointer is reinterpreted as a HostControlCanvasSlot, so it must point at a slot
	/// that already holds an allocated handle. Passing null for _new_ptr keeps the handle allocated
	/// but sets its target to null.
	/// </summary>
	internal static unsafe void ReplaceHostControlCanvas(msclr.sm* a, WinHost.HostControlCanvas _new_ptr)
	{
		// Replacing an object with the same reference does nothing, which keeps the current target
		// in place.
		if (GetHostControlCanvas((HostControlCanvasSlot*)a) != _new_ptr)
		{
			// The old target is fetched but not disposed, unlike ReplaceScrollInfoPanel and
			// ReplaceCanvas.
			GetHostControlCanvas((HostControlCanvasSlot*)a);
			SetHostControlCanvas((HostControlCanvasSlot*)a, _new_ptr);
		}
	}

	/// <summary>
	/// The getter runs up to three times on the same slot, and each call reads the handle again, so
	/// every call sees the same panel until SetScrollInfoPanel runs.
	/// </summary>
	internal static unsafe void ReplaceScrollInfoPanel(msclr.oh* a, WinHost.CSharp.ScrollInfoPanel _new_ptr)
	{
		if (GetScrollInfoPanel((ScrollInfoPanelSlot*)a) != _new_ptr)
		{
			// The old panel is disposed only when it implements IDisposable, and always before the
			// handle points at the new panel.
			if (GetScrollInfoPanel((ScrollInfoPanelSlot*)a) != null && (object)GetScrollInfoPanel((ScrollInfoPanelSlot*)a) is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
			// The handle is retargeted rather than reallocated, so the value in the native slot
			// stays the same.
			SetScrollInfoPanel((ScrollInfoPanelSlot*)a, _new_ptr);
		}
	}

	/// <summary>
	/// Compares by reference, like the other Replace methods, and leaves the old viewer undisposed.
	/// A null _new_ptr clears the target but keeps the handle allocated.
	/// </summary>
	internal static unsafe void ReplaceClickThruScrollViewer(msclr.oi* a, WinHost.ClickThruScrollViewer _new_ptr)
	{
		if (GetScrollViewer((ClickThruScrollViewerSlot*)a) != _new_ptr)
		{
			GetScrollViewer((ClickThruScrollViewerSlot*)a);
			SetClickThruScrollViewer((ClickThruScrollViewerSlot*)a, _new_ptr);
		}
	}

	/// <summary>
	/// Works on the same NativeValley slot that FreeCanvasHandle releases. Replacing a canvas with
	/// null disposes the old one when possible, but the handle stays allocated, so FreeCanvasHandle
	/// is still needed later.
	/// </summary>
	internal static unsafe void ReplaceCanvas(msclr.oj* a, System.Windows.Controls.Canvas _new_ptr)
	{
		if (GetCanvas((NativeValley*)a) != _new_ptr)
		{
			if (GetCanvas((NativeValley*)a) != null && (object)GetCanvas((NativeValley*)a) is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
			SetCanvas((NativeValley*)a, _new_ptr);
		}
	}

	internal static unsafe void ReplaceScrollableUpdater(msclr.sn* a, WinHost.WPFScrollableUpdater _new_ptr)
	{
		// Reference comparison; passing the current updater leaves the handle as it is.
		if (GetScrollableUpdater((ScrollableUpdaterSlot*)a) != _new_ptr)
		{
			GetScrollableUpdater((ScrollableUpdaterSlot*)a);
			// The slot value does not change, so every other reader of this slot gets the new
			// updater through GetScrollableUpdater.
			SetScrollableUpdater((ScrollableUpdaterSlot*)a, _new_ptr);
		}
	}

	/// <summary>
	/// Returns the slot pointer it was given, which lets a call chain straight into another slot
	/// operation.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe HostControlCanvasSlot* SetHostControlCanvas(HostControlCanvasSlot* a, WinHost.HostControlCanvas t)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		// Retargeting an existing handle needs the handle to have been allocated first; the slot
		// keeps the same value.
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// Uses the same retargeting pattern as SetHostControlCanvas. ReplaceScrollInfoPanel calls it
	/// after any disposal of the old panel.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe ScrollInfoPanelSlot* SetScrollInfoPanel(ScrollInfoPanelSlot* a, WinHost.CSharp.ScrollInfoPanel t)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// Retargets the handle in place. ReplaceClickThruScrollViewer calls it without disposing the
	/// previous viewer.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe ClickThruScrollViewerSlot* SetClickThruScrollViewer(ClickThruScrollViewerSlot* a, WinHost.ClickThruScrollViewer t)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// Setter for the canvas slot. ReplaceCanvas calls it after disposing the old canvas, and
	/// FreeCanvasHandle later releases the handle it updates.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe NativeValley* SetCanvas(NativeValley* a, System.Windows.Controls.Canvas t)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// Retargets the updater handle. Because the slot keeps its value, earlier copies of the slot
	/// pointer remain valid.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe ScrollableUpdaterSlot* SetScrollableUpdater(ScrollableUpdaterSlot* a, WinHost.WPFScrollableUpdater t)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// Reinterprets the HostServices pointer as an IHostServices pointer and hands it to kpn
	/// unchanged.
	/// </summary>
	internal static unsafe void ForwardToHostServices(WinHost.HostServices* a)
	{
		kpn((WinHost.IHostServices*)a);
	}

	/// <summary>
	/// Combines the flags in cec with DtFCHomeItems by bitwise OR and stores the result in cea.
	/// Calling it again gives the same result while cec is unchanged.
	/// </summary>
	internal static void SetDefaultFindOptions()
	{
		cea = cec | DtFindOptions.DtFCHomeItems;
	}

	/// <summary>
	/// The U1 return marshalling sends the bool to native callers as a single byte, 1 for true and
	/// 0 for false.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ProcessWebContextFile(WinHost.HostServices* a, WContext* wc, NativePoint16* bounds, FileSpec* fs)
	{
		// A null context is reported as failure without calling guw.
		if (wc == null)
		{
			return false;
		}
		// The context is reinterpreted as a WPFWContext, and bounds and fs pass through unchanged,
		// so guw's result becomes the method's result.
		return guw((WPFWContext*)wc, bounds, fs);
	}

	/// <summary>
	/// Has the same body as GetBitmapEncoderTarget. Both give null for an empty handle and throw
	/// for a target that is not a BitmapEncoder.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe System.Windows.Media.Imaging.BitmapEncoder GetBitmapEncoder(NativeHazel* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (System.Windows.Media.Imaging.BitmapEncoder)gCHandle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe System.Windows.Media.Imaging.BitmapEncoder GetBitmapEncoderTarget(NativeHazel* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (System.Windows.Media.Imaging.BitmapEncoder)gCHandle.Target;
	}

	/// <summary>
	/// Stores the encoder in the handle that AllocateBitmapEncoder created. The handle must be
	/// allocated before this runs.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe NativeHazel* SetBitmapEncoder(NativeHazel* a, System.Windows.Media.Imaging.BitmapEncoder t)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// After this call the slot is zero, so AllocateBitmapEncoder must run again before the slot
	/// can hold another encoder.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeBitmapEncoder(NativeHazel* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal static unsafe NativeHazel* AllocateBitmapEncoder(NativeHazel* a)
	{
		// The handle starts with a null target and is filled in later by the matching setter;
		// ownership passes to the native slot, which must be released with the matching Free
		// method.
		nint v = (nint)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)a = (long)v.ToPointer();
		// Returning the slot lets a caller write SetBitmapEncoder(AllocateBitmapEncoder(p),
		// encoder) as a single expression.
		return a;
	}

	/// <summary>
	/// Casts the handle target to GeneralTransform. A null target gives null.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe System.Windows.Media.GeneralTransform GetGeneralTransform(NativeFern* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (System.Windows.Media.GeneralTransform)gCHandle.Target;
	}

	/// <summary>
	/// Releases the transform handle and zeroes the slot, after which GetGeneralTransform must not
	/// be called on this slot.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe void FreeGeneralTransform(NativeFern* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Has the same body as GetRenderTargetBitmapTarget. Both read the NativeLagoon slot and cast
	/// its target to RenderTargetBitmap.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe System.Windows.Media.Imaging.RenderTargetBitmap GetRenderTargetBitmap(NativeLagoon* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (System.Windows.Media.Imaging.RenderTargetBitmap)gCHandle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe System.Windows.Media.Imaging.RenderTargetBitmap GetRenderTargetBitmapTarget(NativeLagoon* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (System.Windows.Media.Imaging.RenderTargetBitmap)gCHandle.Target;
	}

	/// <summary>
	/// Frees the bitmap handle and then clears the slot to zero.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe void FreeRenderTargetBitmap(NativeLagoon* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Casts the target to Stream. The handle only references the stream, so the stream is never
	/// disposed here.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe System.IO.Stream GetStream(NativeQuarry* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (System.IO.Stream)gCHandle.Target;
	}

	/// <summary>
	/// Retargets the stream handle in place, which leaves the slot value that native code holds
	/// unchanged.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe NativeQuarry* SetStream(NativeQuarry* a, System.IO.Stream t)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// Frees the handle and zeroes the slot. Releasing the handle does not close the stream it
	/// referenced.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeStream(NativeQuarry* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Uses the same allocation as AllocateBitmapEncoder: a normal, strong handle with a null
	/// target, stored as a 64-bit integer that the Get, Set and Free methods convert back.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal static unsafe NativeQuarry* AllocateStream(NativeQuarry* a)
	{
		nint v = (nint)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)a = (long)v.ToPointer();
		return a;
	}

	/// <summary>
	/// Treats the first 8 bytes of the block as a GPicture pointer, so the block layout must keep
	/// that pointer at offset zero.
	/// </summary>
	internal static unsafe void ReleasePicture(NativeLayouts.NativeBlock8_36* a)
	{
		// The first 8 bytes of the block hold the picture pointer; a null pointer means nothing to
		// release.
		GPicture* ptr = (GPicture*)(*(ulong*)a);
		if (ptr != null)
		{
			// kpr runs on the picture before its 80-byte block is deleted, so it must not be moved
			// after the delete.
			kpr(ptr);
			delete(ptr, 80uL);
		}
	}

	/// <summary>
	/// Has the same body as GetAnalysisViewTarget. Both read the NativeCookie slot and cast its
	/// target to AnalysisView.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe WinHost.AnalysisView GetAnalysisView(NativeCookie* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (WinHost.AnalysisView)gCHandle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe WinHost.AnalysisView GetAnalysisViewTarget(NativeCookie* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (WinHost.AnalysisView)gCHandle.Target;
	}

	/// <summary>
	/// Retargets the handle in the NativeCookie slot with the given view.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe NativeCookie* SetAnalysisView(NativeCookie* a, WinHost.AnalysisView t)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// Uses the same pattern as SetDefaultFindOptions: the flags in cjf are ORed with DtFCHomeItems
	/// and stored in cjd.
	/// </summary>
	internal static void SetSecondaryFindOptions()
	{
		cjd = cjf | DtFindOptions.DtFCHomeItems;
	}

	/// <summary>
	/// Reinterprets the tv pointer as a uk pointer for gys. No memory is read here.
	/// </summary>
	internal static unsafe void ForwardStdTvHandle(NativeLayouts.tv* a)
	{
		gys((NativeLayouts.uk*)a);
	}

	/// <summary>
	/// The body is empty, so calling it changes nothing about the display.
	/// </summary>
	internal static unsafe void NoOpWebPageDisplay(WinHost.HostWebPageDisplay* a)
	{
	}

	/// <summary>
	/// Returns true for any pointer, including null, and marshals that value as the single byte 1.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool AlwaysTrueWebPageDisplay(WinHost.HostWebPageDisplay* a)
	{
		return true;
	}

	/// <summary>
	/// The engine's web page box opens a page in its own window: the web address, or the HTML
	/// source when url is null. The HTML view opens once the dispatcher is idle.
	/// </summary>
	internal static unsafe void OpenWebPageWindow(WinHost.HostWebPageDisplay* a, char* url, char* htmlSource)
	{
		// Each char pointer is copied into a managed string up to its first null character. A null
		// pointer becomes a null string instead of being read. The navigator is created and
		// navigate is called in one expression, and no reference to it is kept.
		new WinHost.ManagedNavigator(a, url != null ? new string(url) : null, htmlSource != null ? new string(htmlSource) : null).navigate();
	}

	/// <summary>
	/// Reinterprets the wrapper pointer as a JString pointer and passes it to kgp.
	/// </summary>
	internal static unsafe void FreeJStringWrapper(WinHost.ac.__l5.tz* a)
	{
		kgp((JString*)a);
	}

	/// <summary>
	/// The display is handed to kqs as a DisplayBox pointer, with the offset block passed through
	/// unchanged.
	/// </summary>
	internal static unsafe void SetDisplayBoxOffset(WinHost.HostWebPageDisplay* a, NativeIndexBlock* offset)
	{
		kqs((DisplayBox*)a, offset);
	}

	/// <summary>
	/// Reinterprets the mr pointer as a ue pointer, so mr and ue blocks go through the same gzd
	/// routine that ReleaseStdUe uses.
	/// </summary>
	internal static unsafe void ReleaseStdMr(NativeLayouts.mr* a)
	{
		gzd((NativeLayouts.ue*)a);
	}

	internal static unsafe void ReleaseStdUe(NativeLayouts.ue* a)
	{
		gzd(a);
	}

	/// <summary>
	/// Forwards the uf block to gze without any cast.
	/// </summary>
	internal static unsafe void ReleaseStdUf(NativeLayouts.uf* a)
	{
		gze(a);
	}

	/// <summary>
	/// gzq also receives a stored non-zero word from ReleaseStdVw. Here it receives the block
	/// pointer itself.
	/// </summary>
	internal static unsafe void ReleaseStdUl(NativeLayouts.NativeBlock24_87* a)
	{
		gzq(a);
	}

	/// <summary>
	/// Passes the block pointer to gzr, which ReleaseStdVv also calls with the first word of its
	/// holder.
	/// </summary>
	internal static unsafe void ReleaseStdUm(NativeLayouts.NativeBlock24_86* a)
	{
		gzr(a);
	}

	/// <summary>
	/// Passes the block pointer to gzs, which ReleaseStdVu also calls with the first word of its
	/// holder.
	/// </summary>
	internal static unsafe void ReleaseStdUn(NativeLayouts.NativeBlock24_85* a)
	{
		gzs(a);
	}

	/// <summary>
	/// Reinterprets the 16-byte block as a uq pointer for gzt.
	/// </summary>
	internal static unsafe void ReleaseStdTg(NativeLayouts.NativeBlock16_98* a)
	{
		gzt((NativeLayouts.uq*)a);
	}

	/// <summary>
	/// Reinterprets the 32-byte block as the 24-byte layout that hab takes, the same routine
	/// ReleaseStdLd calls.
	/// </summary>
	internal static unsafe void ReleaseStdHl(NativeLayouts.NativeBlock32_77* a)
	{
		hab((NativeLayouts.NativeBlock24_93*)a);
	}

	/// <summary>
	/// Casts the target to the WPF WebView2 control. A null target gives null.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe Microsoft.Web.WebView2.Wpf.WebView2 GetWebView2(NativeHarbor* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (Microsoft.Web.WebView2.Wpf.WebView2)gCHandle.Target;
	}

	/// <summary>
	/// Frees only the handle. Disposing the view itself is left to ReplaceWebView2.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeWebView2(NativeHarbor* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Has the same body as GetWebPageDisplayProxyTarget. Both read the slot and cast its target to
	/// the web page display's proxy delegate type.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe WinHost.HostWebPageDisplay.delegate_proxy_type GetWebPageDisplayProxy(WebPageDisplayProxySlot* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (WinHost.HostWebPageDisplay.delegate_proxy_type)gCHandle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe WinHost.HostWebPageDisplay.delegate_proxy_type GetWebPageDisplayProxyTarget(WebPageDisplayProxySlot* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (WinHost.HostWebPageDisplay.delegate_proxy_type)gCHandle.Target;
	}

	/// <summary>
	/// Stores the proxy delegate in the handle, and the handle keeps that delegate reachable while
	/// the slot holds it.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe WebPageDisplayProxySlot* SetWebPageDisplayProxy(WebPageDisplayProxySlot* a, WinHost.HostWebPageDisplay.delegate_proxy_type t)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// After this call the delegate is no longer held by the handle, and the slot reads as zero.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe void FreeWebPageDisplayProxy(WebPageDisplayProxySlot* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Allocates a strong handle with a null target, and SetWebPageDisplayProxy fills it in later.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal static unsafe WebPageDisplayProxySlot* AllocateWebPageDisplayProxy(WebPageDisplayProxySlot* a)
	{
		nint v = (nint)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)a = (long)v.ToPointer();
		return a;
	}

	/// <summary>
	/// Casts the handle target to CoreWebView2EnvironmentOptions.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe Microsoft.Web.WebView2.Core.CoreWebView2EnvironmentOptions GetEnvironmentOptions(NativeGlacier* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (Microsoft.Web.WebView2.Core.CoreWebView2EnvironmentOptions)gCHandle.Target;
	}

	/// <summary>
	/// Frees the options handle and then zeroes the slot.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe void FreeEnvironmentOptions(NativeGlacier* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Only reinterprets the pointer type. No memory is read or written.
	/// </summary>
	internal static unsafe NativeLayouts.uv* CastToStdUv(NativeLayouts.uk* a)
	{
		return (NativeLayouts.uv*)a;
	}

	internal static unsafe void ReplaceWebView2(msclr.uh* a, Microsoft.Web.WebView2.Wpf.WebView2 _new_ptr)
	{
		if (GetWebView2((NativeHarbor*)a) != _new_ptr)
		{
			// The old view is disposed before the handle is retargeted, so the native side never
			// holds a disposed view.
			if (GetWebView2((NativeHarbor*)a) != null)
			{
				// Unlike the pattern test in the other Replace methods, the direct IDisposable
				// cast depends on WebView2 implementing IDisposable.
				Microsoft.Web.WebView2.Wpf.WebView2 webView = GetWebView2((NativeHarbor*)a);
				if (webView != null)
				{
					((System.IDisposable)webView).Dispose();
				}
			}
			SetWebView2((NativeHarbor*)a, _new_ptr);
		}
	}

	internal static unsafe void ReplaceEnvironmentOptions(msclr.uj* a, Microsoft.Web.WebView2.Core.CoreWebView2EnvironmentOptions _new_ptr)
	{
		if (GetEnvironmentOptions((NativeGlacier*)a) != _new_ptr)
		{
			// Options are disposed only when they implement IDisposable.
			if (GetEnvironmentOptions((NativeGlacier*)a) != null && (object)GetEnvironmentOptions((NativeGlacier*)a) is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
			// Retargets the handle after any disposal. Passing null keeps the handle allocated
			// with a null target.
			SetEnvironmentOptions((NativeGlacier*)a, _new_ptr);
		}
	}

	/// <summary>
	/// Passes the block straight to hab, the routine ReleaseStdHl reaches after its cast.
	/// </summary>
	internal static unsafe void ReleaseStdLd(NativeLayouts.NativeBlock24_93* a)
	{
		hab(a);
	}

	/// <summary>
	/// Retargets the view handle. ReplaceWebView2 calls it once the old view has been disposed.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe NativeHarbor* SetWebView2(NativeHarbor* a, Microsoft.Web.WebView2.Wpf.WebView2 t)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// Retargets the options handle. ReplaceEnvironmentOptions calls it after any disposal.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe NativeGlacier* SetEnvironmentOptions(NativeGlacier* a, Microsoft.Web.WebView2.Core.CoreWebView2EnvironmentOptions t)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Target = t;
		return a;
	}

	internal static unsafe void ReleaseUintRange(uint* _First, uint* _Last, NativeLayouts.vd* _Al)
	{
	}

	internal static unsafe NativeLayouts.uo* AllocateStdUo(NativeLayouts.uv* a, ulong _Count)
	{
		// A count above this bound would overflow the byte size, since 192153584101141162 * 96 is
		// just under 2^64; fkf is reached instead of computing a wrapped size.
		if (_Count > 192153584101141162L)
		{
			fkf();
		}
		// Byte size of the block, 96 bytes per element; for example 3 elements need 288 bytes and
		// go through @new.
		ulong num = _Count * 96;
		void* ptr;
		// Requests of 4096 bytes or more go through fkm, while smaller non-zero requests go
		// through @new, so whatever releases this block has to apply the same size split.
		if (num >= 4096)
		{
			ptr = fkm(num);
		}
		else if (num != 0)
		{
			ptr = @new(num);
		}
		else
		{
			// A zero count yields a null pointer and no allocation, so callers must accept null
			// for an empty range.
			ptr = null;
		}
		// The block is returned with the element pointer type, and its memory is not initialized
		// here.
		return (NativeLayouts.uo*)ptr;
	}

	internal static unsafe void NoOpVm(HandleBlock8* a)
	{
	}

	internal static unsafe void ReleaseStdVc(NativeLayouts.vc* a)
	{
		hcc((NativeLayouts.vj*)a);
	}

	internal static unsafe void ReleaseStdVa(NativeLayouts.va* a)
	{
		hce((NativeLayouts.vk*)a);
	}

	internal static unsafe void ReleaseStdUy(NativeLayouts.uy* a)
	{
		hcd((NativeLayouts.vl*)a);
	}

	internal static unsafe uint* AllocateUintArray(NativeLayouts.vd* a, ulong _Count)
	{
		// 4611686018427387903 is 2^62 - 1, the largest count whose size at 4 bytes per element
		// still fits in 64 bits.
		if (_Count > 4611686018427387903L)
		{
			fkf();
		}
		// Four bytes per uint, so 1024 elements give exactly 4096 bytes and take the fkm path.
		ulong num = _Count * 4;
		void* ptr;
		// Uses the same split as AllocateStdUo: 1023 elements give 4092 bytes and go through @new,
		// while zero elements return null.
		if (num >= 4096)
		{
			ptr = fkm(num);
		}
		else if (num != 0)
		{
			ptr = @new(num);
		}
		else
		{
			ptr = null;
		}
		return (uint*)ptr;
	}

	internal static unsafe void NoOpStdVt(NativeLayouts.vt* a)
	{
	}

	internal static unsafe void ReleaseStdVu(NativeLayouts.vu* a)
	{
		// A zero first word means an empty holder, and the release call is skipped.
		ulong num = *(ulong*)a;
		if (num != 0L)
		{
			gzs(num);
		}
	}

	/// <summary>
	/// Follows the same rule as ReleaseStdVu: a zero first word skips the call, and any other value
	/// goes to gzr.
	/// </summary>
	internal static unsafe void ReleaseStdVv(NativeLayouts.vv* a)
	{
		ulong num = *(ulong*)a;
		if (num != 0L)
		{
			gzr(num);
		}
	}

	/// <summary>
	/// Follows the same rule as ReleaseStdVu: a non-zero first word is passed to gzq.
	/// </summary>
	internal static unsafe void ReleaseStdVw(NativeLayouts.vw* a)
	{
		ulong num = *(ulong*)a;
		if (num != 0L)
		{
			gzq(num);
		}
	}

	internal static unsafe NativeLayouts.uy* AllocateStdUx(NativeLayouts.ux* a, ulong _Count)
	{
		// 1152921504606846975 is 2^60 - 1, the largest count whose size at 16 bytes per element
		// fits in 64 bits.
		if (_Count > 1152921504606846975L)
		{
			fkf();
		}
		// Sixteen bytes per element, so 256 elements reach the 4096-byte threshold.
		ulong num = _Count * 16;
		void* ptr;
		if (num >= 4096)
		{
			ptr = fkm(num);
		}
		else if (num != 0)
		{
			ptr = @new(num);
		}
		else
		{
			// A zero count returns null without allocating anything, as in the other allocation
			// helpers.
			ptr = null;
		}
		return (NativeLayouts.uy*)ptr;
	}

	internal static unsafe NativeLayouts.va* AllocateStdUz(NativeLayouts.uz* a, ulong _Count)
	{
		// Same bound and size rule as AllocateStdUx, with 16 bytes per element.
		if (_Count > 1152921504606846975L)
		{
			fkf();
		}
		ulong num = _Count * 16;
		void* ptr;
		if (num >= 4096)
		{
			ptr = fkm(num);
		}
		else if (num != 0)
		{
			ptr = @new(num);
		}
		else
		{
			ptr = null;
		}
		// For example, 300 elements need 4800 bytes and therefore go through fkm.
		return (NativeLayouts.va*)ptr;
	}

	internal static unsafe NativeLayouts.vc* AllocateStdVb(NativeLayouts.vb* a, ulong _Count)
	{
		// Same bound and size rule as AllocateStdUx, with 16 bytes per element.
		if (_Count > 1152921504606846975L)
		{
			fkf();
		}
		ulong num = _Count * 16;
		void* ptr;
		if (num >= 4096)
		{
			ptr = fkm(num);
		}
		else if (num != 0)
		{
			ptr = @new(num);
		}
		else
		{
			ptr = null;
		}
		return (NativeLayouts.vc*)ptr;
	}

	internal static unsafe void SetHostOnlyFlag(WinHost.HostWebPageDisplay* _Obj, HostOnly* a, bool* b)
	{
		// The flag is passed as one byte, with any non-zero value read as true.
		gwt(_Obj, (HostOnly)(*(int*)a), *(sbyte*)b != 0);
	}

	/// <summary>
	/// Reads the HostOnly value as a 32-bit int, as SetHostOnlyFlag does, but passes the display
	/// pointer b to the gwt overload that takes a pointer.
	/// </summary>
	internal static unsafe void SetHostOnlyTarget(WinHost.HostWebPageDisplay* _Obj, HostOnly* a, WinHost.HostWebPageDisplay* b)
	{
		gwt(_Obj, (HostOnly)(*(int*)a), b);
	}

	internal static int ScanBitIndex(uint _Val)
	{
		// A value of 5 or more in __isa_available selects kpx; lower values fall back to kpy.
		if (__isa_available >= 5)
		{
			return kpx(_Val);
		}
		return kpy(_Val);
	}

	/// <summary>
	/// Uses the same pattern as the other find option setters: the flags in cmq are ORed with
	/// DtFCHomeItems and stored in cmo.
	/// </summary>
	internal static void InitializeModifierFindOptions()
	{
		cmo = cmq | DtFindOptions.DtFCHomeItems;
	}

	/// <summary>
	/// Returns true for any button display and marshals it as the single byte 1.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool AlwaysTrueButtonDisplay(WinHost.HostButtonDisplay* a)
	{
		return true;
	}

	/// <summary>
	/// Saves the value from modifierKey() in the helper's first two bytes before kmd is given the
	/// new key, so the saved value is the one from before this call. ApplyModifierKey later passes
	/// that saved value to ksr.
	/// </summary>
	internal static unsafe WinHost.SetModifierKeyHelper* SetModifierKey(WinHost.SetModifierKeyHelper* a, ushort key)
	{
		*(ushort*)a = modifierKey();
		kmd(key);
		return a;
	}

	/// <summary>
	/// Passes ksr the ushort that SetModifierKey stored. It should only run after SetModifierKey
	/// has filled in the helper.
	/// </summary>
	internal static unsafe void ApplyModifierKey(WinHost.SetModifierKeyHelper* a)
	{
		ksr(*(ushort*)a);
	}

	/// <summary>
	/// Builds a new Path on every call, so each caller owns its arrow and no path is shared between
	/// parents.
	/// </summary>
	internal static System.Windows.Shapes.Path CreateArrowPath(System.Windows.Media.Stretch stretch)
	{
		System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
		System.Windows.Media.GeometryConverter geometryConverter = new System.Windows.Media.GeometryConverter();
		// A small downward-pointing triangle 6 units wide and 3 high; Stretch scales it to the
		// space it gets.
		path.Data = (System.Windows.Media.Geometry)geometryConverter.ConvertFromString("M0,0L3,3 6,0z");
		// System colors keep the arrow in step with the theme's control text color.
		path.Stroke = System.Windows.SystemColors.ControlTextBrush;
		path.Fill = System.Windows.SystemColors.ControlTextBrush;
		// Centering keeps the arrow in the middle of its slot. With Stretch.None it stays 6 by 3
		// units, and with Stretch.Uniform it scales but keeps its 2 to 1 shape.
		path.VerticalAlignment = System.Windows.VerticalAlignment.Center;
		path.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
		path.Stretch = stretch;
		return path;
	}

	internal static unsafe void OnContextMenuOpened(WinHost.HostButtonDisplay* a, object sender, System.Windows.Controls.ContextMenuEventArgs args)
	{
		// Marking the event handled stops WPF from opening its own context menu; hhq gets the
		// cursor position, truncated to whole units.
		args.Handled = true;
		// The casts truncate toward zero, so a CursorTop of 12.7 becomes 12. y is computed first,
		// but hhq receives x before y.
		int num = (int)args.CursorTop;
		int x = (int)args.CursorLeft;
		hhq(a, x, num);
	}

	internal static unsafe void SetButtonText(WinHost.HostButtonDisplay* a, JString* js)
	{
		// Each setter stores the new value through krl, krj, krf, krw, krs or krn first, then
		// calls the matching hh* refresh, so the refresh reads the updated state.
		krl((ButtonDisplay*)a, js);
		hhh(a);
	}

	internal static unsafe void SetButtonMnemonic(WinHost.HostButtonDisplay* a, JString* mnemonic)
	{
		krj((ButtonDisplay*)a, mnemonic);
		hhh(a);
	}

	/// <summary>
	/// The size is stored through the DisplayBox view of the display and refreshed with hhk rather
	/// than hhh.
	/// </summary>
	internal static unsafe void SetButtonSize(WinHost.HostButtonDisplay* a, NativeIndexBlock* size)
	{
		krf((DisplayBox*)a, size);
		hhk(a);
	}

	/// <summary>
	/// Resets state through krw on the ButtonDisplay view, and hhm then refreshes the display.
	/// </summary>
	internal static unsafe void ResetButtonDisplay(WinHost.HostButtonDisplay* a)
	{
		krw((ButtonDisplay*)a);
		hhm(a);
	}

	/// <summary>
	/// The control size is stored through the ControlDisplay view, and hhj performs the refresh.
	/// </summary>
	internal static unsafe void SetButtonControlSize(WinHost.HostButtonDisplay* a, eControlSize size)
	{
		krs((ControlDisplay*)a, size);
		hhj(a);
	}

	internal static unsafe void SetButtonIconLocation(WinHost.HostButtonDisplay* a, EButtonIconLocation loc)
	{
		krn((ButtonDisplay*)a, loc);
		hhh(a);
	}

	/// <summary>
	/// Casts the NativeDelta handle target to TextBlock. ReplaceTextBlock uses it for its reference
	/// check.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe System.Windows.Controls.TextBlock GetTextBlock(NativeDelta* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (System.Windows.Controls.TextBlock)gCHandle.Target;
	}

	/// <summary>
	/// Frees the TextBlock handle and zeroes the slot.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe void FreeTextBlock(NativeDelta* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Casts the NativeBirch handle target to an Image control.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe System.Windows.Controls.Image GetImage(NativeBirch* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (System.Windows.Controls.Image)gCHandle.Target;
	}

	/// <summary>
	/// Releases the Image handle and then clears the slot.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe void FreeImage(NativeBirch* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Casts the handle target to ButtonBase, so any WPF button type stored here is accepted.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe System.Windows.Controls.Primitives.ButtonBase GetButtonBase(NativeCedar* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (System.Windows.Controls.Primitives.ButtonBase)gCHandle.Target;
	}

	/// <summary>
	/// Frees the ButtonBase handle and zeroes the slot.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeButtonBase(NativeCedar* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Casts the target to Path, the type that CreateArrowPath builds.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe System.Windows.Shapes.Path GetPath(NativeNarrows* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (System.Windows.Shapes.Path)gCHandle.Target;
	}

	/// <summary>
	/// Releases the Path handle and then zeroes the slot.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreePath(NativeNarrows* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Casts the handle target to FontRendering. A null target gives null.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe WinHost.CSharp.FontRendering GetFontRendering(FontRenderingSlot* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (WinHost.CSharp.FontRendering)gCHandle.Target;
	}

	/// <summary>
	/// Frees the FontRendering handle and clears the slot to zero.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeFontRendering(FontRenderingSlot* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Casts the handle target to CustomTextSource.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe WinHost.CSharp.CustomTextSource GetCustomTextSource(CustomTextSourceSlot* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (WinHost.CSharp.CustomTextSource)gCHandle.Target;
	}

	/// <summary>
	/// Releases the CustomTextSource handle and then zeroes the slot.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal static unsafe void FreeCustomTextSource(CustomTextSourceSlot* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Has the same body as GetHostButtonDisplayProxyTarget. Both return the button display's proxy
	/// delegate from the slot.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static unsafe WinHost.HostButtonDisplay.delegate_proxy_type GetHostButtonDisplayProxy(ButtonDisplayProxySlot* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (WinHost.HostButtonDisplay.delegate_proxy_type)gCHandle.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal static unsafe WinHost.HostButtonDisplay.delegate_proxy_type GetHostButtonDisplayProxyTarget(ButtonDisplayProxySlot* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		return (WinHost.HostButtonDisplay.delegate_proxy_type)gCHandle.Target;
	}

	/// <summary>
	/// Stores the button proxy delegate in the allocated handle, which keeps it reachable.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe ButtonDisplayProxySlot* SetHostButtonDisplayProxy(ButtonDisplayProxySlot* a, WinHost.HostButtonDisplay.delegate_proxy_type t)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Target = t;
		return a;
	}

	/// <summary>
	/// Frees the button proxy handle and zeroes the slot, after which the delegate is no longer
	/// held here.
	/// </summary>
	[System.Security.SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeHostButtonDisplayProxy(ButtonDisplayProxySlot* a)
	{
		nint p = new nint(*(long*)a);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)p;
		gCHandle.Free();
		*(long*)a = 0L;
	}

	/// <summary>
	/// Allocates a strong handle with a null target for the button proxy and stores it as a 64-bit
	/// integer.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal static unsafe ButtonDisplayProxySlot* AllocateHostButtonDisplayProxy(ButtonDisplayProxySlot* a)
	{
		nint v = (nint)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)a = (long)v.ToPointer();
		return a;
	}

	/// <summary>
	/// Reinterprets the msclr.wl pointer as a NativeDelta slot for both the reference check and the
	/// disposal test.
	/// </summary>
	internal static unsafe void ReplaceTextBlock(msclr.wl* a, System.Windows.Controls.TextBlock _new_ptr)
	{
		if (GetTextBlock((NativeDelta*)a) != _new_ptr)
		{
			// An old text block is disposed only when it implements IDisposable, before SetTextBlockTarget stores
			// the new one.
			if (GetTextBlock((NativeDelta*)a) != null && (object)GetTextBlock((NativeDelta*)a) is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
			SetTextBlockTarget((NativeDelta*)a, _new_ptr);
		}
	}
}
