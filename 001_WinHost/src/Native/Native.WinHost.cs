// Stand-in declarations of the native ELRORIA engine (ELRORIA.dll, a host that is not rebuilt):
// opaque native layouts that managed code only points to or hands back to the engine.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WinHost
{
    /// <summary>
    /// HostButtonDisplay keeps the opaque 8-byte layout and nests a class. Because the nested class
    /// is a reference type, its instances live on the managed heap and do not enlarge the struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct HostButtonDisplay
    {
        private long storage;
        /// <summary>
        /// Each display struct in this namespace declares its own delegate_proxy_type.
        /// HostButtonDisplay.delegate_proxy_type and HostCheckBoxDisplay.delegate_proxy_type are
        /// unrelated classes that share no base but object.
        /// </summary>
        public class delegate_proxy_type
        {
            /// <summary>
            /// This is a raw pointer to the enclosing struct. The garbage collector neither tracks
            /// nor pins what it points at, and holding the proxy does not keep the target alive.
            /// </summary>
            private unsafe HostButtonDisplay* m_p_native_target;
            /// <summary>
            /// The constructor stores the pointer exactly as given, with no null or validity check.
            /// Callers need an unsafe context because the parameter is a pointer.
            /// </summary>
            public unsafe delegate_proxy_type(HostButtonDisplay* pNativeTarget) => m_p_native_target = pNativeTarget;
            /// <summary>
            /// detach only clears the field; nothing is freed, and calling it twice is harmless.
            /// Once detached, the proxy refers to no native object, so any use of m_p_native_target
            /// after this point has to expect null.
            /// </summary>
            public unsafe void detach() => m_p_native_target = null;
        }
    }
    /// <summary>
    /// HostCheckBoxDisplay has the same proxy shape, typed to HostCheckBoxDisplay*. A pointer to
    /// another display struct cannot be passed to it without an explicit cast.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct HostCheckBoxDisplay
    {
        private long storage;
        public class delegate_proxy_type
        {
            private unsafe HostCheckBoxDisplay* m_p_native_target;
            public unsafe delegate_proxy_type(HostCheckBoxDisplay* pNativeTarget) => m_p_native_target = pNativeTarget;
            public unsafe void detach() => m_p_native_target = null;
        }
    }
    /// <summary>
    /// HostFilterFieldDisplay follows the same pattern: 8 opaque bytes plus a proxy holding a
    /// pointer back to the struct, cleared by detach.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct HostFilterFieldDisplay
    {
        private long storage;
        public class delegate_proxy_type
        {
            private unsafe HostFilterFieldDisplay* m_p_native_target;
            public unsafe delegate_proxy_type(HostFilterFieldDisplay* pNativeTarget) => m_p_native_target = pNativeTarget;
            public unsafe void detach() => m_p_native_target = null;
        }
    }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct HostRadioBoxDisplay
    {
        private long storage;
        public class delegate_proxy_type
        {
            private unsafe HostRadioBoxDisplay* m_p_native_target;
            public unsafe delegate_proxy_type(HostRadioBoxDisplay* pNativeTarget) => m_p_native_target = pNativeTarget;
            public unsafe void detach() => m_p_native_target = null;
        }
    }
    /// <summary>
    /// HostSpinDisplay's proxy owns nothing. Freeing the HostSpinDisplay target stays with whoever
    /// allocated it, whether or not detach has been called.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct HostSpinDisplay
    {
        private long storage;
        public class delegate_proxy_type
        {
            private unsafe HostSpinDisplay* m_p_native_target;
            public unsafe delegate_proxy_type(HostSpinDisplay* pNativeTarget) => m_p_native_target = pNativeTarget;
            public unsafe void detach() => m_p_native_target = null;
        }
    }
    /// <summary>
    /// HostTreeDisplay is the only display struct here that nests a second struct beside its proxy
    /// class.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct HostTreeDisplay
    {
        private long storage;
        /// <summary>
        /// PushPauseWPFEvents is a nested 8-byte struct, not a field. HostTreeDisplay's size is
        /// unchanged by it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PushPauseWPFEvents { private long storage; }
        public class delegate_proxy_type
        {
            private unsafe HostTreeDisplay* m_p_native_target;
            public unsafe delegate_proxy_type(HostTreeDisplay* pNativeTarget) => m_p_native_target = pNativeTarget;
            public unsafe void detach() => m_p_native_target = null;
        }
    }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct HostWebPageDisplay
    {
        private long storage;
        public class delegate_proxy_type
        {
            private unsafe HostWebPageDisplay* m_p_native_target;
            public unsafe delegate_proxy_type(HostWebPageDisplay* pNativeTarget) => m_p_native_target = pNativeTarget;
            public unsafe void detach() => m_p_native_target = null;
        }
    }
    /// <summary>
    /// PushStopProcessMessage, SuspendDoEvents and TreeDragClosure have no proxy class. They are
    /// plain opaque 8-byte values like those in NativeStd.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PushStopProcessMessage { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct SuspendDoEvents { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeDragClosure { private long storage; }
    /// <summary>
    /// WPFScrollable carries the same proxy shape as the display structs. Its pointer is typed to
    /// WPFScrollable*.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct WPFScrollable
    {
        private long storage;
        public class delegate_proxy_type
        {
            private unsafe WPFScrollable* m_p_native_target;
            public unsafe delegate_proxy_type(WPFScrollable* pNativeTarget) => m_p_native_target = pNativeTarget;
            public unsafe void detach() => m_p_native_target = null;
        }
    }
    /// <summary>
    /// abi and abj also get proxy classes despite their short names. Each proxy is typed to its own
    /// enclosing struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct abi
    {
        private long storage;
        public class delegate_proxy_type
        {
            private unsafe abi* m_p_native_target;
            public unsafe delegate_proxy_type(abi* pNativeTarget) => m_p_native_target = pNativeTarget;
            public unsafe void detach() => m_p_native_target = null;
        }
    }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct abj
    {
        private long storage;
        public class delegate_proxy_type
        {
            private unsafe abj* m_p_native_target;
            public unsafe delegate_proxy_type(abj* pNativeTarget) => m_p_native_target = pNativeTarget;
            public unsafe void detach() => m_p_native_target = null;
        }
    }
}

namespace WinHost.ac.__l5
{
    /// <summary>
    /// tz sits in WinHost.ac.__l5 and must be qualified from WinHost.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct tz { private long storage; }
}

namespace WinHost.ae.__l2
{
    /// <summary>
    /// adm sits in WinHost.ae.__l2. It is a different type from anything in NativeStd even where
    /// short names look alike.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct adm { private long storage; }
}

