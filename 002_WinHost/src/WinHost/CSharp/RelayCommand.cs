/*
 * Adapts a delegate and an optional predicate to ICommand, so bound WPF controls can run it and
 * ask whether it is enabled.
 */
using System;
using System.Windows.Input;

namespace WinHost.CSharp {

	public class RelayCommand : ICommand {

        #region Private Member Variables

        readonly Action<object> _execute;
		readonly Predicate<object> _canExecute;

        #endregion // Private Member Variables

        #region Constructors

        public RelayCommand(Action<object> execute)
			: this(execute, null) {
		}

		public RelayCommand(Action<object> execute, Predicate<object> canExecute) {
			if (execute == null)
				throw new ArgumentNullException("execute");

			_execute = execute;
			_canExecute = canExecute;
		}
		#endregion // Constructors

		#region ICommand Members

		[System.Diagnostics.DebuggerStepThrough]
		public bool CanExecute(object parameter) {
			// With no predicate, CanExecute returns true for every parameter.
			return _canExecute == null ? true : _canExecute(parameter);
		}

		/// <summary>
		/// Handlers are added to CommandManager.RequerySuggested, so they fire on WPF's global
		/// re-query rather than on changes specific to this command.
		/// </summary>
		public event EventHandler CanExecuteChanged {
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public void Execute(object parameter) {
			_execute(parameter);
		}
		#endregion // ICommand Members
	}
}
