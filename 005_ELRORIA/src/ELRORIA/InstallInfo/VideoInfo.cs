/*
 * Collects display details into a "Display Information" category: the monitor count, each screen's
 * colour depth, bounds and working area, the DPI, a warning when visual themes are off, each video
 * controller reported by WMI, and the OpenGL version. Each VideoInfo instance holds one
 * controller's description, manufacturer, driver version and adapter RAM, and its ToString forms
 * the item text. GetDPI and GetOpenGLVersion use native calls and fall back to fixed values or
 * text when those calls fail.
 */
using System;
using System.Management;
using System.Windows.Forms;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace ELRORIA.InstallInfo
{
    
    internal class VideoInfo {

        /// <summary>
        /// Filled from the WMI properties Description, AdapterCompatibility and DriverVersion; any
        /// of them may be null.
        /// </summary>
        internal  string Description;
        internal  string Manufacturer;
        internal  string Driver;
        /// <summary>
        /// Null when WMI gives no AdapterRAM or gives a value that is not a uint.
        /// </summary>
        internal uint? RAM;

        internal static void LoadInfo(Collection<Category> categories)
        {
            
            Category monitorinfo = new Category("Display Information");

            monitorinfo.Items.Add(new Item("Monitors",SystemInformation.MonitorCount.ToString(),HasPii.No));
            // Screens are numbered from 1 in the order Screen.AllScreens returns them. Each adds
            // three items, and the primary screen's name gets "    (Primary)" appended.
            int screenIdentifier = 1;
            foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
            {
                string name = System.String.Format("Screen {0}",screenIdentifier);
                name += (screen.Primary ? "    (Primary)" : "");
                string value = screen.BitsPerPixel.ToString() + " bpp";
                monitorinfo.Items.Add(new Item(name , value,HasPii.Yes));
                monitorinfo.Items.Add(new Item("Bounds", screen.Bounds.ToString(), HasPii.No));
                monitorinfo.Items.Add(new Item("WorkArea", screen.WorkingArea.ToString(), HasPii.No));

                ++screenIdentifier;
            }
            
            monitorinfo.Items.Add(new Item("DPI", GetDPI().ToString(), HasPii.No));

            // The Windows Classic warning is added only when IsAppThemed reports false; a themed
            // desktop adds no Theme item.
            if (NativeMethods.IsAppThemed() == false)
                monitorinfo.Items.Add(new Item("Theme", "Windows Classic", ItemState.Warning, HasPii.No));
           

            // VideoCardInfo runs a fresh WMI query on each access; if the query fails, the list is
            // empty or partial and fewer Video Card items are added.
            foreach (VideoInfo card in VideoCardInfo)
                monitorinfo.Items.Add(new Item("Video Card", card.ToString(), HasPii.No));

            monitorinfo.Items.Add(new Item("OpenGL", GetOpenGLVersion(), HasPii.No));

            categories.Add(monitorinfo);
        }

        internal VideoInfo(string description, uint? ram, string mfg, string driver)
        {
            Description = description;
            RAM = ram;
            Driver = driver;
            Manufacturer = mfg;
        }

        
        public override string ToString()
        {
            // Parts are joined with single spaces; a null string appends nothing, so a missing
            // manufacturer leaves two adjacent spaces.
            StringBuilder sb = new StringBuilder();
            sb.Append(Description);
            sb.Append(" ");
            sb.Append(Manufacturer);
            sb.Append(" ");
            sb.Append(Driver);
            sb.Append(" RAM: ");
            sb.Append(Utilities.FormatMB(RAM));
            return sb.ToString();
        }

        // Deal with non-standard dpi settings, typically referred to on the
        // web as "Larger" fonts and images. Can do this with either native
        // or Win32_DesktopMonitor queries, but this isn't available on all
        // systems.
        internal static int GetDPI()
        {
            // 96 is kept when no display DC can be created, when LogPixelsX reports 0, or when a
            // native call throws. Only the horizontal value is read.
            int dpi = 96;
            try
            {
                IntPtr hdc = NativeMethods.CreateDC("DISPLAY", null, null, IntPtr.Zero);
                if (hdc != IntPtr.Zero)
                {
                    dpi = NativeMethods.GetDeviceCaps(hdc, NativeMethods.LogPixelsX);
                    if (dpi == 0)
                        dpi = 96;
                    NativeMethods.DeleteDC(hdc);

                }
            }
            catch (Exception)
            {

            }
            return dpi;
        }
        // This code creates a dummy window and associates an opengl context
        // with it. All this fuss is required, because the window owns the context
        // that must be destroyed last.
        internal static string GetOpenGLVersion()
        {
            NativeMethods.PIXELFORMATDESCRIPTOR pfd = new NativeMethods.PIXELFORMATDESCRIPTOR();
            pfd.nSize = (UInt16)Marshal.SizeOf(pfd);
            pfd.nVersion = 1;
            pfd.dwFlags = NativeMethods.PFDBitFlag.PFD_DRAW_TO_WINDOW |
                          NativeMethods.PFDBitFlag.PFD_SUPPORT_OPENGL |
                          NativeMethods.PFDBitFlag.PFD_DOUBLEBUFFER;
            pfd.iPixelType = NativeMethods.PixelType.PFD_TYPE_RGBA;
            pfd.cColorBits = 32;
            pfd.cDepthBits = 24;
            pfd.cStencilBits = 8;
            pfd.iLayerType = NativeMethods.LayerType.PFD_MAIN_PLANE;

            // The suffixes (1), (2) and (3) show which setup step failed: the module handle, the
            // window creation or the DC.
            string result = "Unable to detect OpenGL version";
            IntPtr hinstance = NativeMethods.GetModuleHandle(null);
            if (hinstance == IntPtr.Zero)
                return result + " (1)";
            // A 1x1 window of the built-in Button class supplies a DC without registering a window
            // class; no visible style is set.
            IntPtr buttonHwnd = NativeMethods.CreateWindowEx(NativeMethods.WindowStylesEx.WS_EX_LEFT,
                "Button",
                "X",
                NativeMethods.WindowStyles.WS_CLIPCHILDREN | NativeMethods.WindowStyles.WS_CLIPSIBLINGS,
                0, 0,
                1, 1,
                IntPtr.Zero, IntPtr.Zero,
                hinstance, IntPtr.Zero);
            if (buttonHwnd == IntPtr.Zero)
                return result + " (2)";

            IntPtr dc = NativeMethods.GetDC(buttonHwnd);
            if (dc == IntPtr.Zero)
            {
                NativeMethods.DestroyWindow(buttonHwnd);
                return result + " (3)";
            }

            int iPixelFormat = NativeMethods.ChoosePixelFormat(dc, ref pfd);
            // DescribePixelFormat returns the highest pixel format index. A window's pixel format
            // can be set only once, so the chosen format is set on the first pass and the loop
            // ends if no context can be created on it.
            int pfdLen = NativeMethods.DescribePixelFormat(dc, iPixelFormat, pfd.nSize, ref pfd);
            bool bSuccess = false;
            // If pfdLen is 1 or less, the loop never runs and the default text is returned. One
            // successful context sets bSuccess and ends the loop; a failed context records the
            // last Win32 error and breaks.
            for (int j = 1; j < pfdLen && !bSuccess; ++j)
            {
                if (j == 1)
                    NativeMethods.SetPixelFormat(dc, iPixelFormat, ref pfd);
                IntPtr hglrc = NativeMethods.wglCreateContext(dc);
                if (hglrc != IntPtr.Zero)
                {
                    // glGetString needs a current context, so the context is made current before
                    // the two queries and released before it is deleted.
                    NativeMethods.wglMakeCurrent(dc, hglrc);
                    unsafe
                    {
                        SByte* version = NativeMethods.glGetString(NativeMethods.GL_StringName.GL_VERSION);
                        SByte* vendor = NativeMethods.glGetString(NativeMethods.GL_StringName.GL_VENDOR);
                        result = "Version " + new string(version) + " (" + new string(vendor) + ")";
                        bSuccess = true;
                    }
                    NativeMethods.wglMakeCurrent(dc, IntPtr.Zero);
                    NativeMethods.wglDeleteContext(hglrc);
                }
                else
                {
                    result = String.Format("{0} (Remote Desktop?) GLE={1}", result, System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                    break;
                }
            }
            // The DC is released before the window that owns it is destroyed.
            NativeMethods.ReleaseDC(buttonHwnd, dc);
            NativeMethods.DestroyWindow(buttonHwnd);
            return result;
        }

        internal static IList<VideoInfo> VideoCardInfo
        {
            get
            {
                List<VideoInfo> info = new List<VideoInfo>();
                try
                {
                    const string ns = "root\\CIMV2";
                    const string Win32_VideoController = "select * from Win32_VideoController";
                    // Each Win32_VideoController instance under root\CIMV2 becomes one VideoInfo.
                    // An exception ends the scan, and the controllers already read are still
                    // returned.
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(ns, Win32_VideoController))
                    {
                        foreach (ManagementObject mobj in searcher.Get())
                        {
                            uint? ram = mobj.Properties["AdapterRAM"].Value as uint?;
                            string description = mobj.Properties["Description"].Value as string;
                            string manu = mobj.Properties["AdapterCompatibility"].Value as string;
                            string driver = mobj.Properties["DriverVersion"].Value as string;
                            info.Add(new VideoInfo(description, ram, manu, driver));
                        }
                    }
                }
                catch (Exception)
                {
                }
                return info;
            }
        }
    }
}
