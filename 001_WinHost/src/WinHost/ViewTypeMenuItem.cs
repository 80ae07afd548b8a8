/*
 * A WPF menu item that shows and toggles one view type in a shared ViewTypeFilter. The constructor
 * subscribes to the filter's PropertyChanged and sets the initial check mark. A click toggles this
 * type in the filter, and the filter's "ViewTypes" notification then refreshes the check. Dispose
 * removes the subscription; until then the filter's event holds a reference to this item.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WinHost
{
    internal sealed class ViewTypeMenuItem : MenuItem, IDisposable
    {
        private ViewTypeFilter m_Filter;
        private EViewTypes m_ViewType;

        protected void onFilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only "ViewTypes" changes refresh the check mark; other property names are ignored.
            string propertyName = e.PropertyName;
            string viewTypes = "ViewTypes";
            if (propertyName == viewTypes)
            {
                setCheck();
            }
        }

        protected sealed override void OnClick()
        {
            m_Filter.toggleViewType(m_ViewType);
            base.OnClick();
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        protected void setCheck()
        {
            // When the filter is eViewTypeAll, only the eViewTypeAll item is checked. Otherwise
            // every bit of this item's type must be set in the filter: for example, filter 0b0110
            // checks items 0b0010 and 0b0110 but not 0b0011.
            if (m_Filter.ViewTypes == EViewTypes.eViewTypeAll)
            {
                EViewTypes viewType = m_ViewType;
                EViewTypes viewTypeAlso = EViewTypes.eViewTypeAll;
                bool flag = viewType == viewTypeAlso;
                IsChecked = flag;
            }
            else
            {
                EViewTypes viewType2 = m_ViewType;
                EViewTypes viewType = m_Filter.ViewTypes;
                bool flag = (viewType & viewType2) == viewType2;
                IsChecked = flag;
            }
        }

        public ViewTypeMenuItem(string text, ViewTypeFilter filter, EViewTypes viewType)
        {
            m_Filter = filter;
            m_ViewType = viewType;
            Header = text;
            PropertyChangedEventHandler mp = onFilterPropertyChanged;
            m_Filter.PropertyChanged += mp;
            setCheck();
        }

        private void unhookFilter()
        {
            PropertyChangedEventHandler mp = onFilterPropertyChanged;
            m_Filter.PropertyChanged -= mp;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Only a true disposing argument unhooks the filter, and Dispose() always passes true.
        /// </summary>
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                unhookFilter();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
