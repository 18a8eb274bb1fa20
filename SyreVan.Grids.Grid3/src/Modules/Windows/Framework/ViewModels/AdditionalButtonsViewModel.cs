/*
 * Holds an ordered row of extra buttons for a view. It starts empty, visible and right-aligned
 * unless told otherwise, and Add appends MenuItemViewModel entries in call order. The generic
 * subclass binds the buttons to an owning browser tab, so derived button sets can navigate through
 * that owner.
 */
using System.Collections.Generic;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Storage.Common;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    public class AdditionalButtonsViewModel : ViewModelBase
    {
        private bool _isVisible;

        public List<MenuItemViewModel> AdditionalButtons { get; }

        public HorizontalAlignment HorizontalAlignment { get; }

        public bool IsVisible
        {
            get => _isVisible;
            // Raises the change notification on every assignment, even when the new value equals
            // the old one.
            set
            {
                _isVisible = value;
                NotifyOfPropertyChange();
            }
        }

        public AdditionalButtonsViewModel(HorizontalAlignment horizontalAlignment = HorizontalAlignment.Right)
        {
            AdditionalButtons = [];
            HorizontalAlignment = horizontalAlignment;
            _isVisible = true;
        }

        /// <summary>
        /// No check for duplicates is made, so two calls with the same header add two buttons. The
        /// item is returned so the caller can keep and adjust it.
        /// </summary>
        public MenuItemViewModel Add(string header, ICommand command, bool isDefault = false)
        {
            var menuItem = new MenuItemViewModel(header, command, isDefault);
            AdditionalButtons.Add(menuItem);
            return menuItem;
        }
    }

    public abstract class AdditionalButtonsViewModelBase<T> : AdditionalButtonsViewModel where T : BrowserTabViewModelBase
    {
        public T Owner { get; }

        protected AdditionalButtonsViewModelBase(T owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// Every navigation made through this helper passes false as the second argument.
        /// </summary>
        protected void GoToPage(BrowserTabViewModelBase page) => Owner.GoToPage(page, false);
    }
}
