/*
 * Checks that ViewModelBase raises PropertyChanged until it is disposed, and that RelayCommand
 * runs its action and consults its optional predicate.
 */
using System;
using System.Collections.Generic;
using WinHost.CSharp;
using Xunit;

namespace calrera.Tests
{
	public class ViewModelTests
	{
		private sealed class Model : ViewModelBase
		{
			public void Raise(string name) => OnPropertyChanged(name);
		}

		[Fact]
		public void ViewModelRaisesChangesUntilDisposed()
		{
			var model = new Model();
			var raised = new List<string>();
			model.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
			model.Raise("Caption");
			Assert.Equal(new[] { "Caption" }, raised);

			model.Dispose();
			// After Dispose, raising a change throws ObjectDisposedException.
			Assert.Throws<ObjectDisposedException>(() => model.Raise("Caption"));
		}

		[Fact]
		public void RelayCommandRunsItsActionAndAsksItsPredicate()
		{
			object executed = null;
			var always = new RelayCommand(p => executed = p);
			// Without a predicate, CanExecute returns true, even for null.
			Assert.True(always.CanExecute(null));
			always.Execute(42);
			Assert.Equal(42, executed);

			var guarded = new RelayCommand(p => { }, p => p is string);
			Assert.False(guarded.CanExecute(1));
			Assert.True(guarded.CanExecute("x"));
			// A null action is rejected when the command is constructed.
			Assert.Throws<ArgumentNullException>(() => new RelayCommand(null));
		}
	}
}
