/*
 * Holds the model description that the add-in reads from and writes back to a workbook name as
 * XML. ModelData is the root and holds a list of ModelParams. Each ModelParams holds Inputs and
 * Outputs lists of Parameters, and each Parameters ties a label and its bounds to a workbook range
 * name. Every lookup walks its list in order and returns the first entry whose name is equal by
 * ordinal, case-sensitive string comparison.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace PrileNo
{
    [Serializable()]
    public class Parameters
    {
        private string mName = null;
        private double mMin = 0.0;
        private double mMax = 0.0;
        private double mInitial = 0.0;
        /// <summary>
        /// Serialized as the "cell" attribute; no code here reads it back.
        /// </summary>
        private string mCellDisplay = null;
        /// <summary>
        /// The range name that predictGroup, SetInputValue and GetResponseValue resolve through
        /// WorkbookRangeName.GetRange to reach the cell.
        /// </summary>
        private string mCellRangeName = null;
        private string mPendingCellName = null;

        private Microsoft.Office.Interop.Excel.Range mPendingRange = null;

        [XmlAttribute("name")]
        public string name
        {
            get
            {
                return mName;
            }

            set
            {
                mName = value;
            }
        }

        [XmlAttribute("cell")]
        public string cell
        {
            get
            {
                return mCellDisplay;
            }

            set
            {
                mCellDisplay = value;
            }
        }

        [XmlAttribute("cellStorage")]
        public string cellStorage
        {
            get
            {
                return mCellRangeName;
            }

            set
            {
                mCellRangeName = value;
            }
        }

        /// <summary>
        /// If an attribute is missing from the XML, the field keeps its 0.0 default. For outputs,
        /// predictGroup widens these bounds with each value it computes.
        /// </summary>
        [XmlAttribute("minimum")]
        public double minimum
        {
            get
            {
                return mMin;
            }

            set
            {
                mMin = value;
            }
        }

        [XmlAttribute("maximum")]
        public double maximum
        {
            get
            {
                return mMax;
            }

            set
            {
                mMax = value;
            }
        }


        [XmlAttribute("initial")]
        public double initial
        {
            get
            {
                return mInitial;
            }

            set
            {
                mInitial = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this value and pendingRange out of the XML, so neither survives a
        /// serialize and deserialize round trip.
        /// </summary>
        [XmlIgnore]
        public string cellUpdate
        {
            get
            {
                return mPendingCellName;
            }

            set
            {
                mPendingCellName = value;
            }
        }

        [XmlIgnore]
        public Microsoft.Office.Interop.Excel.Range pendingRange
        {
            get
            {
                return mPendingRange;
            }

            set
            {
                mPendingRange = value;
            }
        }        
    }

    [XmlRoot("ModelParams", IsNullable = false)]
    public class ModelParams
    {
        private string mName = null;
        private string mConstraints = null;

        /// <summary>
        /// Without an XmlAttribute, name is written as a child element, not as an attribute like
        /// constraints.
        /// </summary>
        public string name
        {
            get
            {
                return mName;
            }

            set
            {
                mName = value;
            }
        }

        [XmlAttribute("Constraints")]
        public string constraints
        {
            get
            {
                return mConstraints;
            }

            set
            {
                mConstraints = value;
            }
        }

        /// <summary>
        /// XmlArrayItem tells the serializer the element type of the untyped ArrayList. The foreach
        /// loops below cast every entry to Parameters.
        /// </summary>
        [XmlArray("Inputs")]
        [XmlArrayItem("Parameters", typeof(Parameters))]
        public ArrayList inputs = new ArrayList();


        [XmlArray("Outputs")]
        [XmlArrayItem("Parameters", typeof(Parameters))]
        public ArrayList outputs = new ArrayList();

        /// <summary>
        /// A null name matches an entry whose name is also null.
        /// </summary>
        public Parameters locateInput(string name)
        {
            foreach (Parameters param in inputs)
            {
                if (name == param.name)
                    return param;
            }

            return null;
        }

        public Parameters locateOutput(string name)
        {
            foreach (Parameters param in outputs)
            {
                if (name == param.name)
                    return param;
            }

            return null;
        }
    }

    [XmlRoot("ModelData", IsNullable = false)]
    public class ModelData
    {
        [XmlArray("ProfilerModels")]
        [XmlArrayItem("Models", typeof(ModelParams))]
        public ArrayList modelData = new ArrayList();

        public int Count
        {
            get
            {
                return modelData.Count;
            }
        }
        
        /// <summary>
        /// SetCurrentModel uses this lookup. If two models share a name, the earlier one always
        /// wins.
        /// </summary>
        public ModelParams locate(string inModel)
        {
            foreach (ModelParams model in modelData)
            {
                if (inModel == model.name)
                    return model;
            }

            return null;
        }

        public int locateIndex(string name)
        {
            foreach (ModelParams model in modelData)
            {
                // IndexOf gives this entry's own position, because ModelParams uses reference
                // equality.
                if (name == model.name)
                    return modelData.IndexOf(model);
            }

            return -1;
        }

        /// <summary>
        /// Duplicate names are not checked. A second model named "A" is appended but can never be
        /// reached by locate.
        /// </summary>
        public ModelParams Add(string modelName)
        {
            ModelParams newModel = new ModelParams();

            newModel.name = modelName;
            modelData.Add(newModel);

            return newModel;
        }

        /// <summary>
        /// Removes only the first model with that name. An unknown name does nothing.
        /// </summary>
        public void Remove(string modelName)
        {
            ModelParams curModel = locate(modelName);

            if(curModel != null)
                modelData.Remove(curModel);
        }
    }
}
