using System;
using System.Windows;
using System.Windows.Data;

namespace WinHost.CSharp 
{
	/// <summary>
	/// Allows a client to set a callback with a property needs to change
	/// </summary>
	public sealed class PropertyChangeNotifier : DependencyObject, IDisposable
	{
		/// <summary>
		/// PropertySource returns null once the weakly held target has been collected.
		/// </summary>
		private readonly WeakReference _propertySource;
		/// <summary>
		/// The default is null; OnValueChanged runs whenever the bound value changes, including the
		/// first bind when the source value is not null.
		/// </summary>
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(object), typeof (PropertyChangeNotifier), new FrameworkPropertyMetadata(null, OnValueChanged));

		/// <summary>
		/// Creates an instance using the provided path string
		/// </summary>
		public PropertyChangeNotifier(DependencyObject propertySource, string path) : this(propertySource, new PropertyPath(path))
		{ }

		/// <summary>
		/// Creates an instance using the explicitly provided DependencyProperty as the path
		/// </summary>
		public PropertyChangeNotifier(DependencyObject propertySource, DependencyProperty property) : this(propertySource, new PropertyPath(property))
		{ }

		/// <summary>
		/// Instantiates PropertyChangeNotifier.
		/// </summary>
		/// <param name="propertySource">Instance of the object on which the property is queried.</param>
		/// <param name="property">Property to observe.</param>
		public PropertyChangeNotifier(DependencyObject propertySource, PropertyPath property)
		{
			if (propertySource == null)
			{
				throw new ArgumentNullException("propertySource");
			}

			_propertySource = new WeakReference(propertySource);

			//bind to the source
			Binding binding = new Binding
			                  	{
			                  		Path = property ?? throw new ArgumentNullException("property"), 
			                  		Mode = BindingMode.OneWay, 
			                  		Source = propertySource
			                  	};

			// The OneWay binding pushes source changes into Value, and that raises ValueChanged.
			BindingOperations.SetBinding(this, ValueProperty, binding);
		}

		/// <summary>
		/// PropertySource is dependency object on which the property is queried
		/// </summary>
		public DependencyObject PropertySource
		{
			get
			{
				try
				{
					return _propertySource.IsAlive ? (_propertySource.Target as DependencyObject) : null;
				}
				catch
				{
					return null;
				}
			}
		}

		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			try
			{
				PropertyChangeNotifier notifier = (PropertyChangeNotifier)d;
				// An ObjectDisposedException from a handler is swallowed; any other exception
				// propagates.
				notifier.ValueChanged?.Invoke(notifier, System.EventArgs.Empty);
			}
			catch(ObjectDisposedException)
			{
				// pacify FxCop
			}
		}

		/// <summary>
		/// Gets or sets the value of the property
		/// </summary>
		[System.ComponentModel.Bindable(true), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Returns/sets the value of the property")]
		public object Value
		{
			get { return GetValue(PropertyChangeNotifier.ValueProperty); }
			set { SetValue(PropertyChangeNotifier.ValueProperty, value); }
		}

		/// <summary>
		/// Fires when value changes
		/// </summary>
		public event System.EventHandler ValueChanged;

		#region IDisposable Members


		public void Dispose()
		{
			// After the binding is cleared, source changes no longer raise ValueChanged, but
			// existing subscribers stay attached.
			BindingOperations.ClearBinding(this, PropertyChangeNotifier.ValueProperty);
		}

		#endregion IDisposable Members
	}
}
