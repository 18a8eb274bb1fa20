/*
 * Overlay for the select-command tab that, while visible, binds previous, next and deselect keys
 * to move through the parent's grouped CommandDefinitionThumbnailViewModel items. It listens to
 * the parent's selected item and item collection changes and recomputes whether previous and next
 * are enabled. A visibility change raises a change notification for InputBindings, so the key
 * bindings appear and disappear with the overlay.
 */
using System.Linq;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Windows.Input;
using SyreVan.Grids.Grid3.Framework.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels
{
	/// <summary>
	/// Displays navigation controls (arrows) for prev/next nav area. 
	/// </summary>
	public class SelectCommandOverlayViewModel : OverlayViewModelBase
	{
		private readonly SelectCommandTabViewModel _parent;
		private ICommand _deselectCommand;
		private RelayCommand _nextItemCommand;
		private RelayCommand _previousItemCommand;

		public SelectCommandTabViewModel Parent { get { return this._parent; } }

		/// <summary>
		/// Gets the command that hides this overlay, while leaving the selected item alone. 
		/// </summary>
		public ICommand DeselectCommand
		{
			get
			{
				// Only hides the overlay. The parent's SelectedItem keeps its value.
				return this._deselectCommand ?? ( this._deselectCommand = new RelayCommand( x =>
				{
					this.IsVisible = false;
				} ) );
			}
		}

		/// <summary>
		/// The command that moves the selection to the next item
		/// </summary>
		public RelayCommand NextItemCommand
		{
			get
			{
				return this._nextItemCommand ?? ( this._nextItemCommand = new RelayCommand( x =>
				{
					// The list is rebuilt on every call from GroupedItems, so stepping follows the
					// current grouped order and skips items that are not thumbnails.
					var items = this._parent.GroupedItems.OfType< CommandDefinitionThumbnailViewModel >().ToList();
					// Relies on IsEnabled from UpdateEnabledCommands to keep the index in range.
					// For example, with 5 items and the selection at index 3, the selection moves
					// to index 4, and at index 4 the command is disabled.
					this._parent.SelectedItem = items[ items.IndexOf( (CommandDefinitionThumbnailViewModel) this._parent.SelectedItem ) + 1 ];
				} ) );
			}
		}

		/// <summary>
		/// The command that moves the selection to the previous item
		/// </summary>
		public RelayCommand PreviousItemCommand
		{
			get
			{
				return this._previousItemCommand ?? ( this._previousItemCommand = new RelayCommand( x =>
				{
					var items = this._parent.GroupedItems.OfType< CommandDefinitionThumbnailViewModel >().ToList();
					// Mirror of next: with the selection at index 3 it moves to index 2, and at
					// index 0 the command is disabled.
					this._parent.SelectedItem = items[ items.IndexOf( (CommandDefinitionThumbnailViewModel) this._parent.SelectedItem ) - 1 ];
				} ) );
			}
		}

		public override IEnumerable< InputKeyBinding > InputBindings
		{
			get
			{
				// A hidden overlay returns no bindings, so the keys stay free for other handlers.
				if( !this.IsVisible ) {
					return new InputKeyBinding[ 0 ];
				}
				return new InputKeyBinding[] {
					new InputKeyBinding( this.PreviousItemCommand, InputKey.PreviousItem ),
					new InputKeyBinding( this.NextItemCommand, InputKey.NextItem ),
					new InputKeyBinding( this.DeselectCommand, InputKey.Deselect ) };
			}
		}

		public SelectCommandOverlayViewModel( SelectCommandTabViewModel parent )
		{
			this._parent = parent;

			// Both subscriptions keep the enabled state current when the selection moves or the
			// item set changes.
			this.AddPropertyChangedEventHandler( () => this._parent.SelectedItem, this.OnSelectedItemChanged );
			this.AddDisposableEventHandler
			(
				h => this._parent.Items.CollectionChanged += h,
				h => this._parent.Items.CollectionChanged -= h,
				this.OnItemsChanged
			);
		}

		private void OnSelectedItemChanged( object sender, SearchResultViewModelBase newValue )
		{
			this.UpdateEnabledCommands();
		}

		private void OnItemsChanged( object sender, NotifyCollectionChangedEventArgs args )
		{
			this.UpdateEnabledCommands();
		}

		protected override void IsVisibleChanged()
		{
			this.NotifyOfPropertyChange( "InputBindings" );
		}

		private void UpdateEnabledCommands()
		{
			var items = this._parent.GroupedItems.OfType< CommandDefinitionThumbnailViewModel >().ToList();
			var item = this._parent.SelectedItem as CommandDefinitionThumbnailViewModel;

			// With 5 items and the selection at index 4, next is disabled and previous is enabled.
			// With no thumbnail selected, both are disabled.
			this.NextItemCommand.IsEnabled = item != null && ( items.IndexOf( item ) < items.Count - 1 );
			this.PreviousItemCommand.IsEnabled = item != null && ( items.IndexOf( item ) > 0 );
		}
	}
}
