/*
 * Defines the XML-serializable model description: a ModelData list of ModelParams, and each
 * ModelParams holds ordered input and output lists of Parameters. Every lookup is a linear scan
 * with exact, case-sensitive name comparison that returns the first match, so a duplicate name
 * hides any later entry with the same name. The XmlArray and XmlArrayItem attributes set the
 * element names and tell the serializer what type the untyped ArrayLists hold. Parameters also
 * carry Excel range state marked XmlIgnore, which lives only in memory and is lost when the object
 * is serialized and read back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace ELRORIAProfilerGUI
{
    [XmlRoot("ModelParams", IsNullable = false)]
    public class ModelParams
    {
        /// <summary>
        /// The ArrayList is untyped, so the XmlArrayItem type is what lets the serializer write and
        /// read each entry as a Parameters element.
        /// </summary>
        [XmlArray("Inputs")]
        [XmlArrayItem("Parameters", typeof(Parameters))]
        public ArrayList inputs = new ArrayList();
        [XmlArray("Outputs")]
        [XmlArrayItem("Parameters", typeof(Parameters))]
        public ArrayList outputs = new ArrayList();
        private string mName;
        private string mConstraints;

        /// <summary>
        /// Has no XML attribute, so the serializer writes this public property as a child element
        /// rather than as an attribute like constraints.
        /// </summary>
        public string name
        {
            get { return mName; }
            set { mName = value; }
        }
        [XmlAttribute("Constraints")]
        public string constraints
        {
            get { return mConstraints; }
            set { mConstraints = value; }
        }

        /// <summary>
        /// Returns the first input whose name equals the argument, or null if none matches.
        /// locateOutput does the same over the outputs list.
        /// </summary>
        public Parameters locateInput(string name)
        {
            foreach (Parameters p in inputs)
            {
                if (name == p.name)
                {
                    return p;
                }
            }
            return null;
        }

        public Parameters locateOutput(string name)
        {
            foreach (Parameters p in outputs)
            {
                if (name == p.name)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves the first parameter with this name one place up or down in the inputs or outputs
        /// list. It does nothing if the name is absent or the item is already at that end. Example:
        /// for [A,B,C], moving B up removes index 1 to give [A,C], then inserts B at 0 to give
        /// [B,A,C].
        /// </summary>
        public void moveItem(string name, bool bInput, bool bUp)
        {
            ArrayList arr = bInput ? inputs : outputs;
            foreach (Parameters p in arr)
            {
                if (name == p.name)
                {
                    int index = arr.IndexOf(p);
                    if (index < 0) return;

                    if (bUp)
                    {
                        if (index <= 0) break;
                        arr.RemoveAt(index);
                        arr.Insert(index - 1, p);
                    }
                    else
                    {
                        // The last index is Count-1, so an item there can't move further down.
                        if (index >= (arr.Count - 1)) break;
                        arr.RemoveAt(index);
                        arr.Insert(index + 1, p);
                    }
                    // Required. The list was just changed inside the foreach, and ArrayList's
                    // enumerator throws on the next step after a change, so the loop must stop
                    // here.
                    break;
                }
            }
        }
    }

    [Serializable]
    public class Parameters
    {
        private string mName;
        private double mMin;
        private double mMax;
        private double mInitial;
        private string mCellDisplay;
        private string mCellRangeName;
        private string mPendingCellName;
        /// <summary>
        /// Holds a live Excel range object. Like cellUpdate, it is XmlIgnore, so it only exists
        /// while the program runs.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range mPendingRange;
        [XmlAttribute("name")]
        public string name
        {
            get { return mName; }
            set { mName = value; }
        }
        [XmlAttribute("cell")]
        public string cell
        {
            get { return mCellDisplay; }
            set { mCellDisplay = value; }
        }
        [XmlAttribute("cellStorage")]
        public string cellStorage
        {
            get { return mCellRangeName; }
            set { mCellRangeName = value; }
        }
        [XmlAttribute("minimum")]
        public double minimum
        {
            get { return mMin; }
            set { mMin = value; }
        }
        [XmlAttribute("maximum")]
        public double maximum
        {
            get { return mMax; }
            set { mMax = value; }
        }
        [XmlAttribute("initial")]
        public double initial
        {
            get { return mInitial; }
            set { mInitial = value; }
        }
        [XmlIgnore]
        public string cellUpdate
        {
            get { return mPendingCellName; }
            set { mPendingCellName = value; }
        }
        [XmlIgnore]
        public Microsoft.Office.Interop.Excel.Range pendingRange
        {
            get { return mPendingRange; }
            set { mPendingRange = value; }
        }
    }

    /// <summary>
    /// The root container for all models. It is what RunModel deserializes from the workbook's
    /// stored XML string.
    /// </summary>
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
        /// Returns the first model whose name equals inModel, or null if none does.
        /// </summary>
        public ModelParams locate(string inModel)
        {
            foreach (ModelParams p in modelData)
            {
                if (inModel == p.name)
                {
                    return p;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the position of the first model with this name, or -1 if there is none. IndexOf
        /// finds the same object the loop just matched.
        /// </summary>
        public int locateIndex(string name)
        {
            foreach (ModelParams p in modelData)
            {
                if (name == p.name)
                {
                    return modelData.IndexOf(p);
                }
            }
            return -1;
        }
        /// <summary>
        /// Makes a new ModelParams; adds it to the modelData arraylist
        /// </summary>
        /// <param name="modelName"></param>
        /// <returns>the new ModelParams object</returns>
        public ModelParams Add(string modelName)
        {
            // The new model is appended without checking for an existing model of the same name.
            // If there is one, the earlier entry wins in every lookup.
            var a = new ModelParams();
            a.name = modelName;
            modelData.Add(a);
            return (a);
        }
        /// <summary>
        /// Removes only the first model with this name; if the name is absent, nothing happens.
        /// </summary>
        public void Remove(string modelName)
        {
            ModelParams mp = locate(modelName);
            if (mp != null)
            {
                modelData.Remove(mp);
            }
        }
    }
}
