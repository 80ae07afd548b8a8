/*
 * Keeps, for one window class, a name-keyed set of ToolBarInfo records that say which toolbars are
 * visible and where. loadToolBars fills the set and the label flag from the same HKEY_CURRENT_USER
 * key layout that ToolBarMgr.saveToolBars writes: ShowLabels, ToolBarCount and the numbered
 * ToolBarN_* values. setToolbarVisibility adds or removes records and calls saveToolBars only when
 * the set actually changed. The records here are plain data, and this code creates no WPF
 * toolbars.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using JWindowClass = System.IntPtr;
using HWND = System.IntPtr;
using WinHost.CSharp;
using Microsoft.Win32;

namespace WinHost
{
    //
    // This class manages the saving of toolbars
    //
    internal sealed partial class ToolBarVisMgr : IDisposable
    {
        #region CommandControl Visibility
        /// <summary>
        /// Returns false, with nothing loaded, when the key or a non-negative ToolBarCount is
        /// missing. Once a count has been read the result is true, even if a later entry fails and
        /// loading stops there.
        /// </summary>
        protected bool loadToolBars()
        {
            bool bRet = false;
            string regSubKey = ToolBarMgr.getBaseRegKey() + m_WindowClassName;
            using (RegistryKey toolBarsKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regSubKey, false))
            {
                if (toolBarsKey != null)
                {
                    try
                    {
                        // Boxed defaults that GetValue returns for missing values.
                        object defaultBool = true;
                        object defaultInt = 0;
                        object defaultNeg1 = -1;

                        m_bShowLabels = Convert.ToBoolean(toolBarsKey.GetValue("ShowLabels", defaultBool));

                        // The Int32 cast throws if the value is not stored as a DWORD; the catch
                        // below logs it and stops loading.
                        int numTbs = (Int32)toolBarsKey.GetValue("ToolBarCount", defaultNeg1);
                        if (numTbs >= 0)
                        {
                            bRet = true;
                            // Numbered from 1 to match the writer: a count of 2 reads ToolBar1_*
                            // and ToolBar2_*.
                            for (int n = 1; n <= numTbs; ++n)
                            {
                                String num = n.ToString();

                                string name = string.Concat("ToolBar", num, "_Name");
                                string tray = string.Concat("ToolBar", num, "_Tray");
                                string band = string.Concat("ToolBar", num, "_Band");
                                string index = string.Concat("ToolBar", num, "_Index");

                                string tbName = (string)toolBarsKey.GetValue(name, string.Empty);
                                string trayName = (string)toolBarsKey.GetValue(tray, string.Empty);
                                int bandNum = (Int32)toolBarsKey.GetValue(band, defaultInt);
                                int indexNum = (Int32)toolBarsKey.GetValue(index, defaultInt);

                                // Entries with a missing or empty name are skipped. A repeated
                                // name makes Add throw, which ends loading at that entry.
                                if (tbName.Length > 0)
                                {
                                    ToolBarInfo tbInfo = new ToolBarInfo(tbName, trayName, bandNum, indexNum);
                                    m_ToolBars.Add(tbName, tbInfo);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Exception loading saved toolbars: " + ex.ToString());
                    }
                    finally
                    {
                        toolBarsKey.Close();
                    }
                }
            }
            GC.KeepAlive(this);
            return bRet;
        }
        #endregion

        #region Visibility Methods
        /// <summary>
        /// "All" is matched case-insensitively and only has an effect when hiding, where it clears
        /// every record. Hiding a named toolbar removes its record if one exists. Showing an
        /// unknown name adds a record for the Top tray. Showing a known name, or hiding an unknown
        /// one, changes nothing and saves nothing; the return value says whether anything changed.
        /// </summary>
        public bool setToolbarVisibility(string toolbarName, bool bVisible, bool bRecreate)
        {
            ToolBarInfo info = null;
            bool bToolBarChanged = false;
            bool isAll = (string.Compare(toolbarName, "All", true) == 0);

            info = null;
            if (!isAll)
            {
                m_ToolBars.TryGetValue(toolbarName, out info);
            }

            if (!bVisible)
            {
                if (isAll)
                {
                    m_ToolBars.Clear();
                    bToolBarChanged = true;
                }
                else if (info != null)
                {
                    m_ToolBars.Remove(toolbarName);
                    bToolBarChanged = true;
                }
            }
            else if (info == null)
            {
                // "Top" is the same text that ToolBarMgr.saveToolBars writes for
                // ToolBarTrayID.Top. Band and index -1 mark a toolbar with no saved position.
                info = new ToolBarInfo(toolbarName, "Top", -1, -1);
                m_ToolBars.Add(toolbarName, info);
                bToolBarChanged = true;
            }

            if (bToolBarChanged)
                saveToolBars(bRecreate);
            return bToolBarChanged;
        }
        #endregion

        #region Dispose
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
        private string m_WindowClassName;
        private Dictionary<String, ToolBarInfo> m_ToolBars;
        private bool m_bShowLabels;
        #endregion
    }
}
// END WinHost/ToolBarVisMgr.cs
