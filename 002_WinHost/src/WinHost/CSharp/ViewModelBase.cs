/*
 * Serves as the base for view models: it raises PropertyChanged and keeps a disposed flag. After
 * Dispose, raising a change or verifying a name throws ObjectDisposedException. Dispose itself
 * only sets the flag, and derived classes extend Dispose(bool) for their own cleanup. A Debug-only
 * check uses TypeDescriptor to confirm that a property name exists.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace WinHost.CSharp {
	
	/// <summary>
	/// Basic ViewModel which implements the INotifyPropertyChanged interface.
	/// </summary>
#pragma warning disable CA1063	// Implement IDisposable Correctly
#pragma warning disable CA1816	// Call GC.SuppressFinalize correctly
	public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
	{
		#region Constructors

		protected ViewModelBase()
		{
		}

		#endregion Constructors

		#region DisplayName

		/// <summary>
		/// Returns the user-friendly name of this object. Child classes can set this property to a new value,
		/// or override it to determine the value on-demand.
		/// </summary>
		public virtual string DisplayName { get; protected set; }

		#endregion DisplayName

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised when a property on this object has a new value.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Derived classes can override this method to
		/// execute logic after a property is set. The
		/// base implementation does nothing.
		/// </summary>
		/// <param name="propertyName"></param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Because of this guard, a derived setter that raises a change after disposal throws
			// instead of notifying bindings.
			if (Disposed)
				throw new ObjectDisposedException(GetType().Name);

			// Copying the delegate to a local means a handler that unsubscribes between the null
			// test and the call cannot cause a null call.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				var e = new PropertyChangedEventArgs(propertyName);
				handler(this, e);
			}
		}

		#endregion Public Methods

		#region IDisposable Support

		public void Dispose()
		{
			Dispose(true);
			// The finalizer is suppressed because disposal has already run; otherwise the
			// finalizer calls Dispose(false).
			GC.SuppressFinalize(this);
		}

		protected bool Disposed { get; set; }
		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls do nothing more; only the first call changes the flag.
			if (!Disposed)
			{
				// Set this out of the way immediately so future calls
				// are delivered quickly.
				Disposed = true;
			}
		}

		~ViewModelBase()
		{
			// Passing false marks a finalizer call, in which overrides must not touch other
			// managed objects.
			Dispose(false);
		}
		#endregion

		#region Debugging Aides

		/// <summary>
		/// Warns the developer if this object does not have
		/// a public property with the specified name. This
		/// method does not exist in a Release build.
		/// </summary>
		[Conditional("DEBUG")]
		[DebuggerStepThrough]
		public void VerifyPropertyName(string propertyName)
		{
			// The Conditional attribute removes every call in Release builds, and this disposed
			// check goes with it.
			if (Disposed)
				throw new ObjectDisposedException(GetType().Name);

			// Verify that the property name matches a real,
			// public, instance property on this object.
			if (TypeDescriptor.GetProperties(this)[propertyName] == null)
			{
				// The exception is thrown only when ThrowOnInvalidPropertyName returns true. The
				// base getter returns false, because the private setter is never called here.
				string msg = "Invalid property name: " + propertyName;

				if (this.ThrowOnInvalidPropertyName)
					throw new ArgumentException(msg);
			}
		}

		/// <summary>
		/// Returns whether an exception is thrown
		/// when an invalid property name is passed to the VerifyPropertyName method.
		/// The default value is false, but subclasses used by unit tests might
		/// override this property's getter to return true.
		/// </summary>
		protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

		#endregion Debugging Aides
	}
}
