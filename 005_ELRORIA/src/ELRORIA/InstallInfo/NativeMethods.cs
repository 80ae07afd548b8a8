/*
 * Win32 imports used by the scanners. Where a caller does not catch the failure itself, the import
 * is private and a same-named wrapper answers a missing DLL or entry point (as under Mono) with the
 * failure value the caller already handles, so the scan runs on.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ELRORIA.InstallInfo
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Serves as the exception filter in every wrapper below: only a missing library or entry
        /// point becomes the wrapper's failure value, and any other exception passes through
        /// unchanged.
        /// </summary>
        private static bool Missing(Exception e)
        {
            return e is DllNotFoundException || e is EntryPointNotFoundException;
        }

        // shlwapi / shell32
        [Flags]
        internal enum ASSOCF : uint
        {
        }

        /// <summary>
        /// ASSOCF and ASSOCSTR declare no members, so callers pass their values as casts from
        /// numbers.
        /// </summary>
        internal enum ASSOCSTR
        {
        }

        /// <summary>
        /// Has no wrapper, so a missing shlwapi reaches the caller as DllNotFoundException. pcchOut
        /// carries the StringBuilder's capacity in characters in, and the written or needed length
        /// out.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, EntryPoint = "AssocQueryStringW")]
        internal static extern int AssocQueryString(ASSOCF flags, ASSOCSTR str, string pszAssoc, string pszExtra, StringBuilder pszOut, ref int pcchOut);

        /// <summary>
        /// Win32 treats a returned value above 32 as success; 32 or below is an error code.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode, EntryPoint = "FindExecutableW")]
        internal static extern IntPtr FindExecutable(string lpFile, string lpDirectory, StringBuilder lpResult);

        // OS information
        internal const int SM_REMOTESESSION = 0x1000;

        [DllImport("user32.dll", EntryPoint = "GetSystemMetrics")]
        private static extern int GetSystemMetricsImport(int nIndex);

        /// <summary>
        /// When user32 is missing this returns 0, which is also what Win32 gives for an unknown
        /// index. For SM_REMOTESESSION, 0 reads as a local session.
        /// </summary>
        internal static int GetSystemMetrics(int nIndex)
        {
            try { return GetSystemMetricsImport(nIndex); }
            catch (Exception e) when (Missing(e)) { return 0; }
        }

        /// <summary>
        /// The caller must set dwOSVersionInfoSize to Marshal.SizeOf of this struct before the
        /// call. With the Unicode CharSet, szCSDVersion is 128 UTF-16 characters, so the size is 5
        /// × 4 + 256 = 276 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct OSVERSIONINFO
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetVersionExW")]
        private static extern bool GetVersionExImport(ref OSVERSIONINFO osvi);

        /// <summary>
        /// On the missing-library path osvi comes back as it was passed in, with false.
        /// </summary>
        internal static bool GetVersionEx(ref OSVERSIONINFO osvi)
        {
            try { return GetVersionExImport(ref osvi); }
            catch (Exception e) when (Missing(e)) { return false; }
        }

        /// <summary>
        /// These are the values of SYSTEM_INFO's wProcessorArchitecture. Any other value, such as
        /// one from a newer CPU, matches none of them.
        /// </summary>
        internal const ushort PROCESSOR_ARCHITECTURE_INTEL = 0;
        internal const ushort PROCESSOR_ARCHITECTURE_IA64 = 6;
        internal const ushort PROCESSOR_ARCHITECTURE_AMD64 = 9;
        internal const ushort PROCESSOR_ARCHITECTURE_UNKNOWN = 0xFFFF;

        /// <summary>
        /// The explicit layout mirrors the C union: dwOemId overlaps wProcessorArchitecture at
        /// offset 0 and wReserved at offset 2. On little-endian Windows, the low word of dwOemId is
        /// therefore the architecture.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        internal struct PROCESSOR_INFO_UNION
        {
            [FieldOffset(0)] public uint dwOemId;
            [FieldOffset(0)] public ushort wProcessorArchitecture;
            [FieldOffset(2)] public ushort wReserved;
        }

        /// <summary>
        /// The IntPtr fields make the size depend on process bitness: 36 bytes in a 32-bit process,
        /// and 48 in a 64-bit one after 8-byte alignment.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SYSTEM_INFO
        {
            public PROCESSOR_INFO_UNION uProcessorInfo;
            public uint dwPageSize;
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public IntPtr dwActiveProcessorMask;
            public uint dwNumberOfProcessors;
            public uint dwProcessorType;
            public uint dwAllocationGranularity;
            public ushort wProcessorLevel;
            public ushort wProcessorRevision;
        }

        /// <summary>
        /// Has no wrapper. It reports the native processor even to a 32-bit process under WOW64,
        /// where GetSystemInfo would report Intel.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// Only the leading start-time field is declared; the rest of the record is not read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct STAT_WORKSTATION_0
        {
            public long StatisticsStartTime;
        }

        /// <summary>
        /// On success, bufptr points to a buffer that netapi32 allocated; Win32 requires
        /// NetApiBufferFree to release it.
        /// </summary>
        [DllImport("netapi32.dll", EntryPoint = "NetStatisticsGet")]
        private static extern int NetStatisticsGetImport([MarshalAs(UnmanagedType.LPWStr)] string server, [MarshalAs(UnmanagedType.LPWStr)] string service, int level, int options, out IntPtr bufptr);

        /// <summary>
        /// A missing netapi32 answers ERROR_NOT_SUPPORTED (50).
        /// </summary>
        internal static int NetStatisticsGet(string server, string service, int level, int options, out IntPtr bufptr)
        {
            // Zeroing first means bufptr is still IntPtr.Zero when the import throws and 50 is
            // returned, so callers can test it either way.
            bufptr = IntPtr.Zero;
            try { return NetStatisticsGetImport(server, service, level, options, out bufptr); }
            catch (Exception e) when (Missing(e)) { return 50; }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetLongPathNameW")]
        private static extern int GetLongPathNameImport(string lpszShortPath, StringBuilder lpszLongPath, int cchBuffer);

        /// <summary>
        /// Returns 0 both on failure and when kernel32 lacks the entry point. If cchBuffer is too
        /// small, Win32 returns the needed size, including the terminating null, instead of the
        /// length. For example, 300 against a 260 buffer means the call must be retried with a
        /// larger buffer.
        /// </summary>
        internal static int GetLongPathName(string lpszShortPath, StringBuilder lpszLongPath, int cchBuffer)
        {
            try { return GetLongPathNameImport(lpszShortPath, lpszLongPath, cchBuffer); }
            catch (Exception e) when (Missing(e)) { return 0; }
        }

        // PE header machine field
        internal enum MachineType : ushort
        {
            /// <summary>
            /// These are the PE Machine values that ExaminePE casts to. An unlisted value casts
            /// without error and simply equals neither member.
            /// </summary>
            I386 = 0x14c,
            x64 = 0x8664
        }

        // User information
        internal enum EXTENDED_NAME_FORMAT
        {
            NameDisplay = 3
        }

        /// <summary>
        /// Has no wrapper. A nonzero result means success; lpnSize is in characters and, on a
        /// too-small buffer, returns the size needed.
        /// </summary>
        [DllImport("secur32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetUserNameExW")]
        internal static extern int GetUserNameEx(EXTENDED_NAME_FORMAT nameFormat, StringBuilder lpNameBuffer, ref uint lpnSize);

        // Video information
        [DllImport("uxtheme.dll", EntryPoint = "IsAppThemed")]
        private static extern bool IsAppThemedImport();

        /// <summary>
        /// False when uxtheme is missing, the same answer as an unthemed application.
        /// </summary>
        internal static bool IsAppThemed()
        {
            try { return IsAppThemedImport(); }
            catch (Exception e) when (Missing(e)) { return false; }
        }

        /// <summary>
        /// GetDeviceCaps index for horizontal pixels per logical inch; 96 corresponds to 100%
        /// scaling.
        /// </summary>
        internal const int LogPixelsX = 88;

        /// <summary>
        /// A DC from CreateDC is released with DeleteDC, whereas one from GetDC is released with
        /// ReleaseDC.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode, EntryPoint = "CreateDCW")]
        internal static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

        [DllImport("gdi32.dll")]
        internal static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("gdi32.dll")]
        internal static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// A window that can be double-buffered and drawn to by OpenGL combines all three flags:
        /// 0x1 | 0x4 | 0x20 = 0x25.
        /// </summary>
        [Flags]
        internal enum PFDBitFlag : uint
        {
            PFD_DOUBLEBUFFER = 0x00000001,
            PFD_DRAW_TO_WINDOW = 0x00000004,
            PFD_SUPPORT_OPENGL = 0x00000020
        }

        internal enum PixelType : byte
        {
            PFD_TYPE_RGBA = 0
        }

        internal enum LayerType : byte
        {
            PFD_MAIN_PLANE = 0
        }

        /// <summary>
        /// nSize must be set to Marshal.SizeOf, which is 40 bytes: two ushorts and a uint make 8,
        /// twenty single-byte fields make 28, and three uints make 40. The enum fields keep the C
        /// sizes because their underlying types are uint and byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct PIXELFORMATDESCRIPTOR
        {
            public UInt16 nSize;
            public UInt16 nVersion;
            public PFDBitFlag dwFlags;
            public PixelType iPixelType;
            public byte cColorBits;
            public byte cRedBits;
            public byte cRedShift;
            public byte cGreenBits;
            public byte cGreenShift;
            public byte cBlueBits;
            public byte cBlueShift;
            public byte cAlphaBits;
            public byte cAlphaShift;
            public byte cAccumBits;
            public byte cAccumRedBits;
            public byte cAccumGreenBits;
            public byte cAccumBlueBits;
            public byte cAccumAlphaBits;
            public byte cDepthBits;
            public byte cStencilBits;
            public byte cAuxBuffers;
            public LayerType iLayerType;
            public byte bReserved;
            public uint dwLayerMask;
            public uint dwVisibleMask;
            public uint dwDamageMask;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetModuleHandleW")]
        private static extern IntPtr GetModuleHandleImport(string lpModuleName);

        /// <summary>
        /// Returns IntPtr.Zero when kernel32 lacks the entry point, the same value Win32 gives for
        /// a module that is not loaded.
        /// </summary>
        internal static IntPtr GetModuleHandle(string lpModuleName)
        {
            try { return GetModuleHandleImport(lpModuleName); }
            catch (Exception e) when (Missing(e)) { return IntPtr.Zero; }
        }

        internal enum WindowStylesEx : uint
        {
            WS_EX_LEFT = 0x00000000
        }

        [Flags]
        internal enum WindowStyles : uint
        {
            /// <summary>
            /// Win32 requires these two styles on a window whose DC receives an OpenGL pixel
            /// format.
            /// </summary>
            WS_CLIPCHILDREN = 0x02000000,
            WS_CLIPSIBLINGS = 0x04000000
        }

        /// <summary>
        /// With SetLastError set, Marshal.GetLastWin32Error gives the reason when IntPtr.Zero is
        /// returned.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "CreateWindowExW")]
        internal static extern IntPtr CreateWindowEx(WindowStylesEx dwExStyle, string lpClassName, string lpWindowName, WindowStyles dwStyle,
            int x, int y, int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32.dll")]
        internal static extern bool DestroyWindow(IntPtr hWnd);

        /// <summary>
        /// Returns a 1-based pixel format index, or 0 on failure.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static extern int ChoosePixelFormat(IntPtr hdc, ref PIXELFORMATDESCRIPTOR ppfd);

        /// <summary>
        /// nBytes should be the 40-byte struct size. The result is the device's highest pixel
        /// format index.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static extern int DescribePixelFormat(IntPtr hdc, int iPixelFormat, uint nBytes, ref PIXELFORMATDESCRIPTOR ppfd);

        /// <summary>
        /// Win32 allows a window's pixel format to be set only once.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static extern bool SetPixelFormat(IntPtr hdc, int iPixelFormat, ref PIXELFORMATDESCRIPTOR ppfd);

        [DllImport("opengl32.dll", SetLastError = true)]
        internal static extern IntPtr wglCreateContext(IntPtr hdc);

        /// <summary>
        /// A context must be made current here before glGetString returns anything other than null.
        /// </summary>
        [DllImport("opengl32.dll")]
        internal static extern bool wglMakeCurrent(IntPtr hdc, IntPtr hglrc);

        [DllImport("opengl32.dll")]
        internal static extern bool wglDeleteContext(IntPtr hglrc);

        internal enum GL_StringName : uint
        {
            GL_VENDOR = 0x1F00,
            GL_VERSION = 0x1F02
        }

        /// <summary>
        /// The pointer refers to a null-terminated ASCII string owned by the driver. It must not be
        /// freed, and it is read with new string(sbyte*) in unsafe code.
        /// </summary>
        [DllImport("opengl32.dll")]
        internal static extern unsafe sbyte* glGetString(GL_StringName name);
    }
}
