/*
 * A Grid that wraps one toolbar tray and paints it with a themed background. The tray gets a
 * 1-unit margin on the side away from its own edge: Left gets a right margin, Top a bottom one,
 * Right a left one and Bottom a top one. A thin strip of the holder's background therefore shows
 * on that side. The tray then becomes the grid's only child.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using JWindowClass = System.IntPtr;
using HWND = System.IntPtr;
using JSegMgr = System.IntPtr;
using WinHost.CSharp;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace WinHost
{
    internal sealed class ELRORIAToolBarTrayHolder : Grid
    {
        private ELRORIAToolBarTray m_Tray;

        public ELRORIAToolBarTrayHolder(ELRORIAToolBarTray tray)
        {
            Thickness margin;

            this.m_Tray = tray;

            // The brush is looked up once at construction, so a later theme change does not reach
            // this holder through this line.
            this.Background = WpfApp.Instance.findBrush(CSharp.ThemeResKeys.ELRORIAToolBarTrayHolderBackground);

            ToolBarTrayID tbtid = m_Tray.TrayID;

            // The checks run Left, Top, Right, Bottom; only the matching branch sets the margin.
            if (tbtid == ToolBarTrayID.Left)
            {
                margin = new Thickness(0, 0, 1, 0);
                tray.Margin = margin;
            }
            else
            {
                if (tbtid == ToolBarTrayID.Top)
                {
                    margin = new Thickness(0, 0, 0, 1);
                    tray.Margin = margin;
                }
                else
                {
                    if (tbtid == ToolBarTrayID.Right)
                    {
                        margin = new Thickness(1, 0, 0, 0);
                        tray.Margin = margin;
                    }
                    else
                    {
                        // Any TrayID other than the four sides leaves the tray's margin as it was.
                        if (tbtid == ToolBarTrayID.Bottom)
                        {
                            margin = new Thickness(0, 1, 0, 0);
                            tray.Margin = margin;
                        }
                    }
                }
            }

            // Added after the margin is set, so the first layout already includes the 1-unit gap.
            Children.Add(m_Tray);
            GC.KeepAlive(this);
        }
    }
}
// END WinHost/ELRORIAToolBarTrayHolder.cs
