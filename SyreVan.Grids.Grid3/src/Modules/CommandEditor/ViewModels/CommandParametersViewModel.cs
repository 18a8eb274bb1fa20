/*
 * Base class for a command's parameter panel. Subclasses add editors through AddItem; each one is
 * wrapped in a CommandParameterViewModel and kept in Items, while SortedItems is a view over that
 * same collection sorted by SortOrder. Summary and CommandDescription default to the definition's
 * name and short description. When a grid editor is present, an undo there refreshes every
 * property, so values read from the command model are shown again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class CommandParametersViewModel : ViewModelBase
	{
		#region Fields

		private readonly CommandViewModel _command;
		private readonly ObservableCollection<CommandParameterViewModel> _items;

		#endregion

		#region Properties

		protected CommandViewModel Command => _command;

		public virtual string Summary => _command.CommandDefinition.Name;

		public virtual string CommandDescription => _command.CommandDefinition.ShortDescription;

		public ObservableCollection<CommandParameterViewModel> Items => _items;

		public IBindingCollectionView<CommandParameterViewModel> SortedItems { get; }
		#endregion

		#region Constructors

		public CommandParametersViewModel(CommandViewModel command)
		{
			_command = command;
			_items = new();
			SortedItems = ServiceContainer.GlobalInstance.GetService<IBindingCollectionViewFactory>()
				.Create<ObservableCollection<CommandParameterViewModel>, CommandParameterViewModel>(_items);

			SortedItems.AddSortDescription<int>(x=>x.SortOrder);

			if (_command.EditingContext.GridEditor != null)
				AddDisposableEventHandler<EventHandler<EditActionEventArgs<IGridViewModel>>>(h =>
						_command.EditingContext.GridEditor.EditingContext.AfterActionExecuted += h,
					h => _command.EditingContext.GridEditor.EditingContext.AfterActionExecuted -= h, AfterEditActionExecuted);
		}

		#endregion

		#region Methods

		private void AfterEditActionExecuted(object sender, EditActionEventArgs<IGridViewModel> e)
		{
			// Actions that are not undos are ignored.
			if (e.IsUndo) NotifyOfAllPropertiesChanged();
		}

		protected CommandParameterViewModel AddItem(CommandParameterEditorViewModelBase editor)
		{
			// The shorter overloads default the label to null and the sort order to 0.
			return AddItem(editor, null, 0);
		}

		protected CommandParameterViewModel AddItem(CommandParameterEditorViewModelBase editor, string label)
		{
			return AddItem(editor, label, 0);
		}

		protected CommandParameterViewModel AddItem(CommandParameterEditorViewModelBase editor, int sortOrder)
		{
			return AddItem(editor, null, sortOrder);
		}

		protected CommandParameterViewModel AddItem(CommandParameterEditorViewModelBase editor, string label, int sortOrder)
		{
			// Each editor is given the grid editor, which may be null, before it is wrapped and
			// added.
			editor.Editor = _command.EditingContext.GridEditor;
			var item = AddDisposable(new CommandParameterViewModel(editor) {Label = label, SortOrder = sortOrder});
			Items.Add(item);
			return item;
		}

		protected void AddRemotelyUndoablePropertyChangedEventHandler<T>(Expression<Func<T>> propSelector, Action<object, T> action)
		{
			this.AddPropertyChangedEventHandler(propSelector, action);
			// After subscribing, the action runs once with the property's current value, so state
			// that depends on it is set up right away and not only on the first change.
			action(this, propSelector.Compile()());
		}
		#endregion
	}
}
