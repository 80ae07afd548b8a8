/*
 * Represents one open document that holds a native display window pointer, a list of WPF views and
 * a set of per-document flags. Creating a Document adds it to the static s_DocumentList, which is
 * exposed as OpenDocuments. Views join through addView, which copies the title and subscribes
 * onViewClosed. When the only remaining view closes, onViewClosed disposes the document, and
 * Dispose(true) calls ltb. Setting Title pushes the new text to every current view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace WinHost
{
    internal sealed partial class Document : IDisposable
    {
        private unsafe WPFDisplayWindowImpl* m_DisplayWindow;

        private List<View> m_ViewList;

        private bool m_bScriptIsRunning;

        private bool m_bModified;

        private string m_Title;

        private bool m_bDeleteDisplayWindow;

        private bool m_bAutomationAutoSave;

        private bool m_bAutomationClose;

        private bool m_bIsDOEWindow;

        private bool m_bAllowCancelOnClose;

        private bool m_bCloseInitiatedPortably;

        private string m_IconName;

        private string m_IconPath;

        /// <summary>
        /// s_DocumentList is the list of open Document objects.
        /// </summary>
        private static List<Document> s_DocumentList = new List<Document>();

        /// <summary>
        /// OpenDocuments is a public property that exposes the list of open documents.
        /// </summary>
        public static IList<Document> OpenDocuments => s_DocumentList;

        /// <summary>
        /// Document Constructor.  When Document is constructed, it adds itself to the s_DocumentList
        /// that is the list of all open windows.
        /// </summary>
        /// <remarks>
        /// When constructing a Document, make sure you have set the DisplayWindow in the Document
        /// before using a Document.
        /// </remarks>
        public Document()
        {
            m_bScriptIsRunning = false;
            m_bModified = false;
            m_bDeleteDisplayWindow = true;
            m_bAutomationAutoSave = false;
            m_bAutomationClose = false;
            m_bIsDOEWindow = false;
            m_bAllowCancelOnClose = true;
            m_bCloseInitiatedPortably = false;
            // The document joins the shared list before its view list is created, and
            // m_DisplayWindow is not set here.
            s_DocumentList.Add(this);
            m_ViewList = new List<View>();
        }

        public unsafe WPFDisplayWindowImpl* getDisplayWindow()
        {
                    return m_DisplayWindow;
        }

        public void addView(View view)
        {
            // A null title leaves the view's own title alone; otherwise the view takes the
            // document title at once.
            if (m_Title != null)
            {
                view.Title = m_Title;
            }

            m_ViewList.Add(view);
            // onViewClosed removes this handler again, so each added view is tracked until it
            // closes.
            view.Closed += onViewClosed;
            GC.KeepAlive(this);
        }

        public View getFirstView()
        {
            // Throws ArgumentOutOfRangeException when no view has been added yet, and
            // IsWindowVisible depends on this call.
            View v = m_ViewList[0];
            GC.KeepAlive(this);
            return v;
        }

        public void setDeleteDisplayWindow(bool flag)
        {
            m_bDeleteDisplayWindow = flag;
        }

        public unsafe bool isScript()
        {
            bool result = Module1.isScriptWindowClass(getWindowType());
            GC.KeepAlive(this);
            return result;
        }

        public bool isSearchable()
        {
            // The checks run in order and stop at the first true, so isScript is always evaluated
            // first.
            return isScript() || isJournal() || isDTGrid() || isAnalysis() || isGARRETRAWindow();
        }

        public void setScriptIsRunning(bool bFlag)
        {
            m_bScriptIsRunning = bFlag;
        }

        public bool getScriptIsRunning()
        {
            return m_bScriptIsRunning;
        }

        public void setModifiedFlag(bool bFlag)
        {
            m_bModified = bFlag;
        }

        public bool getModifiedFlag()
        {
            return m_bModified;
        }

        public void setAutomationAutoSave(bool flag)
        {
            m_bAutomationAutoSave = flag;
        }

        public bool getAutomationAutoSave()
        {
            return m_bAutomationAutoSave;
        }

        public void setAutomationClose(bool flag)
        {
            m_bAutomationClose = flag;
        }

        public bool getAutomationClose()
        {
            return m_bAutomationClose;
        }

        public bool getAllowCancelOnClose()
        {
            return m_bAllowCancelOnClose;
        }

        public void setAllowCancelOnClose(bool flag)
        {
            m_bAllowCancelOnClose = flag;
        }

        public bool getCloseInitiatedPortably()
        {
            return m_bCloseInitiatedPortably;
        }

        public void setCloseInitiatedPortably(bool flag)
        {
            m_bCloseInitiatedPortably = flag;
        }

        /// <summary>
        /// True only when the first view is Visibility.Visible; Hidden and Collapsed both give
        /// false.
        /// </summary>
        public bool IsWindowVisible => getFirstView().Visibility == Visibility.Visible;

        public void onViewClosed(object sender, EventArgs e)
        {
            // Senders that are not a View change nothing apart from the KeepAlive call.
            if (sender is View view)
            {
                view.Closed -= onViewClosed;

                // Determine if this is the last view of the document.  If it is then dispose of the
                // document.  Otherwise just remove the view from the list.
                if (m_ViewList.Count == 1 && m_ViewList[0] == view)
                {
                    // On this path the closing view is not removed from m_ViewList; the document
                    // is disposed with the view still listed.
                    this?.Dispose();
                }
                else
                {
                    // With two or more views, or when the closing view is not the sole entry, only
                    // that view is dropped.
                    m_ViewList.Remove(view);
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Title is a property that determines the Document's title.
        /// </summary>
        public string Title
        {
            get
            {
                return m_Title;
            }

            set
            {
                m_Title = value;

                // Set all the view titles to the document titles.
                foreach (View view in m_ViewList)
                {
                    // Only views already added are updated here; views added later get the title
                    // in addView.
                    view.Title = value;
                }

                GC.KeepAlive(this);
            }
        }

        public string IconName
        {
            get
            {
                return m_IconName;
            }

            set
            {
                m_IconName = value;
            }
        }

        public string IconPath
        {
            get
            {
                return m_IconPath;
            }

            set
            {
                m_IconPath = value;
            }
        }

        public bool IsDOEWindow
        {
            get
            {
                return m_bIsDOEWindow;
            }

            set
            {
                m_bIsDOEWindow = value;
            }
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ltb runs only for an explicit Dispose; with disposing false nothing happens.
                ltb();
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
