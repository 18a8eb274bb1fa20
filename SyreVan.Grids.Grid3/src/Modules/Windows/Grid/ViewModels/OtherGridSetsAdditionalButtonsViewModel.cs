/*
 * Adds one extra button to the other-grid-sets tab that toggles between selecting all and
 * selecting none of the tab's selectable items. Handlers on the tab's Items and on the result
 * panel's SelectedResults keep the button's visibility and its Select All / Select None caption
 * current. Both handlers are registered as disposable, so they are detached when this view model
 * is disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels
{
    public class OtherGridSetsAdditionalButtonsViewModel : AdditionalButtonsViewModelBase<BrowserTabViewModelBase>
    {
        public OtherGridSetsAdditionalButtonsViewModel(OtherGridSetsTabViewModel owner) : base(owner)
        {
            // The command selects everything when at least one selectable item is unselected;
            // otherwise every item is already selected and all are cleared.
            Add(null, new DelegateCommand(
                () =>
                {
                    //should they all be selected?
                    if (ShouldSelectAll())
                    {
                        foreach (var item in SelectableItems)
                        {
                            item.IsSelected = true;
                        }
                    }
                    else
                    {
                        foreach (var item in SelectableItems)
                        {
                            item.IsSelected = false;
                        }
                    }
                }), false);

            AddDisposableEventHandler<NotifyCollectionChangedEventHandler>(h => Owner.Items.CollectionChanged += h, h => Owner.Items.CollectionChanged -= h, HandleItemsCollectionChanged);
            AddDisposableEventHandler<NotifyCollectionChangedEventHandler>(h => Owner.ResultPanel.SelectedResults.CollectionChanged += h, h => Owner.ResultPanel.SelectedResults.CollectionChanged -= h, HandleIsSelectedChanged);

            // The initial visibility and caption are computed once here, because the handlers only
            // run on later collection changes.
            IsVisible = OwnerHasSelectableItems();

            HandleIsSelectedChanged(null, EventArgs.Empty);
        }

        private bool ShouldSelectAll()
        {
            //select all if not all items are selected
            return SelectableItems.Any(x => !x.IsSelected);
        }

        /// <summary>
        /// Visibility is decided from ResultPanel.Results, while the toggle itself acts on
        /// Owner.Items.
        /// </summary>
        private bool OwnerHasSelectableItems()
        {
            //are there any items in the collection where the properties can be set
            return Owner.ResultPanel.Results.Any(i => i is ISelectable);
        }

        #region events

        private void HandleItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsVisible = OwnerHasSelectableItems();
            HandleIsSelectedChanged(null, null);
        }

        private void HandleIsSelectedChanged(object sender, EventArgs e)
        {
            // Index 0 is the single button added in the constructor. With no selectable items at
            // all, Any finds nothing unselected, so the caption reads Select None.
            AdditionalButtons[0].Header = ShouldSelectAll()
                                                      ? StringTranslator.T("_Select All", "User Window")
                                                      : StringTranslator.T("_Select None", "User Window");
        }

        #endregion

        #region properties

        private IEnumerable<ISelectable> SelectableItems
        {
            get
            {
                return Owner.Items.OfType<ISelectable>();
            }
        }

        #endregion
    }
}
