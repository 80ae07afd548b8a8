/*
 * The part of WpfApp its callers use and the first commit left out: the idle-time pass that runs
 * queued requests and raises Idle, the font and brush resources refreshed on a preference change,
 * the menu hint toast preference, and the openers and dialogs that hand on to the engine.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace WinHost
{
    internal sealed partial class WpfApp
    {
        /// <summary>
        /// Posted by queueIdleTimeProcessing: frees one of the three posting slots, runs the queued
        /// requests, then tells Idle subscribers.
        /// </summary>
        private void doIdleTimeProcessing()
        {
            if (this.m_QueuedIdleRequestCount > 0)
                this.m_QueuedIdleRequestCount--;
            this.processPendingIdleRequests();
            this.raise_Idle(this, EventArgs.Empty);
        }

        /// <summary>Whether views show the hint about the hidden menu; on until the user closes it.</summary>
        public bool ShowMenuHintToast
        {
            get { return this.m_showMenuHintToast ?? true; }
            set { this.m_showMenuHintToast = value; }
        }

        /// <summary>
        /// Sets the five font resources (Text, Heading, Title, Control, ControlSmall) from the
        /// engine's font preferences; views bind to them by SetResourceReference.
        /// </summary>
        private void refreshAllDynamicFontResources()
        {
            setFontResources("JTextFont", ELRORIAFont.JMPFONT_Text);
            setFontResources("JHeadingFont", ELRORIAFont.JMPFONT_Heading);
            setFontResources("JTitleFont", ELRORIAFont.JMPFONT_Title);
            setFontResources("JControlFont", ELRORIAFont.JMPFONT_Control);
            setFontResources("JControlSmallFont", ELRORIAFont.JMPFONT_ControlSmall);
            this.updateSmallFontRatio();
        }

        /// <summary>Points become device-independent units (1/96 inch).</summary>
        private unsafe void setFontResources(string prefix, ELRORIAFont font)
        {
            double pointSize;
            int style;
            string face = new string(Module1.getFontPreference(font, &pointSize, &style));
            this.Resources[prefix + "_FontSize"] = pointSize * 96.0 / 72.0;
            this.Resources[prefix + "_FontFamily"] = new FontFamily(face);
            this.Resources[prefix + "_FontStyle"] = (style & 2) != 0 ? FontStyles.Italic : FontStyles.Normal;
            this.Resources[prefix + "_FontWeight"] = (style & 1) != 0 ? FontWeights.Bold : FontWeights.Normal;
        }

        /// <summary>
        /// Sets the brush resources the views read from the current system colours, where no
        /// merged theme dictionary defines them.
        /// </summary>
        private void refreshAllDynamicBrushResources()
        {
            setBrushResource("IconForegroundBrush", SystemColors.ControlTextBrush);
            setBrushResource("SecondarySelectionForegroundBrush", SystemColors.InactiveSelectionHighlightTextBrush);
            setBrushResource("SecondarySelectionBackgroundBrush", SystemColors.InactiveSelectionHighlightBrush);
            setBrushResource("BaseLayerBrush", SystemColors.WindowBrush);
        }

        private void setBrushResource(string key, Brush systemBrush)
        {
            foreach (ResourceDictionary theme in this.Resources.MergedDictionaries)
            {
                if (theme.Contains(key))
                    return;
            }
            this.Resources[key] = systemBrush;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool openDocumentFile(string fullPath, [MarshalAs(UnmanagedType.U1)] bool bRecentFile, [MarshalAs(UnmanagedType.U1)] bool bInRunJSL, [MarshalAs(UnmanagedType.U1)] bool bSuppressJSLPreFlightCheck, [MarshalAs(UnmanagedType.U1)] bool bReserved, TextImportType textImportType, [MarshalAs(UnmanagedType.U1)] bool bInDebugJSL)
        {
            return Module1.openDocumentFile(fullPath, bRecentFile, bInRunJSL, bSuppressJSLPreFlightCheck, bReserved, textImportType, bInDebugJSL);
        }

        public void openAppBuilderFile(string fullPath, [MarshalAs(UnmanagedType.U1)] bool bRecentFile, [MarshalAs(UnmanagedType.U1)] bool bEdit)
        {
            Module1.openAppBuilderFile(fullPath, bRecentFile, bEdit);
        }

        public void openSQLQuery(string fullPath, [MarshalAs(UnmanagedType.U1)] bool bEdit, [MarshalAs(UnmanagedType.U1)] bool bAsTemplate, [MarshalAs(UnmanagedType.U1)] bool bRecentFile)
        {
            Module1.openSQLQuery(fullPath, bEdit, bAsTemplate, bRecentFile);
        }

        public void preferencesDlg([MarshalAs(UnmanagedType.U1)] bool bShowMenuPage)
        {
            Module1.preferencesDlg(bShowMenuPage);
        }

        /// <summary>
        /// The engine hands over its factory menu-bar and menu command lists: each command in them
        /// takes its item's shortcuts, then the default portable shortcuts are set where a command
        /// has none.
        /// </summary>
        public unsafe void setFactoryDefaultAccelerators(GMenuCommandList* menuBarCommands, GMenuCommandList* menuCommands)
        {
            this.addItemCommands(menuBarCommands, string.Empty);
            this.addItemCommands(menuCommands, string.Empty);
            this.setDefaultPortableAccelerators();
        }

        /// <summary>Every command item of the list and of its submenus gets its host command, named by its menu path.</summary>
        public unsafe void addItemCommands(GMenuCommandList* list, string path)
        {
            int count = list == null ? 0 : list->count();
            for (int i = 0; i < count; i++)
            {
                GMenuItem* item = list->at(i);
                string name = path + item->getText(GMenuItemText.InternalName);
                if (item->getMenuItemType() == GMenuItemType.eMenuCommand)
                    this.getItemCommand(name, item);
                else
                    this.addItemCommands(item->getSubmenu(false), name + ":");
            }
        }
    }
}
