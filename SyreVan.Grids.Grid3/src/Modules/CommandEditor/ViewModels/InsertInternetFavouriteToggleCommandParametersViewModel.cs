/*
 * Edits where a toggle command saves a web favourite in auto-content, and presents the stored
 * location and item index as one combo-box value. ComboBoxIndex turns the two sentinel values into
 * the two special locations and any other value into a specific cell position; the setter writes
 * Location before ItemIndex. The constructor builds the combo entries from the grid's favourites
 * paginator when there is one. It also hooks OnComboBoxIndexChanged so the toggle-action and
 * indicator editors are shown only for the chosen-cell location.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;

public class InsertInternetFavouriteToggleCommandParametersViewModel : ToggleCommandParametersViewModel
{
    /// <summary>
    /// The sentinels are negative so they can never clash with real item indices, which start at 0.
    /// </summary>
    private const int ChooseCellValue = -1;
    private const int EndOfListValue = -2;

    public AddToAutoContentLocation Location
    {
        get { return InsertInternetFavouriteToggleCommandDefinition.GetLocation(Command.Model.Parameters); }
        set
        {
            InsertInternetFavouriteToggleCommandDefinition.SetLocation(Command.Model.Parameters, value);
            NotifyOfPropertyChange(() => Location);
        }
    }

    public int ItemIndex
    {
        get { return InsertInternetFavouriteToggleCommandDefinition.GetItemIndex(Command.Model.Parameters); }
        set
        {
            InsertInternetFavouriteToggleCommandDefinition.SetItemIndex(Command.Model.Parameters, value);
            NotifyOfPropertyChange(() => ItemIndex);
        }
    }

    /// <summary>
    /// For example, EndOfAutoContentList gives -2 whatever ItemIndex holds, while AutoContentCell
    /// with ItemIndex 3 gives 3.
    /// </summary>
    [DependsOn(nameof(Location), nameof(ItemIndex))]
    public int ComboBoxIndex
    {
        get
        {
            switch (Location)
            {
                case AddToAutoContentLocation.AutoContentCellFrontScrollForwards:
                    return ChooseCellValue;
                case AddToAutoContentLocation.EndOfAutoContentList:
                    return EndOfListValue;
                default:
                    return ItemIndex;
            }
        }
        set
        {
            // Both sentinel choices reset ItemIndex to 0, because the index has no meaning for
            // those locations.
            if (value == EndOfListValue)
            {
                Location = AddToAutoContentLocation.EndOfAutoContentList;
                ItemIndex = 0;
            }
            else if (value == ChooseCellValue)
            {
                Location = AddToAutoContentLocation.AutoContentCellFrontScrollForwards;
                ItemIndex = 0;
            }
            else
            {
                // Any other value is stored as a concrete cell position, including one outside the
                // offered range.
                Location = AddToAutoContentLocation.AutoContentCell;
                ItemIndex = value;
            }

            NotifyOfPropertyChange(() => ComboBoxIndex);
        }
    }

    [DependsOn(nameof(Location), nameof(ItemIndex))]
    public override string Summary
    {
        get
        {
            // The summary shows the one-based ordinal of the zero-based ItemIndex.
            if (Location == AddToAutoContentLocation.AutoContentCell)
                return string.Format(StringTranslator.T("Save favourite to {0}", "Grid Editor"), GetOrdinalNumberString(ItemIndex));
            if (Location == AddToAutoContentLocation.EndOfAutoContentList)
                return string.Format(StringTranslator.T("Save favourite to {0}", "Grid Editor"), StringTranslator.T("End of web favourites", "Grid Editor"));
            return StringTranslator.T("Save favourite to a chosen cell", "Grid Editor");
        }
    }

    public InsertInternetFavouriteToggleCommandParametersViewModel(CommandViewModel command) : base(command, "")
    {
        var gridEditor = command.EditingContext.GridEditor;
        // With no grid editor the paginator is null, and only the two sentinel entries are
        // offered.
        var paginator = gridEditor?.Grid.AutoContentPaginators["WebBrowser.Favourites"];

        var itemIndexComboBoxItems = new List<NameValueViewModel<int>>
        {
            new(ChooseCellValue, StringTranslator.T("Next cell clicked", "Grid Editor")),
        };

        // Adds one entry per auto-content cell on the grid, capped at 50. For example, 12 cells
        // give values 0 to 11, labelled with the ordinals 1 to 12.
        if (paginator != null)
            itemIndexComboBoxItems.AddRange(Enumerable.Range(0, Math.Min(50, paginator.AutoContentCellsOnGridCount)).Select(x => new NameValueViewModel<int>(x, GetOrdinalNumberString(x))));

        itemIndexComboBoxItems.Add(new(EndOfListValue, StringTranslator.T("End of web favourites", "Grid Editor")));

        AddItem(new ComboBoxIntCommandParameterEditorViewModel(() => ComboBoxIndex, new ObservableCollection<NameValueViewModel<int>>(itemIndexComboBoxItems)), StringTranslator.T("Location", "Grid Editor"), 1);

        AddRemotelyUndoablePropertyChangedEventHandler(() => ComboBoxIndex, OnComboBoxIndexChanged);
        // Called once directly so editor visibility matches the loaded location before any change
        // happens.
        OnComboBoxIndexChanged(this, 0);
    }

    private void OnComboBoxIndexChanged(object sender, int e)
    {
        // Both editors are removed first, so repeated calls never add them twice.
        Items.Remove(_toggleActionEditor);
        Items.Remove(_indicatorEnabledEditor);
        if (Location == AddToAutoContentLocation.AutoContentCellFrontScrollForwards)
        {
            Items.Add(_toggleActionEditor);
            Items.Add(_indicatorEnabledEditor);
        }
    }

    private static string GetOrdinalNumberString(int index)
    {
        // Adds one so index 0 is shown as the first favourite.
        return OrdinalNumberStrings.GetFormattedNumberString(index + 1, StringTranslator.T("web favourite", "Grid Editor"));
    }
}
