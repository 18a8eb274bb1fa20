/*
 * Supplies the view model for the "TextEditor" live cell, showing a list of documents and one
 * current document. When a plug-in is given, Documents, CurrentItem, NextItem and PreviousItem all
 * read and write the plug-in's own members. When the plug-in is null, the cell builds one example
 * document holding a single translated message, and keeps the current item in a local field. In
 * that case the navigation actions stay null.
 */
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.Data.Content;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Text.ObjectModel;
using SyreVan.Translation;
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WordProcessor;

public class WordProcessorLiveCellViewModel : LiveCellContentViewModel, IAnimatedVirtualizedSelectableViewModel
{
    private readonly WordProcessorPlugIn _plugIn;

    /// <summary>
    /// Holds the current document only when there is no plug-in; otherwise it is never read.
    /// </summary>
    private WordProcessorDocumentViewModel _demoCurrentItem;

    public ObservableCollection<WordProcessorDocumentViewModel> Documents { get; private set; }

    public WordProcessorDocumentViewModel CurrentItem
    {
        get
        {
            return _plugIn != null ? _plugIn.CurrentItem : _demoCurrentItem;
        }
        set
        {
            if (_plugIn != null)
                _plugIn.CurrentItem = value;
            else
                _demoCurrentItem = value;

            // Change notification is raised whether the value went to the plug-in or to the local
            // field.
            NotifyOfPropertyChange();
        }
    }

    public Action NextItem
    {
        get
        {
            // Without a plug-in this returns null, and the setter below discards any value.
            return _plugIn?.NextItem;
        }
        set
        {
            if (_plugIn != null)
                _plugIn.NextItem = value;
        }
    }

    public Action PreviousItem
    {
        get
        {
            return _plugIn?.PreviousItem;
        }
        set
        {
            if (_plugIn != null)
                _plugIn.PreviousItem = value;
        }
    }

    public WordProcessorLiveCellViewModel(
        WordProcessorPlugIn plugIn,
        CultureInfo cultureInfo,
        CellStyleContentViewModel styleContent,
        ICellCommandsContentViewModel commandsContent,
        CaptionAndImageCellContent captionAndImageContent)
        : base("TextEditor", null, CellBackgroundShape.ForegroundWidth, styleContent, commandsContent, new CellFixedCaptionAndImageContentViewModel(captionAndImageContent))
    {
        _plugIn = plugIn;

        // A null plug-in takes the example-document path instead of binding to live data.
        if(_plugIn == null)
        {
            ObservableCollection<Message> demoDocument = new ObservableCollection<Message>()
            {
                new Message(null, StringTranslator.T("Example document."), DateTime.Now, MessageStatus.Read, null, null, null, null, null, null, true)
            };
            ObservableCollection<WordProcessorDocumentViewModel> demoDocs = new ObservableCollection<WordProcessorDocumentViewModel>()
            {
                new WordProcessorDocumentViewModel(demoDocument, null, cultureInfo)
            };

            // The example list is copied into a new collection, so Documents is not the same
            // instance as demoDocs.
            Documents = new ObservableCollection<WordProcessorDocumentViewModel>(demoDocs);
            // This goes through the CurrentItem setter, which stores the item in _demoCurrentItem
            // because _plugIn is null.
            CurrentItem = Documents[0];
        }
        else
        {
            // The plug-in's collection is shared rather than copied, so changes the plug-in makes
            // to it appear in this view model.
            Documents = _plugIn.Documents;
        }
    }

    public static CellContentViewModel Create(WordProcessorPlugIn plugIn, LiveCellFabricationParameters parameters)
    {
        // When parameters.Model is null, a null caption and image content is passed to the
        // constructor.
        return new WordProcessorLiveCellViewModel(plugIn, parameters.CultureInfo, parameters.Style, parameters.Commands, parameters.Model?.CaptionAndImage);
    }
}
