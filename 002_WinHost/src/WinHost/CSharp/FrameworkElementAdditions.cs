/*
 * Extension methods that read a bound property's current source value directly and push a target
 * value back to its source.
 */
using System.Reflection;
using System.Windows;

namespace WinHost.CSharp
{
	internal static class FrameworkElementAdditions
	{
		public static T GetBindingSourceValue<T>(this FrameworkElement element, DependencyProperty property,
			T defaultValue)
		{
			var b = element.GetBindingExpression(property);
			var source = defaultValue;
			// Reads the last property of the binding path by reflection on the object that owns
			// it. No binding, no resolved source or property, a null value, or a value not of type
			// T all give defaultValue.
			if (b != null && b.ResolvedSource != null && !string.IsNullOrEmpty(b.ResolvedSourcePropertyName))
			{
				var getter = b.ResolvedSource.GetType().GetProperty(b.ResolvedSourcePropertyName);
				if (getter != null)
				{
					var getVal = getter.GetValue(b.ResolvedSource);
					if ((getVal != null) && (getVal is T))
					{
						var getValTyped = (T)getVal;
						source = getValTyped;
					}
				}
			}
			return source;
		}

		public static void UpdateAnyBindingSource(this FrameworkElement element, DependencyProperty property)
		{
			var bindExp = element.GetBindingExpression(property);
			if (bindExp == null)
			{
				return;
			}
			bindExp.UpdateSource();
		}
	}
}
