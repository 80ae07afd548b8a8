/*
 * An immutable record of one toolbar's placement: its name, the name of the tray holding it, and
 * its band and band index. ToolBarVisMgr builds one from each ToolBarN entry it reads from the
 * registry, and one for each toolbar that setToolbarVisibility makes visible. All four values are
 * fixed in the constructor, and Dispose holds nothing to release.
 */
using System;
using System.Windows;

namespace WinHost
{
    internal sealed class ToolBarInfo : IDisposable
    {
        #region Constructors
        /// <summary>
        /// No checks are made; whatever is passed in, including null names or negative bands, is
        /// stored as given.
        /// </summary>
        public ToolBarInfo(string name, string trayName, int band, int bandIndex)
        {
            m_Name = name;
            m_TrayName = trayName;
            m_Band = band;
            m_BandIndex = bandIndex;
        }
        #endregion

        #region Public Properties
        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        /// <summary>
        /// Kept as a string, as read from the registry, not as a ToolBarTrayID.
        /// </summary>
        public string TrayName
        {
            get
            {
                return m_TrayName;
            }
        }

        /// <summary>
        /// setToolbarVisibility creates records with -1 here and in BandIndex; records loaded from
        /// the registry default to 0 when the value is missing.
        /// </summary>
        public int Band
        {
            get
            {
                return m_Band;
            }
        }

        public int BandIndex
        {
            get
            {
                return m_BandIndex;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Nothing to release; the public Dispose only calls this and suppresses finalization.
        /// </summary>
        protected void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
        #endregion

        #region Private Data
        private string m_Name;
        private string m_TrayName;
        private int m_Band;
        private int m_BandIndex;
        #endregion
    }
}
// END WinHost/ToolBarInfo.cs
