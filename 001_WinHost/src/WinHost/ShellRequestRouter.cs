/*
 * Passes requests between running copies of the program: each copy that registers owns a hidden
 * top-level window titled with the topic; a sender finds the first such window of another copy
 * and hands it the serialized request by WM_COPYDATA. The receiver raises MessageReceived with
 * the payload bytes as sender.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Interop;

namespace WinHost
{
    internal sealed unsafe class ShellRequestRouter : IDisposable
    {
        private const int WM_COPYDATA = 0x004A;
        private readonly string m_Topic;
        private HwndSource m_Window;

        public event EventHandler MessageReceived;

        /// <summary>With bRegister the router owns a window that receives requests on the topic.</summary>
        public ShellRequestRouter(string topic, bool bRegister)
        {
            m_Topic = topic;
            if (bRegister)
            {
                var parameters = new HwndSourceParameters(topic) { WindowStyle = 0, Width = 0, Height = 0 };
                m_Window = new HwndSource(parameters);
                m_Window.AddHook(windowProc);
            }
        }

        /// <summary>This copy's router window, or IntPtr.Zero when not registered.</summary>
        public IntPtr Handle
        {
            get { return m_Window != null ? m_Window.Handle : IntPtr.Zero; }
        }

        /// <summary>How many copies (this one included) have a router window on the topic.</summary>
        public int CountRegisteredInstances()
        {
            return findTopicWindows().Count;
        }

        /// <summary>Sends the data to the first other copy's router window; false when there is none.</summary>
        public bool SendToFirstMember(NativeExternal.COPYDATASTRUCT cds)
        {
            foreach (IntPtr hwnd in findTopicWindows())
            {
                if (hwnd == Handle)
                    continue;
                return Module1.SendMessageW((HWND__*)hwnd, WM_COPYDATA, (ulong)Handle, (long)&cds) != 0;
            }
            return false;
        }

        private IntPtr windowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg != WM_COPYDATA)
                return IntPtr.Zero;
            var cds = (NativeExternal.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeExternal.COPYDATASTRUCT));
            var payload = new byte[cds.cbData];
            if (cds.cbData > 0)
                Marshal.Copy(cds.lpData, payload, 0, cds.cbData);
            MessageReceived?.Invoke(payload, EventArgs.Empty);
            handled = true;
            return new IntPtr(1);
        }

        private List<IntPtr> findTopicWindows()
        {
            var windows = new List<IntPtr>();
            var title = new StringBuilder(m_Topic.Length + 2);
            EnumWindows((hwnd, lParam) =>
            {
                title.Clear();
                if (GetWindowTextW(hwnd, title, title.Capacity) == m_Topic.Length && title.ToString() == m_Topic)
                    windows.Add(hwnd);
                return true;
            }, IntPtr.Zero);
            return windows;
        }

        public void Dispose()
        {
            if (m_Window != null)
            {
                m_Window.RemoveHook(windowProc);
                m_Window.Dispose();
                m_Window = null;
            }
        }

        private delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextW(IntPtr hwnd, StringBuilder text, int maxCount);
    }
}
