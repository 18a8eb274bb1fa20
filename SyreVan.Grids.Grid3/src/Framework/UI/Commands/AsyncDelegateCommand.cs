/*
 * Adapts Task-returning delegates to ICommand. One form takes no parameter and the other casts its
 * parameter to T. Execute fits the synchronous ICommand signature as an async void that awaits the
 * delegate, while ExecuteAsync returns the Task so callers can await it. Neither method re-checks
 * CanExecute. A missing can-execute delegate means the command is always executable.
 */
using System;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Framework.UI.Commands
{
	public class AsyncDelegateCommand : CommandBase, IAsyncCommand
	{
		private readonly Func<Task> _execute;
		private readonly Func<bool> _canExecute;

		public AsyncDelegateCommand(Func<Task> execute)
		{
			if (execute == null)
			{
				throw new ArgumentNullException(nameof(execute));
			}

			_execute = execute;
		}

		public AsyncDelegateCommand(Func<Task> execute, Func<bool> canExecute) : this(execute) =>
			_canExecute = canExecute;

		public override bool CanExecute(object parameter) =>
			_canExecute == null || _canExecute();

		public override async void Execute(object parameter)
			=> await _execute();

		public async Task ExecuteAsync(object parameter)
			=> await _execute();
	}

	public class AsyncDelegateCommand<T> : CommandBase, IAsyncCommand
	{
		private readonly Func<T, Task> _execute;
		private readonly Func<T, bool> _canExecute;

		public AsyncDelegateCommand(Func<T, Task> execute)
		{
			if (execute == null)
			{
				throw new ArgumentNullException(nameof(execute));
			}

			_execute = execute;
		}

		public AsyncDelegateCommand(Func<T, Task> execute, Func<T, bool> canExecute) : this(execute) =>
			_canExecute = canExecute;

		/// <summary>
		/// A null parameter is refused when T's default is non-null, that is, for a non-nullable
		/// value type. With T = int a null parameter gives false, while with T = string or int? it
		/// is passed on to _canExecute.
		/// </summary>
		public override bool CanExecute(object parameter) =>
			_canExecute == null || (!(parameter == null && default(T) != null) && _canExecute((T)parameter));

		public override async void Execute(object parameter)
			=> await _execute((T)parameter);

		public async Task ExecuteAsync(object parameter)
			=> await _execute((T)parameter);
	}
}
