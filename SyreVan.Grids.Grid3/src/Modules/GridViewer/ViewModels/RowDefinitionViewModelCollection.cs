/*
 * Keeps a list of row view models in step with an observable collection of row definitions, using
 * a base class given a factory that builds one view model per definition. Unless thumbnail content
 * is requested, it listens to membership changes and to each row's property changes. All of these
 * are folded into a single RowDefinitionsChanged event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
	public class RowDefinitionViewModelCollection : ObservableViewModelSynchronisingCollection<RowDefinitionViewModel, RowDefinition>
	{
		public event EventHandler RowDefinitionsChanged;

		public RowDefinitionViewModelCollection(ObservableCollection<RowDefinition> modelCollection, bool useThumbnailContent = false)
			: base(
				new Dictionary<Type, Func<RowDefinition, RowDefinitionViewModel>>
				{
					{typeof (RowDefinition), x => new RowDefinitionViewModel(x)}
				}, modelCollection, !useThumbnailContent)
		{
			// Rows already present are hooked here because the collection-changed handler only
			// sees rows added later.
			if (!useThumbnailContent)
			{
				this.CollectionChanged += HandleCollectionChanged;
				AttachDefinitionListeners(this);
			}
			
		}

		private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Listen out for row height changes
			if (e.OldItems != null)
			{
				// Removed rows are unhooked and also disposed.
				DetachDefinitionListeners(e.OldItems.OfType<RowDefinitionViewModel>());
			}
			if (e.NewItems != null)
			{
				AttachDefinitionListeners(e.NewItems.OfType<RowDefinitionViewModel>());
			}
			
			RaiseRowDefinitionsChanged();
		}

		private void AttachDefinitionListeners(IEnumerable<RowDefinitionViewModel> rowDefinitions)
		{
			foreach (RowDefinitionViewModel rowDefinition in rowDefinitions)
			{
				rowDefinition.PropertyChanged += HandleRowHeightChanged;
			}
		}

		private void DetachDefinitionListeners(IEnumerable<RowDefinitionViewModel> rowDefinitions)
		{
			foreach (RowDefinitionViewModel rowDefinition in rowDefinitions)
			{
				rowDefinition.PropertyChanged -= HandleRowHeightChanged;
				rowDefinition.Dispose();
			}
		}

		private void HandleRowHeightChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any property change on a row raises the event, not only a height change.
			RaiseRowDefinitionsChanged();
		}

		private void RaiseRowDefinitionsChanged()
		{
			// Copying the delegate first avoids a null call if the last handler unsubscribes
			// between the check and the invocation.
			var handlers = RowDefinitionsChanged;
			if (handlers != null)
			{
				handlers(this, EventArgs.Empty);
			}
		}

		protected override void OnDispose()
		{
			this.CollectionChanged -= HandleCollectionChanged;
			// Also disposes every remaining row. In thumbnail mode the handler removals are
			// harmless, since none were attached.
			DetachDefinitionListeners(this);
			base.OnDispose();
		}
	}
}
