/*
 * Abstract ICommand base that lets owners raise CanExecuteChanged on demand. It can also chain on
 * a WatchCommandNotifier built from property selectors on an INotifyPropertyChanged source.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace SyreVan.Grids.Grid3.Framework.UI.Commands
{
	public abstract class CommandBase : ICommand
	{
		public abstract bool CanExecute(object parameter);

		public abstract void Execute(object parameter);

		public event EventHandler CanExecuteChanged;

		public void RaiseCanExecuteChanged() => OnCanExecuteChanged();

		protected virtual void OnCanExecuteChanged()
			=> CanExecuteChanged?.Invoke(this, EventArgs.Empty);

		/// <summary>
		/// Returns this so the call chains after construction. The notifier is handed to
		/// addDisposable, which leaves disposing it to the caller.
		/// </summary>
		public CommandBase WithNotifier<TSource>(
			TSource source,
			Action<IDisposable> addDisposable,
			params Expression<Func<TSource, object>>[] exprList
		)
			where TSource : class, INotifyPropertyChanged
		{
			addDisposable(new WatchCommandNotifier<TSource>(this, source, exprList));
			return this;
		}

		/// <summary>
		/// Adapter for registration methods that return their argument; that return value is
		/// discarded.
		/// </summary>
		public CommandBase WithNotifier<TSource>(
			TSource source,
			Func<IDisposable, IDisposable> addDisposable,
			params Expression<Func<TSource, object>>[] exprList
		)
			where TSource : class, INotifyPropertyChanged
			=> WithNotifier(source, d => { addDisposable(d); }, exprList);
	}
}
