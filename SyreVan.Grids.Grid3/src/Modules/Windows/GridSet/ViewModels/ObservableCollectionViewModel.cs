/*
 * Wraps an observable list with the state and commands that an add/remove list editor binds to: a
 * selected item, a remove command, and an add command fed from a separately supplied list of
 * addable items of another type. Optional callbacks convert an addable item into a list item, veto
 * a removal, or disable the remove command. Every change to the collection re-raises the
 * addable-items properties, so a getter that filters against the current contents is read again
 * after adds and removes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.ComponentModel;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

public class ObservableCollectionViewModel<T, A> : ObservableCollection<T>
        where T : class
        where A : class
{
    private readonly Func<IEnumerable<A>> _getAddableItems;
    private readonly Func<T, bool> _beforeRemove;
    private readonly Func<T, bool> _canRemove;
    private readonly Func<A, T> _beforeAdd;
    private T _selectedItem;
    private bool _isAddDropDownOpen;

    public T SelectedItem
    {
        get => _selectedItem;
        set
        {
            _selectedItem = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedItem)));
        }
    }
    public bool IsAddDropDownOpen
    {
        get => _isAddDropDownOpen;
        set
        {
            _isAddDropDownOpen = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAddDropDownOpen)));
        }
    }

    private CommandBase _removeCommand;
    /// <summary>
    /// Enabled only when an item is selected and canRemove, if given, accepts it; the notifier
    /// re-checks this whenever SelectedItem changes.
    /// </summary>
    public ICommand RemoveCommand => _removeCommand ??= new DelegateCommand(() =>
    {
        // beforeRemove runs when the command executes and can cancel the removal by returning
        // false; canRemove only decides whether the command is enabled.
        if (_beforeRemove is null || _beforeRemove(SelectedItem))
            Remove(SelectedItem);
    }, () => SelectedItem is not null && (_canRemove is null || _canRemove(SelectedItem)))
    .WithNotifier(this, _ => { }, vm => vm.SelectedItem);

    private ICommand _addCommand;
    public ICommand AddCommand => _addCommand ??= new RelayCommand(obj =>
    {
        if (obj is A avm)
        {
            // Without beforeAdd the parameter must itself be a T, otherwise item is null and
            // nothing is added; a null from beforeAdd also skips the add.
            T item = _beforeAdd is null ? (obj as T) : _beforeAdd(avm);
            if (item is not null)
            {
                Add(item);
                // The newly added item becomes the selection.
                SelectedItem = item;
            }
        }
    });

    /// <summary>
    /// Calls the supplied function on every read, and HasAddableItems enumerates that result again.
    /// </summary>
    public IEnumerable<A> AddableItems => _getAddableItems();
    public bool HasAddableItems => AddableItems.Any();

    private object _selectedAddableItem;
    public object SelectedAddableItem
    {
        get => _selectedAddableItem;
        set
        {
            _selectedAddableItem = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedAddableItem)));

            // A chosen value is cleared by a callback queued at Loaded priority, so the picker
            // returns to empty and the same entry can be picked again; the null assignment
            // re-enters this setter but queues nothing.
            if (value is not null)
            {
                ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(() =>
                {
                    SelectedAddableItem = null;
                }, InvokePriority.Loaded);
            }
        }
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        base.OnCollectionChanged(e);
        RaiseAddableItemsChanged();
    }

    public void RaiseAddableItemsChanged()
    {
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(AddableItems)));
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasAddableItems)));
    }

    public ObservableCollectionViewModel(IEnumerable<T> collection, Func<IEnumerable<A>> getAddableItems, Func<A, T> beforeAdd = null, Func<T, bool> beforeRemove = null, Func<T, bool> canRemove = null) : base(collection)
    {
        _getAddableItems = getAddableItems;
        _beforeAdd = beforeAdd;
        _beforeRemove = beforeRemove;
        _canRemove = canRemove;
        // Starts with the first item selected, or null when the collection is empty.
        SelectedItem = this.FirstOrDefault();
    }
}
