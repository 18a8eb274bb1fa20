using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;

namespace SyreVan.Grids.Grid3.Framework.UI.Commands
{
	public static class PropertyWatchExtensions
	{
		/// <summary>
		/// Don't call. This method only marks objects to be watched by WatchCommandNotifier.
		/// </summary>
		public static object MultiWatch<T>(
			this T source,
			params Expression<Func<T, object>>[] branches
		)
			where T : class, INotifyPropertyChanged
			=> throw new InvalidOperationException("This method is not intended to be called");

		/// <summary>
		/// Don't call. This method only marks objects to be watched by WatchCommandNotifier.
		/// </summary>
		public static object CollectionWatch<T>(
			this ObservableCollection<T> source,
			params Expression<Func<T, object>>[] branches
		)
			=> throw new InvalidOperationException("This method is not intended to be called");
	}
}
