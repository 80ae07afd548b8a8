/*
 * Gives managed code a view of native C++ types and small value types shared by the Windows host.
 * Most structs are opaque blocks: the StructLayout Size sets their real byte size, and their one
 * private field only seeds that storage, so managed code can hold, embed or point at them but
 * cannot read their contents. JEditBox is the contract a text edit box implements, and its pointer
 * arguments pass straight to and from native memory. The enums carry plain integer codes, and
 * MouseButtons and RecentFileType are bit masks combined with |.
 */
namespace WinHost
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::System.Reflection;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;
    using global::System.Windows;
    using global::System.Windows.Controls;
    using global::System.Windows.Input;
    using global::System.Windows.Interop;
    using global::System.Windows.Media;
    using global::jmpcs;
    using global::msclr;
    using global::msclr.delegate_map.@internal;
    using global::msclr.interop.details;
    using global::NativeStd;
    using global::WinHost.ac.__l5;
    using global::WinHost.ad.__l5;
    using global::gsl;
    using global::Core2;

    /// <summary>
    /// Sixteen bytes in all: the long covers the first eight and the Size value reserves the rest,
    /// so no managed field reaches the second half. Size must equal the native class size, or
    /// embedded copies and pointer arithmetic drift.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct JDropSource
    {
        private long storage;
    }

    /// <summary>
    /// Every bool crossing this contract, returned or passed, is marshalled as one byte (U1) to
    /// match a one-byte native bool rather than the four-byte default. Members that take pointers
    /// need an unsafe context at each call site.
    /// </summary>
    internal interface JEditBox
    {
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool acquireFocus(GFont* pGFont, JString* jstr, fw* rect, im* padding, fw* clipRect, TextFocusOptions options, [MarshalAs(UnmanagedType.U1)] bool bCanUndo);

        [return: MarshalAs(UnmanagedType.U1)]
        bool commitText([MarshalAs(UnmanagedType.U1)] bool bClear);

        void clearBox();

        int click(fv gpt);

        void show([MarshalAs(UnmanagedType.U1)] bool bForce);

        int processKey(int charcode);

        [return: MarshalAs(UnmanagedType.U1)]
        bool cancel();

        void activate();

        void deactivate();

        unsafe void setRect(fw* gr, fw* clipR);

        unsafe void setClip(fw* clipR);

        unsafe void getRect(fw* outRect);

        unsafe void move(fw* moveRect);

        [return: MarshalAs(UnmanagedType.U1)]
        bool getTextFocusAllowed();

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool getText(JString* jstr);

        unsafe void setText(JString* jstr);

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool getSelectedText(JString* jstr);

        /// <summary>
        /// Takes two int pointers rather than out parameters, so callers pass addresses such as
        /// &amp;start and &amp;length from an unsafe block.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool getSelection(int* istart, int* length);

        void select(int istart, int length);

        unsafe void replaceSelectedText(JString* jstr);

        [return: MarshalAs(UnmanagedType.U1)]
        bool editCommand(EditCode command);

        unsafe void setClient(TextFocusable* pClient);

        unsafe TextFocusable* getClient();

        FrameworkElement getFrameworkElement();

        /// <summary>
        /// The rectangle comes back boxed as ValueType, so callers must unbox it with a cast to the
        /// exact struct type, and a cast to any other type throws InvalidCastException.
        /// </summary>
        ValueType getCurrentRect();

        [return: MarshalAs(UnmanagedType.U1)]
        bool isVisible();
    }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct ElroriaLanguageBlock
    {
        private long storage;
    }

    /// <summary>
    /// Four bytes, filled exactly by the int, so this block has no reserved padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct ManagedFirewall
    {
        private int storage;
    }

    /// <summary>
    /// If this delegate is turned into a native function pointer, the delegate instance must stay
    /// referenced for as long as native code may call it, because the garbage collector does not
    /// track the pointer.
    /// </summary>
    public unsafe delegate int ManagedSubscriberCallback(Subscription* subscription, SubMessage* message);

    /// <summary>
    /// Each value is a distinct power of two, so they combine: LeftButton | RightButton is 5.
    /// NoButton is 0, so HasFlag(NoButton) is true for every value; test for no buttons with ==
    /// NoButton.
    /// </summary>
    [Flags]
    internal enum MouseButtons
    {
        NoButton = 0,
        LeftButton = 1,
        MiddleButton = 2,
        RightButton = 4
    }

    /// <summary>
    /// Ninety-six bytes with one 8-byte field; UnsafeValueType has the JIT treat its locals as
    /// buffers that can overrun.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 96)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct PageInfo
    {
        private long storage;
    }

    /// <summary>
    /// Holds print preview state by reference. The three ValueType fields hold boxed structs, start
    /// as null and need an unboxing cast to read. The counters start at 0 and the flags at false
    /// until set.
    /// </summary>
    internal sealed class PrintPreviewInfo
    {
        public int m_nCurrentPage;

        public int m_nSaveDC;

        public int m_nTotalPages;

        public bool m_bShowMargins;

        public bool m_bIsPortraitMode;

        public bool m_bDoneMeasuring;

        public ValueType m_pageRect;

        public ValueType m_topLeftMargin;

        public ValueType m_bottomRightMargin;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct PushPerMonitorDpi
    {
        private long m_firewall;
    }

    /// <summary>
    /// Values are single bits so categories can be masked together; ExcelData takes the implicit
    /// value 2 after DataTable's 1.
    /// </summary>
    internal enum RecentFileType
    {
        None,
        DataTable,
        ExcelData,
        GARRETRAData = 4,
        Text = 8,
        ParsedTextData = 16384,
        OtherData = 16,
        Script = 32,
        Journal = 64,
        Project = 128,
        Report = 512,
        GARRETRAProgram = 1024,
        App = 2048,
        AppSource = 4096,
        SQLQuery = 8192,
        DOEReport = 16384,
        Workflow = 32768,
        PyScript = 65536,
        Notebook = 131072,
        Addin = 262144,
        Unknown = 1048576,
        /// <summary>
        /// 522977 is 1+32+64+128+512+2048+4096+8192+16384+32768+65536+131072+262144, so it includes
        /// DataTable but not ExcelData, GARRETRAData, Text, OtherData or GARRETRAProgram.
        /// </summary>
        AllELRORIA = 522977,
        /// <summary>
        /// 24607 is 1+2+4+8+16+8192+16384.
        /// </summary>
        AllData = 24607,
        /// <summary>
        /// 1048575 sets every bit below Unknown's 1048576, so Unknown lies outside All.
        /// </summary>
        All = 1048575
    }

    /// <summary>
    /// CloseAllCancelled is -1, below Undefined, which is 0 and therefore
    /// default(SavePromptingMode); the other modes count up from 1.
    /// </summary>
    internal enum SavePromptingMode
    {
        CloseAllCancelled = -1,
        Undefined,
        SaveWithPrompt,
        SaveWithoutPrompt,
        NoSave
    }

    /// <summary>
    /// Two bytes, filled exactly by the short.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 2)]
    [NativeCppClass]
    internal struct SetModifierKeyHelper
    {
        private short storage;
    }

    /// <summary>
    /// Default is 0, so an unset field of this type selects it.
    /// </summary>
    internal enum TextImportType
    {
        Default,
        Preferences,
        BestGuess,
        Preview,
        PlainText
    }

    /// <summary>
    /// Values run 0 to 3 in the order Left, Top, Right, Bottom, and Left is the default.
    /// </summary>
    internal enum ToolBarTrayID
    {
        Left,
        Top,
        Right,
        Bottom
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct WPFWaitCursor
    {
        private long hWPFWC;
    }

    /// <summary>
    /// At 1808 bytes this is the largest block here, and the long covers only its first eight;
    /// UnsafeValueType has the JIT add overrun checks for its locals.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1808)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct WinGCanvas
    {
        private long hgm;
    }

    /// <summary>
    /// Thirty-two bytes, of which the long names only the first eight.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct WinPushWindowMaybeClosing
    {
        private long hWnd;
    }
}
