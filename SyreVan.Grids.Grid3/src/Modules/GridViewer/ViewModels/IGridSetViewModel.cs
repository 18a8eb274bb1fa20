/*
 * Declares the view model for one grid set. It links back to the GridViewer and the stored
 * GridSet, and exposes grids, settings, appearance, styles, culture, locale, skin tone and text
 * processor. It holds editable names, documentation links, home and keyboard grid names, a
 * writing-area activation mode and a thumbnail. Renaming runs through HasBeenRenamed, DoRename and
 * UndoRename. The view model notifies property changes and is disposable.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Environment;
using SyreVan.Grids.Grid3.Framework.Files;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Media;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.Events;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Speech;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;
using SyreVan.Text;
using SyreVan.Text.TextProcessing;
using SyreVan.Grids.Grid3.Modules.GridExplorer.Model;
using SyreVan.Grids.Grid3.Framework.Collections;
using SyreVan.Grids.Grid3.Framework.Localization;
using SyreVan.Grids.Grid3.Modules.FileHandlers.MyStuffPropertyEditor;
using TinyMessenger;
using SyreVan.Grids.Grid3.Framework.Messaging;
using SyreVan.Grids.Grid3.Framework.SpecialServices;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.DisplayObjectViewModels;
using SyreVan.Grids.Storage.Grid3.Audio;
using SyreVan.Grids.Storage.Grid3.Languages;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Text.Internal;
using SyreVan.Text.Grammar;
using Debug = System.Diagnostics.Debug;
using GridSet = SyreVan.Grids.Storage.Grid3.GridSet;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
  public interface IGridSetViewModel : INotifyPropertyChanged, IDisposable
  {
    GridViewer GridViewer { get; set; }
    /// <summary>
    /// Through the using alias, GridSet here is the storage type, not this view model.
    /// </summary>
    GridSet StorageGridSet { get; }

    GridViewModelCollection           Grids                 { get; }
    /// <summary>
    /// Written fully qualified because GridSetSettings names both the imported namespace and the
    /// type inside it.
    /// </summary>
    SyreVan.Grids.Storage.Grid3.GridSetSettings.GridSetSettings Settings                  { get; }
    GridSetAppearanceViewModel        AppearanceSettings    { get; }
    GridSetStyleViewModelCollection   GridSetStyles         { get; }
    /// <summary>
    /// CultureInfo and Locale are separate read-only members, and the interface does not tie one to
    /// the other.
    /// </summary>
    CultureInfo                       CultureInfo           { get; }

    string DisplayName                { get; set; }
    string DocumentationSlug          { get; set; }

    // the full Url, or just the slug with the standard documentation url host
    string DocumentationUrl { get; set; }

    // DocumentationUrl if it's a valid Url, otherwise the standard documentation host, with the slug
    string FullDocumentationUrl       { get; }

    /// <summary>
    /// HomeGridName and KeyboardGridName are settable here, while IGridSetInfoProvider exposes the
    /// same names read-only.
    /// </summary>
    string HomeGridName               { get; set; }
    bool   IsConflictingCopy          { get; set; }
    string KeyboardGridName           { get; set; }
    ILocale Locale                    { get; }
    string Name                       { get; }
    SkinTone SkinTone                 { get; }
    SyreVan.Grids.Storage.Grid3.GridSetSettings.WritingAreaActivation WritingAreaActivation { get; set; }
    SyreVan.Grids.Storage.Grid3.Grids.GridImage                        ThumbnailFileData     { get; set; }
    TextProcessor     TextProcessor           { get; }

    /// <summary>
    /// HasBeenRenamed, DoRename and UndoRename make up the rename path; DoRename returns a bool and
    /// UndoRename returns nothing.
    /// </summary>
    bool HasBeenRenamed                       { get; }
    /// <summary>
    /// HasDocumentationUrl and HasDocumentationSlug let callers test each documentation field
    /// separately.
    /// </summary>
    bool HasDocumentationUrl                  { get; }
    bool HasDocumentationSlug                 { get; }

    bool DoRename();
    void UndoRename();
  }
}
