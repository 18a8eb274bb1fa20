namespace SyreVan.Grids.Grid3.Framework.ComponentModel
{
	using System;
	using System.Collections.Specialized;

	/// <summary>
	/// Provides data for the <see cref="BindingGroupCollection{T}.GroupItemsChanged"/> event.
	/// </summary>
	/// <typeparam name="T">The type of items in the collections.</typeparam>
	public sealed class BindingGroupItemsChangedEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Gets the group that raised the <see cref="BindingGroupCollection{T}.GroupItemsChanged"/> event.
		/// </summary>
		public BindingGroup<T> Group { get; }

		/// <summary>
		/// Gets the event arguments returned by the <see cref="BindingGroup{T}.Items"/> collection's 
		/// <see cref="INotifyCollectionChanged.CollectionChanged"/> event.
		/// </summary>
		public NotifyCollectionChangedEventArgs OriginalEventArgs { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="BindingGroupItemsChangedEventArgs{T}"/> class.
		/// </summary>
		/// <param name="group">The group that raised the <see cref="BindingGroupCollection{T}.GroupItemsChanged"/> event.</param>
		/// <param name="originalEventArgs">The event arguments returned by the <see cref="BindingGroup{T}.Items"/> collection's 
		/// <see cref="INotifyCollectionChanged.CollectionChanged"/> event.</param>
		public BindingGroupItemsChangedEventArgs(BindingGroup<T> group, NotifyCollectionChangedEventArgs originalEventArgs)
		{
			Group = group;
			OriginalEventArgs = originalEventArgs;
		}
	}
}
