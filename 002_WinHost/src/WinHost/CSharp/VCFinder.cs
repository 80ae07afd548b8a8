/*
 * Searches the WPF visual tree depth first: down for the first descendant with a given Name, or up
 * for the nearest ancestor of a given type. VisualListBox uses these to find template parts and
 * the item under a drag.
 */
using System.Windows;
using System.Windows.Media;

namespace WinHost.CSharp
{
	public static class VCFinder
	{
		public static T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
		{
			int children = VisualTreeHelper.GetChildrenCount(parent);

			for (int i = 0; i < children; i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);
				if ((child.GetValue(FrameworkElement.NameProperty) as string) == name)
				{
					// The search stops at the first name match even if that element is not a T,
					// and then returns null instead of searching further.
					return child as T;
				}

				T childItem = FindVisualChildByName<T>(child, name);
				if (childItem != null)
				{
					return childItem;
				}
			}
			return null;
		}

		public static T FindParentControl<T>(DependencyObject child) where T : DependencyObject
		{
			T parent = null;

			while (child != null)
			{
				child = VisualTreeHelper.GetParent(child);

				// The starting element itself is never tested. The walk begins at its parent and
				// ends with null once it passes the root.
				if (typeof(T).IsInstanceOfType(child))
				{
					parent = child as T;
					break;
				}
			}

			return parent;
		}
	}
}
