namespace WinHost
{
    internal sealed partial class Document
    {
        public unsafe void setDisplayWindow(WPFDisplayWindowImpl* displayWindow)
        {
            m_DisplayWindow = displayWindow;
        }

        /// <summary>The engine's window class of the document's display window.</summary>
        public unsafe JWindowClass* getWindowType()
        {
            return m_DisplayWindow == null ? null : Module1.WPFDisplayWindowImpl_getWindowClass(m_DisplayWindow);
        }

        public unsafe bool isJournal() { return Module1.isJournalWindowClass(getWindowType()); }
        public unsafe bool isDTGrid() { return Module1.isDataTableWindowClass(getWindowType()); }
        public unsafe bool isAnalysis() { return Module1.isAnalysisWindowClass(getWindowType()); }
        public unsafe bool isGARRETRAWindow() { return Module1.isGARRETRAWindowClass(getWindowType()); }

        /// <summary>
        /// Leaves the list of open documents and, when the document owns it, destroys the
        /// engine's display window.
        /// </summary>
        private unsafe void ltb()
        {
            s_DocumentList.Remove(this);
            if (m_bDeleteDisplayWindow && m_DisplayWindow != null)
                Module1.WPFDisplayWindowImpl_destroy(m_DisplayWindow);
            m_DisplayWindow = null;
        }
    }
}
