/*
 * Wraps a single action so that it runs among the DisposableBase dispose actions when the object
 * is disposed.
 */
using System;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	/// <summary>
	/// Not thread-safe
	/// </summary>
	public class DisposableAction : DisposableBase
	{
		public DisposableAction(Action action)
		{
			AddDisposeAction(action);
		}
	}
}
