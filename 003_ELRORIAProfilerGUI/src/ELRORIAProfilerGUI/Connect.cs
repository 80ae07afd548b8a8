using ELRORIA;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using Office = Microsoft.Office.Core;

namespace ELRORIAProfilerGUI
{

	/// <summary>
	///   The object for implementing an Add-in.
	/// </summary>
	[GuidAttribute("A7ABFBF2-A4DC-4CF6-958F-29D30FF5F952"), ProgId("ELRORIAProfilerGUI.Connect")]
	public class Connect : Extensibility.IDTExtensibility2, Office.IRibbonExtensibility
	{
		ELRORIA.Application mELRORIA;
		Microsoft.Office.Interop.Excel.Application mApp;
		object addInInstance;
		object inApplication;
		stdole.IPictureDisp mGenPrefIcon = null;
		stdole.IPictureDisp mNewTableIcon = null;
		stdole.IPictureDisp mTrellisIcon = null;
		stdole.IPictureDisp mDistribIcon = null;
		stdole.IPictureDisp mProfilerIcon = null;
		stdole.IPictureDisp mRunIcon = null;
		stdole.IPictureDisp mOpenPrefIcon = null;
		stdole.IPictureDisp mFitYByXIcon = null;
		stdole.IPictureDisp mFitModelIcon = null;
		stdole.IPictureDisp mTimeSeriesIcon = null;
		stdole.IPictureDisp mControlChartIcon = null;

        /// <summary>
		///		Implements the constructor for the Add-in object.
		/// </summary>
		public Connect()
		{}
        


        /// <summary>
        ///      Implements the OnConnection method of the IDTExtensibility2 interface.
        ///      Receives notification that the Add-in is being loaded.
        /// </summary>
        /// <param term='application'>
        ///      Root object of the host application.
        /// </param>
        /// <param term='connectMode'>
        ///      Describes how the Add-in is being loaded.
        /// </param>
        /// <param term='addInInst'>
        ///      Object representing this Add-in.
        /// </param>
        /// <remarks>
        /// It is in this method that variables and initial settings should be 
        /// initialized before the Add-in can be used.  In particular, the 
        /// application should be stored for use by the Add-in at a later time.  
        /// The application object does not automatically remain constant during 
        /// the lifetime of the Add-in.
        /// </remarks>
        public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			// Stays null if the host is not Excel, and the button handlers dereference it without
			// a check.
			this.mApp = application as Microsoft.Office.Interop.Excel.Application;
			this.addInInstance = addInInst;
			this.inApplication = application;

            // fix up graphical icons
            mGenPrefIcon = PictureConverter.ImageToPictureDisp(ELRORIAProfilerGUI.Properties.Resources.GeneralPrefIcon);
            mNewTableIcon = PictureConverter.ImageToPictureDisp(ELRORIAProfilerGUI.Properties.Resources.NewTableIcon);
            mTrellisIcon = PictureConverter.ImageToPictureDisp(ELRORIAProfilerGUI.Properties.Resources.TrellisIcon);
            mDistribIcon = PictureConverter.ImageToPictureDisp(ELRORIAProfilerGUI.Properties.Resources.DistribIcon);
            mProfilerIcon = PictureConverter.ImageToPictureDisp(ELRORIAProfilerGUI.Properties.Resources.ProfilerIcon);
            mRunIcon = PictureConverter.ImageToPictureDisp(ELRORIAProfilerGUI.Properties.Resources.RunProfiler);
            mOpenPrefIcon = PictureConverter.ImageToPictureDisp(ELRORIAProfilerGUI.Properties.Resources.OpenPrefIcon);
            mFitModelIcon = PictureConverter.ImageToPictureDisp(ELRORIAProfilerGUI.Properties.Resources.FitModelIcon);
            mFitYByXIcon = PictureConverter.ImageToPictureDisp(ELRORIAProfilerGUI.Properties.Resources.FitYByXIcon);
            mTimeSeriesIcon = PictureConverter.ImageToPictureDisp(ELRORIAProfilerGUI.Properties.Resources.TimeSeriesIcon);
            mControlChartIcon = PictureConverter.ImageToPictureDisp(ELRORIAProfilerGUI.Properties.Resources.ControlChartIcon);
        }

        /// <summary>
        ///     Implements the OnDisconnection method of the IDTExtensibility2 interface.
        ///     Receives notification that the Add-in is being unloaded.
        /// </summary>
        /// <param term='disconnectMode'>
        ///      Describes how the Add-in is being unloaded.
        /// </param>
        /// <param term='custom'>
        ///      Array of parameters that are host application specific.
        /// </param>
        /// <remarks>
        ///      Whether or not this method is called depends on how the Add-in was 
        ///      instantiated.
        /// </remarks>
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref Array custom)
		{
			this.mApp = null;
			this.addInInstance = null;
			this.inApplication = null;
        }


		public void OnAddInsUpdate(ref Array custom)
		{}


		public void OnStartupComplete(ref Array custom)
		{}


        /// <summary>
        /// Fields are cleared and a collection with finalizers is forced so runtime callable
        /// wrappers on the ELRORIA and picture COM objects release before the host exits.
        /// </summary>
        public void OnBeginShutdown(ref Array custom)
	    {
            mELRORIA = null;
            mGenPrefIcon = null;
            mNewTableIcon = null;
            mTrellisIcon = null;
            mDistribIcon = null;
            mProfilerIcon = null;
            mRunIcon = null;
            mOpenPrefIcon = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        #region IRibbonExtensibility
        /// <summary>
        /// The ribbon layout is read from an embedded resource; its callback names must match the
        /// public methods of this class.
        /// </summary>
        string Office.IRibbonExtensibility.GetCustomUI(string RibbonID)
		{
            return ELRORIAProfilerGUI.Properties.Resources.Ribbon;
        }

		/// <summary>
		/// The ribbon XML asks for images by name through this callback; each name must match an
		/// image attribute in that XML. An unknown name falls back to the preferences icon instead
		/// of returning null.
		/// </summary>
		public stdole.IPictureDisp GetImage(string imageName)
		{
			if (imageName == "GeneralPrefIcon")
				return mGenPrefIcon;
			else if (imageName == "NewTableIcon")
				return mNewTableIcon;
 			else if (imageName == "TrellisIcon")
				return mTrellisIcon;
			else if (imageName == "DistribIcon")
				return mDistribIcon;
			else if (imageName == "ProfilerIcon")
				return mProfilerIcon;
 			else if (imageName == "RunProfiler")
				return mRunIcon;
 			else if (imageName == "OpenPrefIcon")
				  return mOpenPrefIcon;
			else if (imageName == "FitYByXIcon")
				return mFitYByXIcon;
			else if (imageName == "FitModelIcon")
				return mFitModelIcon;
			else if (imageName == "TimeSeriesIcon")
				return mTimeSeriesIcon;
			else if (imageName == "ControlChartIcon")
				return mControlChartIcon;
			return mOpenPrefIcon;
		}

        public void defineModel_btn_Click(Microsoft.Office.Core.IRibbonControl control)
        {
            // The model dialogs work on the active workbook, so they are not opened when none is
            // present.
            if (mApp.ActiveWorkbook != null)
            {
                DefineModel dlg = new DefineModel(mApp);
                dlg.ShowDialog();
            }
            else
            {
                MessageBox.Show(ELRORIAProfilerGUI.Properties.Resources.WorkBookError, ELRORIAProfilerGUI.Properties.Resources.Profile, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return;
        }

        public void runModel_btn_Click(Microsoft.Office.Core.IRibbonControl control)
        {
            if (mApp.ActiveWorkbook != null)
            {
                // The add-in itself is passed so the dialog can read or set the shared JMPapp
                // connection.
                RunModel dlg = new RunModel(mApp, this);
                dlg.ShowDialog();
            }
            else
            {
                MessageBox.Show(ELRORIAProfilerGUI.Properties.Resources.WorkBookError, ELRORIAProfilerGUI.Properties.Resources.Profile, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return;
        }

        /// <summary>
        /// Any failure while building the preferences dialog is reported in a message box instead
        /// of letting the exception reach the host.
        /// </summary>
        public void pref_btn_Click(Microsoft.Office.Core.IRibbonControl control)
        {
            try
            {
                PreferencesDlg p = new PreferencesDlg(this, mApp);
                p.ShowDialog();
            }
            catch
            {
                MessageBox.Show("Create transfer prefs failed");
            }
            return;
        }

        /// <summary>
        /// Transfer the prefs and selected block to ELRORIA 
        /// Select a cell or block before hitting this button
        /// </summary>
        /// <param name="control"></param>
        public void toDT_btn_Click(Microsoft.Office.Core.IRibbonControl control)
        {
            // Every transfer needs an active workbook; without one the user sees an error and
            // nothing is sent.
            if (mApp.ActiveWorkbook == null)
            {
                MessageBox.Show(ELRORIAProfilerGUI.Properties.Resources.WorkBookError, ELRORIAProfilerGUI.Properties.Resources.Transfer2ELRORIA, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            TransferPrefs transfer = new TransferPrefs(this, mApp);

            Microsoft.Office.Interop.Excel.Workbook wb = mApp.ActiveWorkbook;
            Microsoft.Office.Interop.Excel.Range selection = wb.Application.ActiveWindow.RangeSelection;
            Microsoft.Office.Interop.Excel.Worksheet sheet = wb.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;
            // A chart sheet holds no cells, so there is nothing to send.
            if (sheet == null)
                return;

            // The workbook's date system is passed along so serial date numbers in cells can be
            // converted with the right epoch.
            bool philFlag = wb.Date1904;
            string sheetTextFromCell = wb.Name;
            // The extension is dropped from the workbook name, so "Data.xlsx" gives "Data"; a name
            // whose only dot is at position 0, or with no dot, is kept whole.
            int dotpos = sheetTextFromCell.LastIndexOf('.');
            if (dotpos > 0)
                transfer.bookName = sheetTextFromCell.Substring(0, dotpos);
            else
                transfer.bookName = wb.Name;
            transfer.sheetName = sheet.Name;
            wb = null;

            // determine size of transfer
            Microsoft.Office.Interop.Excel.Range lastCell = sheet.Cells.Find("*", Type.Missing,
                          Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByRows, Microsoft.Office.Interop.Excel.XlSearchDirection.xlPrevious,
                          false, Type.Missing, Type.Missing);
            // An empty sheet has no filled cell, so there is nothing to send.
            if (lastCell == null)
                return;
            int numRows = lastCell.Row;
            // Same backward search by columns gives the rightmost used column; together with
            // numRows this bounds the transfer even when the used range has gaps.
            int numCols = sheet.Cells.Find("*", Type.Missing,
                          Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByColumns, Microsoft.Office.Interop.Excel.XlSearchDirection.xlPrevious,
                          false, Type.Missing, Type.Missing).Column;

            int numSelRows = selection.Rows.Count;
            int numSelCols = selection.Columns.Count;
            // A single cell (or nothing larger) counts as no selection, so the whole block from A1
            // to the last used row and column is sent instead. For example, with data ending at
            // row 50, column 4, one selected cell becomes A1:D50.
            if ((numSelRows <= 1) && (numSelCols <= 1))
                selection = sheet.Range[sheet.Cells[1,1],sheet.Cells[numRows,numCols]];

            // The ribbon button id picks the platform script run after the transfer; an id not
            // listed here sends the data with no script. The last argument is false for Graph
            // Builder and for the plain transfer, true for the analysis platforms.
            if (control.Id == "graphBuilder_btn")
                transfer.transferToELRORIA(selection, numRows, numCols, philFlag, "Graph Builder();", false);
            else if (control.Id == "distrib_btn")
                transfer.transferToELRORIA(selection, numRows, numCols, philFlag, "Distribution();", true);
            else if (control.Id == "fitybyx_btn")
                transfer.transferToELRORIA(selection, numRows, numCols, philFlag, "FitYbyX();", true);
            else if (control.Id == "fitmodel_btn")
                transfer.transferToELRORIA(selection, numRows, numCols, philFlag, "FitModel();", true);
            else if (control.Id == "timeseries_btn")
                transfer.transferToELRORIA(selection, numRows, numCols, philFlag, "Time Series();", true);
            else if (control.Id == "controlchart_btn")
                transfer.transferToELRORIA(selection, numRows, numCols, philFlag, "Control Chart();", true);
            else
                transfer.transferToELRORIA(selection, numRows, numCols, philFlag, null, false);

            // References are dropped so the COM wrappers for the workbook, range and sheet can be
            // released once the transfer is done.
            wb = null;
            selection = null;
            sheet = null;
            transfer = null;
        }
        #endregion
        /// <summary>
        /// Shared ELRORIA automation instance for the dialogs and transfers; it stays null until
        /// something assigns it and is cleared at shutdown.
        /// </summary>
        public ELRORIA.Application JMPapp
        {
            get { return mELRORIA; }
            set { mELRORIA = value; }
        }

        #region for converting icon image
        /// <summary>
        /// Subclassing AxHost gives access to its protected static helpers that convert between
        /// System.Drawing images and OLE pictures; the private constructor keeps it from being
        /// instantiated.
        /// </summary>
        internal class PictureConverter : System.Windows.Forms.AxHost
        {
            private PictureConverter() : base(String.Empty) { }

            public static stdole.IPictureDisp ImageToPictureDisp(Image image)
            {
                return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
            }
            /// <summary>
            /// Icons go through a bitmap because the conversion helper takes an Image.
            /// </summary>
            public static stdole.IPictureDisp IconToPictureDisp(Icon icon)
            {
                return (ImageToPictureDisp(icon.ToBitmap()));
            }

            // This to reconvert to an image if you want it back. 
            public static Image PictureDispToImage(stdole.IPictureDisp picture)
            {
                return GetPictureFromIPicture(picture);
            }
        }
        #endregion
    }
}
