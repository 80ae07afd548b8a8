// Stand-in of Telerik UI for WPF's ChildrenOfTypeExtensions (the real library is not served):
// breadth-first search of the visual tree for the first descendant of a type.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
	public static partial class ChildrenOfTypeExtensions
	{
		public static T FindChildByType<T>(this DependencyObject element) where T : class
		{
			var queue = new Queue<DependencyObject>();
			queue.Enqueue(element);
			while (queue.Count > 0)
			{
				var current = queue.Dequeue();
				int count = current is Visual || current is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetChildrenCount(current) : 0;
				for (int i = 0; i < count; i++)
				{
					var child = VisualTreeHelper.GetChild(current, i);
					if (child is T found)
						return found;
					queue.Enqueue(child);
				}
			}
			return null;
		}
	}
}
