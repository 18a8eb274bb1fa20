/*
 * Synchronous ICommand implementations that wrap an Action, either parameterless or taking a
 * parameter cast to T, with an optional predicate. A null predicate means always enabled. The
 * constructors that take a predicate chain to the single-argument one, so both reject a null
 * execute delegate.
 */
using System;
using System.Reflection;

namespace SyreVan.Grids.Grid3.Framework.UI.Commands
{
	public class DelegateCommand : CommandBase
	{
		private readonly Action _execute;
		private readonly Func<bool> _canExecute;

		public DelegateCommand(Action execute)
		{
			if (execute == null)
			{
				throw new ArgumentNullException(nameof(execute));
			}

			_execute = execute;
		}

		public DelegateCommand(Action execute, Func<bool> canExecute) : this(execute) => _canExecute = canExecute;

		public override bool CanExecute(object parameter) => _canExecute == null || _canExecute();

		public override void Execute(object parameter) => _execute();
	}

	public class DelegateCommand<T> : CommandBase
	{
		private readonly Action<T> _execute;
		private readonly Func<T, bool> _canExecute;

		public DelegateCommand(Action<T> execute)
		{
			if (execute == null)
			{
				throw new ArgumentNullException(nameof(execute));
			}

			_execute = execute;
		}

		public DelegateCommand(Action<T> execute, Func<T, bool> canExecute) : this(execute) => _canExecute = canExecute;

		public override bool CanExecute(object parameter)
		{
			// IsValueType is also true for Nullable<T>, so with T = int? a null parameter is
			// refused here. A reference type such as string instead reaches the predicate as null.
			if (parameter == null && typeof(T).GetTypeInfo().IsValueType)
			{
				//Makes no sense to execute a commandparameter of type T when the CommandParameter is NULL, so you can only
				//execute the Command when there IS a Parameter.
				return false;
			}

			return _canExecute == null || _canExecute((T)parameter);
		}

		/// <summary>
		/// Does not re-check CanExecute before casting and invoking.
		/// </summary>
		public override void Execute(object parameter) => _execute((T)parameter);
	}
}
