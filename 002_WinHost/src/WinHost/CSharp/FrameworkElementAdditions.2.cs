using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace WinHost.CSharp
{
    /// <summary>
    /// Methods to compensate for what WPF can't do, or can't do sufficiently well.
    /// </summary>
    internal static class FrameworkElementAdditions
    {
        /// <summary>
        /// This method should not be called until the FrameworkElement has been initialized.
        /// </summary>
        public static T GetBindingSourceValue<T>(this FrameworkElement element, DependencyProperty property,T defaultValue)
        {
            // defaultValue is returned when there is no binding, the source is not resolved yet,
            // or no source property name is known.
            BindingExpression bindingExpression =element.GetBindingExpression(property);
            T returnValue = defaultValue;
            
            if (bindingExpression != null && bindingExpression.ResolvedSource!=null && !string.IsNullOrEmpty(bindingExpression.ResolvedSourcePropertyName))
            {
                // Reads the source property directly, so the result is the raw source value before
                // any converter, not the target's current value.
                PropertyInfo resolvedSourceProperty = bindingExpression.ResolvedSource.GetType().GetProperty(bindingExpression.ResolvedSourcePropertyName);
                if (resolvedSourceProperty !=null )
                {
                    object value = resolvedSourceProperty.GetValue(bindingExpression.ResolvedSource);
                    // A value of another type also yields defaultValue; no conversion is
                    // attempted.
                    if (value != null && value is T)
                    {
                        returnValue = (T)value;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Updates the binding source of the given property, if the element has a binding for it.
        /// </summary>
        public static void UpdateAnyBindingSource(this FrameworkElement element, DependencyProperty property)
        {
            BindingExpression bindingExpression = element.GetBindingExpression(property);

            // don't do anything if the element doesn't have a binding for that property
            if (bindingExpression == null)
            {
                return;
            }

            // Writes the current target value to the source now, whatever the binding's
            // UpdateSourceTrigger.
            bindingExpression.UpdateSource();

        }
    }
}
