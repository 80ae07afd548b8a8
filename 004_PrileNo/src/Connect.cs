using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Extensibility;
using System.Resources;
using System.Reflection;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;
using PrileNo.Properties;

namespace PrileNo
{
  /// <summary>The object for implementing an Add-in.</summary>
  /// <seealso class='IDTExtensibility2' />
  [GuidAttribute("3B32EF74-F20D-46F6-9C81-397072810026")]
  public class Connect : System.Runtime.InteropServices.StandardOleMarshalObject, Extensibility.IDTExtensibility2, IAddInExports
  {
        /// <summary>
        /// These fields hold the state of a single session. Initialize fills the workbook-level
        /// fields, and SetCurrentModel chooses the model that the per-index calls work on.
        /// </summary>
        private Object applicationObject;
        private Object addInInstance;
        private Microsoft.Office.Interop.Excel.Application mApp = null;
        private Microsoft.Office.Interop.Excel.Workbook mActiveWb = null;
        private WorkbookRangeName mWrn = null;
        private ModelParams mCurrentModel = null;
        private ModelData mModelData = null;

        /// <summary>
        /// These cache the cell ranges of the current model for predictGroup. SetCurrentModel
        /// resets them to null, so they are rebuilt for the next model.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range[] mIRange = null;
        private Microsoft.Office.Interop.Excel.Range[] mORange = null;

        private string mModelXML = "";
        private string mErrorMsg = "";
        /// <summary>
        /// This is the result buffer that predictGroup returns. The same array is reused across
        /// calls, so callers see it change on the next call.
        /// </summary>
        private double[,] mYTerms = null;
        private string mModelNames = "";

        #region Public Methods
        /// <summary>Implements the constructor for the Add-in object.</summary>
        /// <remarks>Place your initialization code within this method.</remarks>
        public Connect()
        {
        }

        public Object AppObject
        {
            get
            {
                return applicationObject;
            }
        }

        /// <summary>Implements the OnConnection method of the IDTExtensibility2 interface.</summary>
        /// <param name='appObject'>Gets the root object of the host application.</param>
        /// <param name='connectMode'>Describes how the Add-in is being loaded.</param>
        /// <param name='addInInst'>Object representing this Add-in.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnConnection(Object application, Extensibility.ext_ConnectMode connectMode,
                                  Object addInInst, ref System.Array custom)
        {
            // In external mode no host application object is stored, so mApp stays null. Every API
            // call that needs the workbook then fails.
            if (connectMode != Extensibility.ext_ConnectMode.ext_cm_External)
            {
                this.applicationObject = application;
                this.addInInstance = addInInst;
                ((Microsoft.Office.Core.COMAddIn)addInInst).Object = this;

                mApp = application as Microsoft.Office.Interop.Excel.Application;
            }

            // When the add-in is loaded after startup, the host will not send its own
            // OnStartupComplete, so it is raised here.
            if (connectMode != Extensibility.ext_ConnectMode.ext_cm_Startup)
            {
                OnStartupComplete(ref custom);
            }
        }

        /// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being unloaded.</summary>
        /// <param name='disconnectMode'>Describes how the Add-in is being unloaded.</param>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
            // On host shutdown, OnBeginShutdown has already been raised by the host, so it is only
            // called here for other unload modes.
            if (disconnectMode != Extensibility.ext_DisconnectMode.ext_dm_HostShutdown)
            {
                OnBeginShutdown(ref custom);
            }
        }

        /// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface. Receives notification that the collection of Add-ins has changed.</summary>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />		
        public void OnAddInsUpdate(ref System.Array custom)
        {
        }

        /// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface. Receives notification that the host application has completed loading.</summary>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnStartupComplete(ref System.Array custom)
        {
        }

        /// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface. Receives notification that the host application is being unloaded.</summary>
        /// <param name='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnBeginShutdown(ref System.Array custom)
        {
            // Each release sits in its own try block, so one failing release does not stop the
            // remaining cleanup. The finally block always forces a collection, so the released COM
            // wrappers are finalized before unload.
            try
            {
                try
                {
                    if (mApp != null)
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(mApp);
                }
                catch (ArgumentException ae) { };

                try
                {
                    if (mActiveWb != null)
                    {
                        // With SaveChanges left out, Excel asks the user about unsaved edits.
                        mActiveWb.Close(Type.Missing, Type.Missing, Type.Missing);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(mActiveWb);
                    }
                }
                catch (ArgumentException ae) { };

                if (mModelXML != null)
                    mModelXML = null;
                if (mModelData != null)
                    mModelData = null;
                if (mModelNames != null)
                    mModelNames = null;
                if (mWrn != null)
                    mWrn = null;
                if (mCurrentModel != null)
                    mCurrentModel = null;

                try
                {
                    if (mIRange != null)
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(mIRange);
                }
                catch (ArgumentException ae) { };

                try
                {
                    if (mORange != null)
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(mORange);
                }
                catch (ArgumentException ae) { };

                if (mYTerms != null)
                    mYTerms = null;

                try
                {
                    if (applicationObject != null)
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(applicationObject);
                }
                catch (ArgumentException ae) { };

                try
                {
                    if (addInInstance != null)
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(addInInstance);
                }
                catch (ArgumentException ae) { };
            }
            finally
            {
                // The collection followed by a wait for finalizers lets Excel's COM references be
                // dropped while the add-in unloads, rather than at some later point.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }
        #endregion Public Methods

        #region API Methods
        /// <summary>
        /// Initialize the model data. Must be called to initialize the exchange of data.
        /// </summary>
        /// <returns>true if successful, false otherwise</returns>
        public bool Initialize()
        {
            // This must run before any other API call. It loads the model XML from the workbook
            // name "ELRORIA_ModelData" and the model list from "ELRORIA_Models" in the active
            // workbook. Any exception, such as a missing or unparsable name, returns false.
            bool success = false;

            try
            {
                // The active workbook is fixed at this moment. Later calls keep using it even if
                // the user switches to another workbook.
                mActiveWb = mApp.ActiveWorkbook;
                mModelXML = Utility.GetString(mActiveWb, "ELRORIA_ModelData");

                //Deserialize the model
                mModelData = xmlSerialization<ModelData>.DeserializeObject(mModelXML);

                if (mModelData == null)
                {
                    success = false;
                }

                // The model names are returned exactly as stored. They are not parsed or checked
                // against mModelData.
                mModelNames = Utility.GetString(mActiveWb, "ELRORIA_Models");

                mWrn = new WorkbookRangeName(mActiveWb);
                success = (mWrn != null);
            }

            catch
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Returns the number of model names to iterate over.
        /// </summary>
        /// <returns></returns>
        public int GetModelCount()
        {
            // This returns -1 when Initialize has not loaded any model data, so callers can tell
            // that case apart from a workbook that holds zero models.
            if (mModelData != null)
                return mModelData.Count;

            return -1;
        }

        /// <summary>
        /// Returns the model names. 
        /// </summary>
        /// <returns>String representation of model names</returns>
        public string GetModelNames()
        {
            return mModelNames;
        }

        /// <summary>
        /// Returns the models
        /// </summary>
        /// <returns>String representation of the models</returns>
        public Object GetModels()
        {
            return mModelXML;
        }

        /// <summary>
        /// Returns the last error that occurred.
        /// </summary>
        /// <returns></returns>
        public string GetLastError()
        {
            return mErrorMsg;
        }

        /// <summary>
        /// Perform computation. Triggers spreadsheet computation and updates
        /// and model statistics as needed.
        /// </summary>
        /// <returns>true if calculation went without error, false otherwise</returns>
        public bool CalculateResponse()
        {
            // This only recalculates. Inputs must already have been written with SetInputValue,
            // and responses are then read with GetResponseValue.
            if (mApp == null)
                return false;

            try
            {
                mApp.Calculate();
            }

            catch
            {
                mErrorMsg = Resources.ComputationError_msg;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the object to the current model to perform the functions
        /// GetInput*, GetNumInputs, GetResponse*, GetNumResponses below
        /// </summary>
        /// <param name="model">Name of the model to query</param>
        /// <returns>true if the set was successful, false otherwise</returns>
        public bool SetCurrentModel(string model)
        {
            // The model is matched by exact, case-sensitive name. The first model with that name
            // wins, and an unknown name leaves mCurrentModel null.
            bool status = false;

            if (mModelData != null)
            {
                mCurrentModel = mModelData.locate(model);
                status = (mCurrentModel != null);
            }

            //Clear out the ranges so they can be extracted later
            mIRange = null;
            // The ranges are cleared even when the lookup fails, so cached cells from the previous
            // model are never applied to a different one.
            mORange = null;

            //Clear out cached terms
            mYTerms = null;

            return status;
        }

        /// <summary>
        /// Sets the constraint string. Updates the underlying model storage and
        /// saves the workbook.
        /// </summary>
        /// <param name="constraintString">XML subset representing the constraint string to store</param>
        /// <returns>true if successful, false if an error occurs</returns>
        public bool SetConstraints(string constraintString)
        {
            // The constraint text is stored on the in-memory model first. The whole ModelData is
            // then serialized again, because the workbook keeps a single name for all models.
            if (mCurrentModel == null)
                return false;

            mCurrentModel.constraints = constraintString;

            //Reserialize the model data, replace the name in Excel
            if (mWrn != null && mModelData != null)
            {
                string xmlOutbound = xmlSerialization<ModelData>.SerializeObject(mModelData);

                try
                {
                    // The old name is deleted first, because adding a name that already exists is
                    // not attempted here. A failed delete is ignored, for example when the name is
                    // missing.
                    mWrn.Delete("ELRORIA_ModelData");
                }

                catch { };

                try
                {
                    // If the add fails after the delete, the workbook is not saved and the call
                    // fails. The in-memory model still keeps the new constraints.
                    mWrn.AddString("ELRORIA_ModelData", xmlOutbound);
                }

                catch
                {
                    mErrorMsg = Resources.ConstraintsSaveError_msg;

                    MessageBox.Show(mErrorMsg);
                    return false;
                }

                try
                {
                    // Save errors are swallowed. The method still returns true once the name step
                    // has been attempted.
                    mActiveWb.Save();
                }

                catch { };

            }

            else
                return false;

            return true;
        }

        /// <summary>
        /// Retrieves the currently set constraint string without having to retrieve
        /// the entire model.
        /// </summary>
        /// <returns></returns>
        public string GetConstraints()
        {
            string result = "";

            // With no current model this returns an empty string. A model without constraints
            // returns null.
            if (mCurrentModel == null)
                return result;

            return mCurrentModel.constraints;
        }


        /// <summary>
        /// Retrieve the number of inputs in the currently selected model
        /// </summary>
        /// <returns>the number of inputs</returns>
        public int GetNumInputs()
        {
            if (mCurrentModel == null)
                return 0;

            return mCurrentModel.inputs.Count;
        }


        /// <summary>
        /// Retrieve the number of responses in the currently selected model
        /// </summary>
        /// <returns>the number of responses</returns>
        public int GetNumResponses()
        {
            if (mCurrentModel == null)
                return 0;

            return mCurrentModel.outputs.Count;
        }

        /// <summary>
        /// Predict group of input terms to get outputs
        /// </summary>
        /// <param name="xTerms">Array of input terms</param>
        /// <returns>Results of those inputs, NULL if an error occurs</returns>
        public double[,] predictGroup(double[,] xTerms)
        {
            // xTerms is laid out as rows × inputs and the result as rows × outputs. For example, a
            // 3×2 input for a model with 4 outputs yields a 3×4 array.
            if (mCurrentModel == null)
            {
                mErrorMsg = Resources.CurrentModelNull_msg;

                MessageBox.Show(mErrorMsg);
                return null;
            }

            if (xTerms == null)
            {
                mErrorMsg = Resources.NoInputs_msg;

                MessageBox.Show(mErrorMsg);
                return null;
            }

            int yDim = mCurrentModel.outputs.Count;
            int xDim = xTerms.GetLength(0);

            try
            {
                if (mYTerms == null || mYTerms.GetLength(0) != xDim || mYTerms.GetLength(1) != yDim)
                    mYTerms = new double[xDim, yDim];

                // The column count of xTerms decides how many inputs are written. Those columns
                // are matched to the model inputs by index, starting at 0.
                int inputDim = xTerms.GetLength(1);
                Parameters iParam = null;

                //get input ranges if not already created
                if (mIRange == null)
                {
                    mIRange = new Microsoft.Office.Interop.Excel.Range[inputDim];

                    // Any input entry that is not a Parameters object, or whose stored range name
                    // cannot be resolved, aborts the whole batch with a message box.
                    for (int r = 0; r < inputDim; r++)
                    {
                        iParam = mCurrentModel.inputs[r] as Parameters;

                        if (iParam != null)
                        {
                            try
                            {
                                mIRange[r] = mWrn.GetRange(iParam.cellStorage);
                            }

                            catch
                            {
                                mErrorMsg = string.Format(Resources.InRangeUnavailable_msg, r);

                                MessageBox.Show(mErrorMsg);
                                return null;
                            }
                        }

                        else
                        {
                            mErrorMsg = string.Format(Resources.ModelParamNull_msg, r);

                            MessageBox.Show(mErrorMsg);
                            return null;
                        }
                    }
                }

                //get output range if not already created
                if (mORange == null)
                {
                    mORange = new Microsoft.Office.Interop.Excel.Range[yDim];

                    // An output entry that is not a Parameters object leaves its slot null. The
                    // read loop below then reports that slot as an error.
                    for (int r = 0; r < yDim; r++)
                    {
                        iParam = mCurrentModel.outputs[r] as Parameters;

                        if (iParam != null)
                        {
                            try
                            {
                                mORange[r] = mWrn.GetRange(iParam.cellStorage);
                            }

                            catch
                            {
                                mErrorMsg = string.Format(Resources.OutRangeUnavailable_msg, r);

                                MessageBox.Show(mErrorMsg);
                                return null;
                            }
                        }
                    }
                }

                //iterate over inputs and store responses
                for (int xIndex = 0; xIndex < xDim; xIndex++) 
                {
                    for (int xVar = 0; xVar < inputDim; xVar++)
                    {
                        if (mIRange[xVar] != null)
                        {
                            try
                            {
                                // The value is written to the whole range. A multi-cell range
                                // receives the same value in every cell.
                                mIRange[xVar].set_Value(Type.Missing, xTerms[xIndex, xVar]);
                            }

                            catch
                            {
                                mErrorMsg = string.Format(Resources.InRangeSet_msg, xVar);

                                MessageBox.Show(mErrorMsg);

                                return null;//handle error (compile errors)
                            }
                        }

                        else
                        {
                            mErrorMsg = string.Format(Resources.InRangeIncorrect_msg, xVar);

                            MessageBox.Show(mErrorMsg);

                            return null;//handle error (compile errors)
                        }
                    }                    
                    
                    try
                    {
                        mApp.Calculate();
                    }

                    catch
                    {
                        mErrorMsg = "Error: Unable to perform computation, please check your formula";

                        MessageBox.Show(mErrorMsg);
                        return null;
                    }

                    for (int yVar = 0; yVar < yDim; yVar++)
                    {
                        if (mORange[yVar] != null)
                        {
                            //Get the responses
                            try
                            {
                                // The cast needs Value2 to be a double. Text, an error value or a
                                // multi-cell array throws, and that cell is then recorded as NaN
                                // without showing a message.
                                mYTerms[xIndex, yVar] = (double)mORange[yVar].Value2;
                            }

                            catch(Exception re)
                            {
                                // Only the message is stored here. The batch carries on, so
                                // GetLastError reports the last missing value.
                                mErrorMsg = string.Format(Resources.MissingValue_msg, xIndex, yVar);

                                mYTerms[xIndex, yVar] = double.NaN;
                            }


                            //Update min/max if necessary
                            iParam = mCurrentModel.outputs[yVar] as Parameters;

                            if (mYTerms[xIndex, yVar] < iParam.minimum)
                                iParam.minimum = mYTerms[xIndex, yVar];

                            else if (mYTerms[xIndex, yVar] > iParam.maximum)
                                iParam.maximum = mYTerms[xIndex, yVar];                            
                        }
                        
                        else
                        {
                            mErrorMsg = string.Format(Resources.OurRangeIncorrect_msg, yVar);
                            
                            MessageBox.Show(mErrorMsg);
                            
                            return null;//handle error (compile errors)
                        }
                    }
                }
            }
            catch(Exception ie)
            {
                mErrorMsg = Resources.DoesNotCompute_msg;

                MessageBox.Show(mErrorMsg);

                return null;//handle error
            }
            
            return mYTerms;
        }

        /// <summary>
        /// Retrieves the input name associated with a particular index
        /// </summary>
        /// <param name="idx">zero based index</param>
        /// <returns>name of input, null if an error occurs</returns>
        public string GetInputLabel(int idx)
        {
            // The index is zero-based. Values outside the range return null instead of throwing.
            if (mCurrentModel == null || idx < 0 || mCurrentModel.inputs.Count <= idx)
                return null;

            // This cast throws if the entry is not a Parameters object. The bounds check does not
            // guard against that.
            return ((Parameters)mCurrentModel.inputs[idx]).name;
        }

        /// <summary>
        /// Retrieves the minimum input value
        /// </summary>
        /// <param name="idx">zero based index</param>
        /// <returns>minimum input value, 0 if an error occurs</returns>
        public double GetInputMin(int idx)
        {
            // These getters return 0.0 for a bad index or when no model is set. That value cannot
            // be told apart from a real 0 minimum.
            if (mCurrentModel == null || idx < 0 || mCurrentModel.inputs.Count <= idx)
                return 0.0;

            return ((Parameters)mCurrentModel.inputs[idx]).minimum;
        }

        /// <summary>
        /// Retrieves the maximum input value
        /// </summary>
        /// <param name="idx">zero based index</param>
        /// <returns>maximum input value, 0 if an error occurs</returns>
        public double GetInputMax(int idx)
        {
            if (mCurrentModel == null || idx < 0 || mCurrentModel.inputs.Count <= idx)
                return 0.0;

            return ((Parameters)mCurrentModel.inputs[idx]).maximum;
        }

        /// <summary>
        /// Retrieves the initial input value
        /// </summary>
        /// <param name="idx">zero based index</param>
        /// <returns>initial input value, 0 if an error occurs</returns>
        public double GetInputInitial(int idx)
        {
            if (mCurrentModel == null || idx < 0 || mCurrentModel.inputs.Count <= idx)
                return 0.0;

            return ((Parameters)mCurrentModel.inputs[idx]).initial;
        }

        /// <summary>
        /// Retrieves the workbook range name that holds the input's cell
        /// </summary>
        /// <param name="idx">zero based index</param>
        /// <returns>range name of the input, null if an error occurs</returns>
        public string GetInputRangeName(int idx)
        {
            return GetRangeName(mCurrentModel == null ? null : mCurrentModel.inputs, idx,
                Resources.InModelNull_msg, Resources.InRangeName_msg, Resources.InRangeNull_msg);
        }

        /// <summary>
        /// Retrieves the workbook range name that holds the response's cell
        /// </summary>
        /// <param name="idx">zero based index</param>
        /// <returns>range name of the response, null if an error occurs</returns>
        public string GetResponseRangeName(int idx)
        {
            return GetRangeName(mCurrentModel == null ? null : mCurrentModel.outputs, idx,
                Resources.OutModelNull_msg, Resources.OutRangeName_msg, Resources.OutRangeNull_msg);
        }

        /// <summary>
        /// A bad index gives null as the label getters do; an entry that is not a Parameters
        /// object, one without a range name, or a name that no longer leads to a range gives
        /// null with the matching message for GetLastError.
        /// </summary>
        private string GetRangeName(System.Collections.ArrayList terms, int idx, string modelNullMsg, string nameMsg, string rangeNullMsg)
        {
            if (terms == null || idx < 0 || terms.Count <= idx)
                return null;

            Parameters param = terms[idx] as Parameters;
            if (param == null)
                mErrorMsg = modelNullMsg;
            else if (string.IsNullOrEmpty(param.cellStorage))
                mErrorMsg = nameMsg;
            else if (mWrn == null || mWrn.GetRange(param.cellStorage) == null)
                mErrorMsg = rangeNullMsg;
            else
                return param.cellStorage;

            return null;
        }

        /// <summary>
        /// Retrieves the output/response name associated with a particular index
        /// </summary>
        /// <param name="idx">zero based index</param>
        /// <returns>name of output, null if an error occurs</returns>
        public string GetResponseLabel(int idx)
        {
            if (mCurrentModel == null || idx < 0 || mCurrentModel.outputs.Count <= idx)
                return null;

            return ((Parameters)mCurrentModel.outputs[idx]).name;
        }

        /// <summary>
        /// Retrieves the base output associated with a particular index
        /// </summary>
        /// <param name="idx">zero based index</param>
        /// <returns>initial output, 0 if an error occurs</returns>
        public double GetResponseInitial(int idx)
        {
            if (mCurrentModel == null || idx < 0 || mCurrentModel.outputs.Count <= idx)
                return 0.0;

            return ((Parameters)mCurrentModel.outputs[idx]).initial;
        }

        /// <summary>
        /// Retrieves the minimum response value
        /// </summary>
        /// <param name="idx">zero based index</param>
        /// <returns>min response value, 0 if an error occurs</returns>
        public double GetResponseMin(int idx)
        {
            if (mCurrentModel == null || idx < 0 || mCurrentModel.outputs.Count <= idx)
                return 0.0;

            return ((Parameters)mCurrentModel.outputs[idx]).minimum;
        }

        /// <summary>
        /// Retrieves the maximum response value
        /// </summary>
        /// <param name="idx">zero based index</param>
        /// <returns>max response value, 0 if an error occurs</returns>
        public double GetResponseMax(int idx)
        {
            if (mCurrentModel == null || idx < 0 || mCurrentModel.outputs.Count <= idx)
                return 0.0;

            // Unlike its siblings, this uses "as" and not a cast, so an entry that is not a
            // Parameters object throws NullReferenceException instead of InvalidCastException.
            return (mCurrentModel.outputs[idx] as Parameters).maximum;
        }

        /// <summary>
        /// Sets a named input to a particular value. Must be successful to perform evaluation
        /// </summary>
        /// <param name="idx">index to set</param>
        /// <param name="inValue">input value</param>
        /// <returns>true if successful, false if an error occurred</returns>
        public bool SetInputValue(int idx, double inValue)
        {
            // The range is looked up on every call and not cached. The value is only written, and
            // no recalculation follows, so CalculateResponse must run before responses are read.
            if (mCurrentModel == null || idx < 0 || mCurrentModel.inputs.Count <= idx)
            {
                mErrorMsg = Resources.InIndexRange_msg;

                MessageBox.Show(mErrorMsg);
                return false;
            }

            Microsoft.Office.Interop.Excel.Range rng = null;
            Parameters iParam = mCurrentModel.inputs[idx] as Parameters;

            if (iParam != null)
            {
                //Get the range for the input
                try
                {
                    rng = mWrn.GetRange(iParam.cellStorage);
                }

                catch
                {
                    mErrorMsg = Resources.InRangeInvalid_msg;

                    MessageBox.Show(mErrorMsg);
                    return false;
                }
            }

            else
            {
                mErrorMsg = Resources.InModelNull_msg;

                MessageBox.Show(mErrorMsg);
                return false;
            }

            //Can update if successful
            if (rng != null)
            {
                try
                {
                    rng.set_Value(Type.Missing, inValue);
                    rng = null;
                }

                catch
                {
                    mErrorMsg = Resources.RangeValueError_msg;
                    MessageBox.Show(mErrorMsg);

                    return false;
                }
            }

            else
            {
                mErrorMsg = Resources.InvalidRangeNull_msg;
                MessageBox.Show(mErrorMsg);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Retrieve a response value
        /// </summary>
        /// <param name="idx">index of response value to retrieve</param>
        /// <returns>named response field, default of 0 if an error occurs</returns>
        public double GetResponseValue(int idx)
        {
            // Reading does not trigger a calculation. The value reflects the last recalculation.
            if (mCurrentModel == null || idx < 0 || mCurrentModel.outputs.Count <= idx)
            {
                mErrorMsg = Resources.OutIndexRange_msg;

                MessageBox.Show(mErrorMsg);
                return 0.0;
            }

            double outVal = 0.0;
            Microsoft.Office.Interop.Excel.Range rng = null;
            Parameters oParam = mCurrentModel.outputs[idx] as Parameters;

            //Get the range for the output
            if (oParam != null)
            {
                try
                {
                    rng = mWrn.GetRange(oParam.cellStorage);
                }

                catch
                {

                    mErrorMsg = Resources.OutRangeInvalid_msg;

                    MessageBox.Show(mErrorMsg);
                    return 0.0;
                }
             }

            if (rng != null)
            {
                try
                {
                    // The cell must hold a number. An empty cell or a text cell throws, and that
                    // case returns 0.0.
                    outVal = (double)rng.Value2;
                    rng = null;
                }

                catch
                {

                    mErrorMsg = Resources.NoResponse_msg;

                    MessageBox.Show(mErrorMsg);
                    return 0.0;
                }
            }

            else
            {
                // An output entry that is not a Parameters object reaches this point. A message is
                // shown, and 0.0 is returned.
                mErrorMsg = Resources.OutRangeNull_msg;

                MessageBox.Show(mErrorMsg);
            }

            return outVal;
        }
        #endregion API Methods
    }

    #region Utility classes for serialization
    /// <summary>
    /// Converts between a type and the UTF-8 XML text that is kept in workbook names. It is used
    /// for ModelData, which is read and written as a whole.
    /// </summary>
    internal class xmlSerialization<T>
    {
        public static string SerializeObject(T obj)
        {
            try
            {
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(T));
                // The writer emits UTF-8, which matches the decoding in Utf8ByteArray2String.
                // Other encodings would garble non-ASCII text.
                System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, Encoding.UTF8);

                xs.Serialize(xmlTextWriter, obj);

                // The XML declaration produced by the writer is kept in the returned text.
                return Utility.Utf8ByteArray2String(((System.IO.MemoryStream)xmlTextWriter.BaseStream).ToArray());
            }

            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
        }

        /// <summary>
        /// Deserialize the xml string into the given object
        /// </summary>
        public static T DeserializeObject(string xmlString)
        {
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            // Deserialization throws when the input string is empty or malformed. Initialize
            // catches this and returns false.
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(Utility.String2Utf8ByteArray(xmlString));

            return (T)xmlSerializer.Deserialize(memoryStream);
        }
    }

    public class Utility
    {
        public static string Utf8ByteArray2String(byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();

            return encoding.GetString(characters);
        }

        public static Byte[] String2Utf8ByteArray(string xmlStr)
        {
            UTF8Encoding encoding = new UTF8Encoding();

            return encoding.GetBytes(xmlStr);
        }

        public static string rangeNameChecksum(string inMsg)
        {
            // This returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters. For example,
            // 16 hash bytes each become two characters.
            System.Security.Cryptography.MD5 x = System.Security.Cryptography.MD5.Create();

            byte[] bs = String2Utf8ByteArray(inMsg);
            bs = x.ComputeHash(bs);

            System.Text.StringBuilder s = new System.Text.StringBuilder();

            foreach (byte b in bs)
            {
                s.Append(b.ToString("x2"));
            }

            string password = s.ToString();
            return password;
        }

        public static string MakeContentString(string inString)
        {
            string content = "";

            return content;
        }

        /// <summary>
        /// This reads a text value stored in a workbook name. A missing name or any error returns
        /// an empty string, not null.
        /// </summary>
        public static string GetString(Microsoft.Office.Interop.Excel.Workbook wb, string key)
        {
            string result = "";
            string valString = null;
            Microsoft.Office.Interop.Excel.Name name = null;

            try
            {
                name = wb.Names.Item(key, Type.Missing, Type.Missing);

                if (name != null)
                {
                    valString = name.Value;
                    name = null;

                    if (valString != null)
                    {
                        // A value marked with "Partitions:N" means the text is split across the
                        // names key.0 to key.(N-1). These parts are joined in index order.
                        if (valString.Contains("=\"'Partitions:"))
                        {

                            // The count is the text after the last colon, with trailing = ' "
                            // characters trimmed. For example, ="'Partitions:3'" gives "3".
                            int pos = valString.LastIndexOf(':');
                            pos += 1;

                            int numParts;

                            char[] charsToTrim = { '=', '\'', '"' };
                            string partStr = valString.Substring(pos).TrimEnd(charsToTrim);

                            // A count that cannot be parsed yields an empty string.
                            if (int.TryParse(partStr, out numParts) == true)
                            {
                                for (int i = 0; i < numParts; i++)
                                {
                                    string key2 = key + "."+ i.ToString();
                                    name = wb.Names.Item(key2, Type.Missing, Type.Missing);

                                    if (name != null)
                                    {
                                        valString = name.Value;
                                        name = null;

                                        // Each part is unwrapped in the same way as a single value
                                        // below.
                                        if (valString != null)
                                            result += valString.Substring(3, valString.Length - 5);
                                    }
                                }
                            }
                        }

                        else
                        {
                            // Stored values look like ="'text'". Skipping 3 characters and
                            // dropping the last 2 leaves the text. For example, ="'abc'" has
                            // length 8, and Substring(3, 3) gives "abc".
                            result = valString.Substring(3, valString.Length - 5);
                        }

                        // Quotes that the formula text doubles are turned back into single quotes.
                        // For example, ""x"" becomes "x".
                        if (result != null)
                            result = result.Replace("\"\"", "\"");
                    }
                }
            }

            catch
            {
                //name exception handling
            }

            finally
            {
                if (name != null)
                    name = null;
            }

            return result;
        }

        /// <summary>
        /// Only string values are stored. Any other value is skipped without an error, and failures
        /// are swallowed.
        /// </summary>
        static void _CreateRangeName(Microsoft.Office.Interop.Excel.Workbook workbook,
                             string name, object val)
        {
            bool visible = false;
            Microsoft.Office.Interop.Excel.Names xlNames = null;

            try
            {
                string val_as_string = val as string;

                if (val_as_string != null)
                {
                    /* add quotes around value, so that we
                     * handle the case where val includes spaces
                     */
                    val_as_string = String.Format("'{0}'", val_as_string);
                    xlNames = workbook.Names;

                    // The name is added as hidden. The quotes added above are the ones GetString
                    // strips when reading the value back.
                    xlNames.Add(name, val_as_string,
                                visible, Type.Missing, Type.Missing,
                                XlCategoryType.xlAutomaticScale,
                                Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing);
                    xlNames = null;
                }
            }

            catch (Exception e)
            {

            }

            finally
            {
                if (xlNames != null)
                    xlNames = null;
            }
        }
    }
    #endregion Utility classes for serialization
}
