/*
 * Holds per-language text items and a view model over a native menu item pointer that tracks which
 * item is selected. Setting SelectedItem raises the language, text and edit-enabled notifications
 * together so bound controls refresh as one. Writing SelectedItemText goes into the selected item,
 * which raises its own Text change, and then the owner raises its own.
 */
using System;
using System.Collections.ObjectModel;
using WinHost.CSharp;

namespace WinHost
{
    /// <summary>
    /// One language's text: the language name and code are fixed at construction, and only the text
    /// can change, with notification.
    /// </summary>
    internal class MLSItemViewModel : ViewModelBase
    {
        private String m_Language;
        private String m_LangCode;
        private String m_Text;
        /// <summary>
        /// Raised when Text changes, so it must match the property name for bindings to refresh.
        /// </summary>
        public static String PROP_TEXT = "Text";

        public MLSItemViewModel(String langCode, String lang, String text) {
            m_Language = lang;
            m_LangCode = langCode;
            m_Text = text;
        }

        public String Language {
            get { return m_Language; }
        }

        public String LangCode {
            get { return m_LangCode; }
        }

        public String Text {
            get {
                return m_Text;
            }
            set {
                m_Text = value;
                OnPropertyChanged(PROP_TEXT);
            }
        }
    }

    internal unsafe partial class MLSViewModel : ViewModelBase
    {
        public static String PROP_SELECTEDVALUELANG =
            "SelectedItemLanguage";
        public static String PROP_SELECTEDVALUETEXT =
        "SelectedItemText";
        public static String PROP_TEXTEDITENABLED = "TextEditEnabled";

        private GMenuItem* m_MenuItem;
        private ObservableCollection<MLSItemViewModel> m_Items;
        private MLSItemViewModel m_SelectedItem;
        private Boolean m_bIsToolTip;

        public MLSViewModel(GMenuItem * pmItem, Boolean bToolTip)
        {
            // The menu item pointer is stored but never freed here.
            m_MenuItem = pmItem; m_bIsToolTip = bToolTip;
            Boolean succeeded = false;
            // If anything in the try throws, succeeded stays false and the finally disposes the
            // base before the exception leaves the constructor.
            try {
                m_Items = null;
                m_SelectedItem = null;
                succeeded = true;
            } finally {
                if (!succeeded) {
                    base.Dispose(true);
                }
            }
        }

        public Object SelectedItem
        {
            get
            { return m_SelectedItem; }
            set
            {
                // Any value that is not an MLSItemViewModel, null included, clears the selection,
                // which also turns TextEditEnabled off.
                m_SelectedItem = value as MLSItemViewModel;
                OnPropertyChanged(PROP_SELECTEDVALUELANG);
                OnPropertyChanged(PROP_SELECTEDVALUETEXT);
                OnPropertyChanged(PROP_TEXTEDITENABLED);
            }
        }

        /// <summary>
        /// True only while an item is selected.
        /// </summary>
        public Boolean TextEditEnabled
        { get { return (SelectedItem != null); } }

        public String SelectedItemText
        {
            get {
                // With no selection the text is empty rather than null.
                if (!(SelectedItem is MLSItemViewModel model))
                    return "";
                String str = model.Text;
                GC.KeepAlive(this);
                return str;
            }
            set
            {
                // With no selection the value is dropped and no notification is raised.
                if (SelectedItem is MLSItemViewModel mitem)
                {
                    mitem.Text = value;
                    OnPropertyChanged(PROP_SELECTEDVALUETEXT);
                }
            }
        }
    }
}
