/*
 * Orders views so that any view with a parent view sorts before any view without one; all other
 * pairs compare equal.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using WinHost;

internal sealed class ChildViewsFirstSorter : IComparer<View>
{
    public int Compare( View view1 , View view2 )
    {
        if ( ( view1.ParentView != null ) && ( view2.ParentView == null ) ) { return -1; }
        if ( ( view2.ParentView != null ) && ( view1.ParentView == null ) ) { return 1; }
        return 0;
    }
}
