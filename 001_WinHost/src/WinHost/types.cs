/*
 * Declares the value types, interfaces, enums and delegates through which the host layer moves
 * native data and managed callbacks. Each struct with StructLayout Size is an opaque block: only
 * its first field is named, and Size reserves the rest, so managed code can allocate, copy and
 * pass it by pointer but can only read that first field. The interfaces and delegates pass these
 * blocks and JString values by pointer and marshal bool as a single byte. The flag enums are
 * combined and tested with bitwise operators. Nothing here holds shared state or needs calls in a
 * set order.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ATL;
using g;
using System.Windows;
using System.Drawing;
using System.Drawing.Printing;
using Gdiplus;
using l;
using WinHost;

/// <summary>
/// Size 40 reserves 40 bytes, but only the first 8 are named by mInput, so the other 32 are
/// reachable only through native code that knows the full layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass]
internal struct tagINPUT
{
	private long mInput;
}

/// <summary>
/// cbSize fills the first 4 of 40 bytes; the UnsafeValueType attribute marks the struct as holding
/// an unmanaged buffer.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 40), UnsafeValueType, NativeCppClass]
internal struct tagMONITORINFO
{
	private int cbSize;
}

/// <summary>
/// x covers 4 of the 8 reserved bytes, so the second 4 can be copied along with x but not read by
/// name.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct tagPOINT
{
	private int x;
}

/// <summary>
/// hwnd takes the first 8 of 48 bytes; the remaining 40 bytes travel with every copy of the struct.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48), NativeCppClass]
internal struct tagMSG
{
	private long hwnd;
}

/// <summary>
/// Only left is named, the first 4 of the 16 bytes; any code that needs the other edges must read
/// them through native code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), UnsafeValueType, NativeCppClass]
internal struct tagRECT
{
	private int left;
}

/// <summary>
/// 44 bytes are reserved, of which biSize covers the first 4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 44), UnsafeValueType, NativeCppClass]
internal struct tagBITMAPINFO
{
	private int biSize;
}

[StructLayout(LayoutKind.Sequential, Size = 136), NativeCppClass]
internal struct tagPDEXW
{
	private long lStructSize;
}

/// <summary>
/// wDriverOffset is a 2-byte short at the start of an 8-byte block, leaving 6 bytes unnamed.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct tagDEVNAMES
{
	private short wDriverOffset;
}

[StructLayout(LayoutKind.Sequential, Size = 128), NativeCppClass, UnsafeValueType]
internal struct tagPSDW
{
	private long lStructSize;
}

/// <summary>
/// vt is declared as an 8-byte long at the start of the 24-byte block.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
internal struct tagVARIANT
{
	private long vt;
}

/// <summary>
/// nFromPage fills 4 of 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct tagPRINTPAGERANGE
{
	private int nFromPage;
}

/// <summary>
/// m_data covers the first 8 of 24 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24), UnsafeValueType, NativeCppClass]
internal struct type_info
{
	private long m_data;
}

[StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass]
internal struct tagWINDOWPOS
{
	private long hwnd;
}

[StructLayout(LayoutKind.Sequential, Size = 44), UnsafeValueType, NativeCppClass]
internal struct tagWINDOWPLACEMENT
{
	private int length;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct tagSIZE
{
	private int cx;
}

/// <summary>
/// In this struct and each 8-byte struct that follows it, up to PushAutomationFlagsSlot, the single
/// long mData fills the whole Size. A plain copy therefore carries the entire value and no bytes
/// stay hidden.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeHandle
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeCursor
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct DragVisualSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ToolTipTimerProxySlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct PopupMenuProxySlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeCookie
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct CustomTextSourceSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct FontRenderingSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct RadTreeViewSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ScrollInfoPanelSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct SearchTextBoxSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ClickThruScrollViewerSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct DataTableChainArgsSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct DataTableHolderSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct DocumentSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ButtonDisplayProxySlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeSpan
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HostControlCanvasSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeOffset
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ProgressBarSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeGroup
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct CheckBoxDisplayProxySlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct RadioBoxDisplayProxySlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct TreeDisplayProxySlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct TreeDisplayViewModelSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct WebPageDisplayProxySlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct HourglassTimerSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct SubMenuSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeSignal
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct RecentFilesFilterSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct RootViewModelSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct StatusLogClearedArgsSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct StatusLogNoteArgsSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct StatusTextChangedArgsSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ViewSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ScrollableProxySlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ScrollableUpdaterSlot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeKnot
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct PushAutomationFlagsSlot
{
	private long mData;
}

/// <summary>
/// Twice the size of the one-long structs above: mData names the first 8 bytes and 8 more are
/// reserved.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct NativePair
{
	private long mData;
}

/// <summary>
/// The double mValue covers 8 of 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct NativeWeight
{
	private double mValue;
}

/// <summary>
/// The int mValue fills half of the 8 bytes; JEditBox.click takes this struct by value, so all 8
/// bytes are copied in.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeIndexBlock
{
	private int mValue;
}

/// <summary>
/// The double mValue names 8 of the 32 reserved bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass]
internal struct NativeDepth
{
	private double mValue;
}

/// <summary>
/// JEditBox takes this 16-byte block only by pointer, for its rect, clip and move arguments; only
/// the first 4 bytes are named.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct NativePoint16
{
	private int mValue;
}

namespace WinHost
{
	/// <summary>
	/// Public but marked CLSCompliant(false), so callers in other CLS languages are not promised
	/// access to it.
	/// </summary>
	[NativeCppClass, CLSCompliant(false), StructLayout(LayoutKind.Sequential, Size = 16)]
	public struct DataTableHolderHelper
	{
		private long mpReceiverHWnd;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct FileWatcherErrorMessage
	{
		private long mpChangedDirectory;
	}

	/// <summary>
	/// mbSetControlKey is a 2-byte short and exactly fills Size 2, so this struct has no hidden
	/// bytes.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 2)]
	internal struct SetModifierKeyHelper
	{
		private short mbSetControlKey;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct IHostServices
	{
		private long mpDispatcher;
		/// <summary>
		/// PrintSettings is nested inside IHostServices and reserves 20 bytes, of which copies
		/// covers the first 4.
		/// </summary>
		[UnsafeValueType, NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 20), CLSCompliant(false)]
		public struct PrintSettings
		{
			private int copies;
		}
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct DrawingState
	{
		private long mpWindowDC;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct FileWatcherChangeMessage
	{
		private long mpChangedFile;
	}

	/// <summary>
	/// 1200 bytes are reserved behind the 8-byte mFontCache; a copy moves the full 1200 bytes.
	/// </summary>
	[NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 1200)]
	internal struct FontManager
	{
		private long mFontCache;
	}

	[NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 672)]
	internal struct HostLabelDisplay
	{
		private long moItem;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct HostScrollableBase
	{
		private long mParentInterface;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct HostServices
	{
		private long mpUDPManaged;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 224), UnsafeValueType]
	internal struct HostTreeDisplayModel
	{
		private long mpContextMenus;
	}

	/// <summary>
	/// This 1504-byte block is 16 bytes smaller than HostOpenGLDisplay3D at 1520.
	/// </summary>
	[NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 1504)]
	internal struct HostOpenGLDisplay
	{
		private long mProjectionMatrix;
	}

	[NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 1520)]
	internal struct HostOpenGLDisplay3D
	{
		private long mBBLinks;
	}

	[NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 560)]
	internal struct HostPanelDisplay
	{
		private long mfBlocksPerRow;
	}

	/// <summary>
	/// m_lRefCount names the first 8 of 64 bytes.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 64)]
	internal struct JDataObject
	{
		private long m_lRefCount;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct JDropSource
	{
		private long m_lRefCount;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 32)]
	internal struct ElroriaLanguageBlock
	{
		private long langBlocks;
	}

	/// <summary>
	/// Values are single bits, so they can be ORed together: LeftButton | RightButton is 1 + 4 = 5,
	/// and NoButton (0) means no bit is set.
	/// </summary>
	[Flags]
	internal enum MouseButtons : int
	{
		NoButton = 0,
		LeftButton = 1,
		MiddleButton = 2,
		RightButton = 4
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct WPFWaitCursor
	{
		private long mainWindow;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct PushPerMonitorDpi
	{
		private long m_firewall;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 32)]
	internal struct WinPushWindowMaybeClosing
	{
		private long hWnd;
	}

	/// <summary>
	/// At 1928 bytes this is the largest block in the file; mpImageData names only its first 8.
	/// </summary>
	[NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 1928)]
	internal struct WinGCanvas
	{
		private long mpImageData;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 96), UnsafeValueType]
	internal struct PageInfo
	{
		private long Type;
	}

	/// <summary>
	/// Receives the ELRORIAMenuItem that was clicked.
	/// </summary>
	internal interface IMenuHandler
	{
		void menuItemClicked(ELRORIAMenuItem item);
	}

	/// <summary>
	/// The text-editing contract: focus, text, selection and geometry calls go through pointers to
	/// GFont, JString, NativePoint16 and TextFocusable. Each bool is marshalled as one byte (U1),
	/// on the return value and on the parameters alike.
	/// </summary>
	internal interface JEditBox
	{
		/// <summary>
		/// Takes the font, the initial text, an edit rectangle and a clip rectangle, all by
		/// pointer; it returns a one-byte bool, and bCanUndo is passed as one byte too.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe bool acquireFocus(GFont* pGFont, JString* jstr, NativePoint16* rect, NativePoint16* clipRect, int options, [MarshalAs(UnmanagedType.U1)] bool bCanUndo);

		[return: MarshalAs(UnmanagedType.U1)]
		bool commitText([MarshalAs(UnmanagedType.U1)] bool bClear);
		void clearBox();
		int click(NativeIndexBlock gpt);
		void show([MarshalAs(UnmanagedType.U1)] bool bForce);
		int processKey(int charcode);
		[return: MarshalAs(UnmanagedType.U1)]
		bool cancel();
		void activate();
		void deactivate();
		/// <summary>
		/// setRect takes both the edit and clip rectangles, while setClip below changes only the
		/// clip.
		/// </summary>
		unsafe void setRect(NativePoint16* gr, NativePoint16* clipR);
		unsafe void setClip(NativePoint16* clipR);
		unsafe void getRect(NativePoint16* outRect);
		unsafe void move(NativePoint16* moveRect);
		[return: MarshalAs(UnmanagedType.U1)]
		bool getTextFocusAllowed();
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe bool getText(JString* jstr);
		unsafe void setText(JString* jstr);
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe bool getSelectedText(JString* jstr);
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe bool getSelection(int* istart, int* length);
		void select(int istart, int length);
		unsafe void replaceSelectedText(JString* jstr);
		[return: MarshalAs(UnmanagedType.U1)]
		bool editCommand(EditCode command);
		unsafe void setClient(TextFocusable* pClient);
		unsafe TextFocusable* getClient();
		System.Windows.FrameworkElement getFrameworkElement();
		/// <summary>
		/// Returns the rectangle boxed as ValueType, so the caller must cast it to the concrete
		/// struct to read it.
		/// </summary>
		ValueType getCurrentRect();
		[return: MarshalAs(UnmanagedType.U1)]
		bool isVisible();
	}

	/// <summary>
	/// Saves, restores, checks and deletes window positions under a JString key passed by pointer.
	/// </summary>
	internal interface IWindowStateSaver
	{
		unsafe void loadSavedWindowPosition(Window wnd, JString* key);
		/// <summary>
		/// bPositionOnly is marshalled as one byte like the other bools in these interfaces.
		/// </summary>
		unsafe void saveWindowPosition(Window wnd, JString* key, [MarshalAs(UnmanagedType.U1)] bool bPositionOnly);
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe bool hasSavedWindowPosition(JString* key);
		unsafe void deleteSavedWindowPosition(JString* key);
		void cleanupSavedWindowPositions();
	}

	/// <summary>
	/// Fields are public and mutable, so every holder of the reference sees the same page counters
	/// and flags.
	/// </summary>
	internal sealed class PrintPreviewInfo
	{
		public int m_nCurrentPage;
		public int m_nSaveDC;
		public int m_nTotalPages;
		public bool m_bShowMargins;
		public bool m_bIsPortraitMode;
		public bool m_bDoneMeasuring;
		/// <summary>
		/// These three fields hold boxed structs: reading one needs a cast, and changing the
		/// unboxed copy does not change the field until the box is assigned back.
		/// </summary>
		public ValueType m_pageRect;
		public ValueType m_topLeftMargin;
		public ValueType m_bottomRightMargin;
	}

	/// <summary>
	/// IsFiltering and accept both return one-byte bools; accept decides for a single View.
	/// </summary>
	internal interface IFilterViews
	{
		bool IsFiltering { [return: MarshalAs(UnmanagedType.U1)] get; }
		[return: MarshalAs(UnmanagedType.U1)] bool accept(View view);
	}

	/// <summary>
	/// ePasteNone is 0, the value a default EPasteLocation gets.
	/// </summary>
	internal enum EPasteLocation : int
	{
		ePasteNone = 0,
		ePasteBefore = 1,
		ePasteAfter = 2,
		ePasteInto = 3
	}

	/// <summary>
	/// EPrintSuccess is 0, so a default EPrintReturns reads as success.
	/// </summary>
	internal enum EPrintReturns : int
	{
		EPrintSuccess = 0,
		EPrintFail = 1,
		EPrintDone = 2
	}

	/// <summary>
	/// Takes raw Subscription and SubMessage pointers and returns an int. If an instance is handed
	/// to native code as a function pointer, a managed reference to it must be kept, or the garbage
	/// collector may reclaim it while native code still calls it.
	/// </summary>
	public unsafe delegate int ManagedSubscriberCallback(Subscription* pSubscription, SubMessage* pMessage);

	/// <summary>
	/// CloseAllCancelled is -1 and sits below Undefined (0), the default value.
	/// </summary>
	internal enum SavePromptingMode : int
	{
		CloseAllCancelled = -1,
		Undefined = 0,
		SaveWithPrompt = 1,
		SaveWithoutPrompt = 2,
		NoSave = 3
	}

	/// <summary>
	/// The bits are tested as flags, for example (type &amp; AllData) != 0.
	/// </summary>
	internal enum RecentFileType : int
	{
		None = 0,
		DataTable = 1,
		ExcelData = 2,
		GARRETRAData = 4,
		Text = 8,
		/// <summary>
		/// ParsedTextData and EasyDOE share 16384, so a value of 16384 compares equal to both and
		/// they cannot be told apart.
		/// </summary>
		ParsedTextData = 16384,
		OtherData = 16,
		Script = 32,
		Journal = 64,
		Project = 128,
		ProjectArchive = 256,
		Report = 512,
		GARRETRAProgram = 1024,
		App = 2048,
		AppSource = 4096,
		SQLQuery = 8192,
		EasyDOE = 16384,
		Workflow = 32768,
		PyScript = 65536,
		/// <summary>
		/// Unknown is 1048576, the bit just above All, so masking with All clears it.
		/// </summary>
		Unknown = 1048576,
		/// <summary>
		/// 129761 = 1 + 32 + 64 + 128 + 512 + 2048 + 4096 + 8192 + 16384 + 32768 + 65536:
		/// DataTable, Script, Journal, Project, Report, App, AppSource, SQLQuery, the 16384 bit,
		/// Workflow and PyScript. ExcelData, GARRETRAData, Text, OtherData, ProjectArchive,
		/// GARRETRAProgram and Unknown are left out.
		/// </summary>
		AllELRORIA = 129761,
		/// <summary>
		/// Bitwise sum of DataTable, ExcelData, GARRETRAData, Text, OtherData, SQLQuery and the
		/// 16384 bit: 1 + 2 + 4 + 8 + 16 + 8192 + 16384 = 24607.
		/// </summary>
		AllData = 24607,
		/// <summary>
		/// 1048575 sets all 20 low bits, covering every named bit except Unknown.
		/// </summary>
		All = 1048575
	}

	/// <summary>
	/// Flag values from 1 to 16; together the five named types sum to 31.
	/// </summary>
	internal enum EViewTypes : int
	{
		eViewTypeDataTable = 1,
		eViewTypeJournal = 2,
		eViewTypeScript = 4,
		eViewTypeReport = 8,
		eViewTypeDOE = 16,
		/// <summary>
		/// 65535 sets the low 16 bits, which covers all five view types and also sets bits that no
		/// member names.
		/// </summary>
		eViewTypeAll = 65535
	}

	internal enum TextImportType : int
	{
		Default = 0,
		Preferences = 1,
		BestGuess = 2,
		Preview = 3,
		PlainText = 4
	}

	internal enum ToolBarTrayID : int
	{
		Left = 0,
		Top = 1,
		Right = 2,
		Bottom = 3
	}

	/// <summary>
	/// A default instance has both bools false and the three ints at 0.
	/// </summary>
	public struct ArrangeOptions
	{
		public bool UseAllMonitors;
		public int OverflowThreshold;
		public int OuterPadding;
		public int InnerPadding;
		public bool FirstWindowLarge;
	}

	public interface IHomeWindowPlugin
	{
		string Caption { get; }
		/// <summary>
		/// Returns a generic list of WPF elements for the plugin's toolbar.
		/// </summary>
		System.Collections.Generic.IList<System.Windows.FrameworkElement> getToolbarElements();
	}

	/// <summary>
	/// The bool result is marshalled as one byte.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public delegate bool AllowToggleHandler(System.Windows.Controls.Primitives.ToggleButton toggle);

	public interface IHostControlContainer
	{
		void AddHostControl(FrameworkElement control);
		void RemoveHostControl(FrameworkElement control);
		/// <summary>
		/// Returns a non-generic ArrayList, so each item comes back as object and must be cast to
		/// FrameworkElement.
		/// </summary>
		System.Collections.ArrayList HostControls();
	}
}

namespace g
{
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct LanguageSupport
	{
		private long mdgJimClasses;
	}
}

namespace l
{
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 80)]
	internal struct WPFWindowMenuSnapshot
	{
		private long menuSnapshots;
	}
}

namespace ATL
{
	/// <summary>
	/// mData names the first 8 of 96 bytes.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 96)]
	internal struct CAtlBaseModule
	{
		private long mData;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 72)]
	internal struct CAtlComModule
	{
		private long mData;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct AtlHandle
	{
		private long mData;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct AtlCursor
	{
		private long mData;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct AtlRegion
	{
		private long mData;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct AtlSurface
	{
		private long mData;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct AtlToken
	{
		private long mData;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct AtlCookie
	{
		private long mData;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct AtlStamp
	{
		private long mData;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct AtlTicket
	{
		private long mData;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct AtlBadge
	{
		private long mData;
	}

	/// <summary>
	/// pfnObjectMain names the first 8 of 64 bytes.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 64)]
	internal struct _ATL_OBJMAP_ENTRY110
	{
		private long pfnObjectMain;
	}
}

namespace Gdiplus
{
	/// <summary>
	/// Argb fills all 4 bytes. Since this file also imports System.Drawing, any code that imports
	/// both namespaces must qualify Color, Graphics, Pen, Bitmap and Image to avoid ambiguity.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct Color
	{
		private int Argb;
	}

	/// <summary>
	/// nativeGraphics names the first 8 of 16 bytes.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct Graphics
	{
		private long nativeGraphics;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct Pen
	{
		private long nativePen;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct Bitmap
	{
		private long nativeImage;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct Image
	{
		private long nativeImage;
	}

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 32)]
	internal struct BitmapData
	{
		private long width;
	}

	/// <summary>
	/// X names 4 of 16 bytes; System.Windows, imported above, also declares a Rect, so code that
	/// imports both namespaces must qualify the name.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct Rect
	{
		private int X;
	}
}
