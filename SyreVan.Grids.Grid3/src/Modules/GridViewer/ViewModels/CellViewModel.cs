using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.UI;
using SyreVan.Grids.Grid3.Framework.Automation;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Targets.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

/// <summary>
/// A view model of a cell in a grid.
/// </summary>
public class CellViewModel : CellViewModelBase,ITarget,
    IScreenBounds, IHighlightable, IIndicatorTarget, IProgressProperties, IAutomationIdProvider, IAutomationNameProvider
{
    private readonly IUserLanguageProvider _userLanguageProvider;
    private readonly ProlongedCommandObserver _prolongedCommandObserver;

    private CellContentViewModel _emptyContent;
    private CellContentViewModel _hiddenContent;

    private Color _indicatorTargetColor;
    private Rect _screenBounds = new();
    private bool _isDimmedByShowMe;
    private CellVisibility _interactiveLearningVisiblity;
    private Dictionary<AccessDeviceType, bool> _isRestCellDictionary;
    private CountdownIndicatorStyle _progressStyle;
    private ProgressDirection _progressDirection;
    private Color _progressColour;
    private double _progress;

    /// <summary>
    /// The highlighting component.
    /// </summary>
    public HighlightViewModel HighlightViewModel { get; }

    /// <inheritdoc cref="ITarget.GridCoordinates"/>
    public GridCoordinates GridCoordinates => new(Column, Row, ColumnSpan, RowSpan);

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="gridViewModel">The containing grid view model, or null if the cell is hosted in a 'standalone' context.</param>
    public CellViewModel(GridViewModel gridViewModel) :
        this(new Cell(), CellContentViewModelFactory.Create(null, gridViewModel, new CellContentModel()), gridViewModel, gridViewModel)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="model">the underlying cell model</param>
    /// <param name="cellContentViewModel">the view model encapsulating the cell </param>
    /// <param name="gridViewModel">The containing grid view model, or null if the cell is hosted in a 'standalone' context.</param>
    public CellViewModel(GridViewModel gridViewModel, Cell model, CellContentViewModel cellContentViewModel) :
        this(model, cellContentViewModel, gridViewModel, gridViewModel)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="model">The cell model.</param>
    /// <param name="cellContentViewModel">The cell content view model.</param>
    /// <param name="userLanguageProvider">The user language provider</param>
    /// <param name="gridViewModel">The grid view model.</param>
    /// <param name="gridRowCountFallback">The number of rows per grid to use if no grid model is present.</param>
    /// <param name="gridColumnCountFallback">The number of columns per grid to use if no grid model is present.</param>
    public CellViewModel(Cell model, CellContentViewModel cellContentViewModel, IUserLanguageProvider userLanguageProvider, GridViewModel gridViewModel = null, int gridRowCountFallback = 0, int gridColumnCountFallback = 0) :
        base(gridViewModel, model, cellContentViewModel, gridRowCountFallback, gridColumnCountFallback)
    {
        HighlightViewModel = AddDisposable(new HighlightViewModel());

        AddDisposableEventHandler<EventHandler<bool>>(e => HighlightViewModel.Highlighted += e, e => HighlightViewModel.Highlighted -= e, OnHighlighted);

        //Hook up disabled cell flags.
        HighlightViewModel.IsHighlightBackgroundDisabled = Content.StyleContent.IsBackgroundShapeForced;

        _prolongedCommandObserver = new ProlongedCommandObserver(HighlightViewModel);
        _userLanguageProvider = userLanguageProvider;
    }

    #endregion

    #region IScreenBounds

    /// <inheritdoc cref="IIndicatorTarget.GetIndicatorColour"/>
    public Color GetIndicatorColour(bool isLocked, bool isRestIndicator)
    {
        return _content.GetIndicatorColour(isLocked, isRestIndicator);
    }

    /// <summary>
    /// The indicator color for the highlight overlay that must have its own color distinct from the indicator.
    /// </summary>
    public Color IndicatorTargetColor
    {
        get => _indicatorTargetColor;
        set
        {
            _indicatorTargetColor = value;
            NotifyOfPropertyChange(nameof(IndicatorTargetColor));
        }
    }

    /// <summary>
    /// The screen bounds of the visible portion of the cell.
    /// </summary>
    public Rect ScreenBounds
    {
        get => _screenBounds;
        set
        {
            _screenBounds = value;
            NotifyOfPropertyChange(nameof(ScreenBounds));
        }
    }

    /// <inheritdoc />
    public bool IsDimmedByShowMe
    {
        get => _isDimmedByShowMe;
        set
        {
            _isDimmedByShowMe = value;
            NotifyOfPropertyChange(nameof(IsDimmedByShowMe));
        }
    }

    public void ClearDimmedByShowMeWithoutNotify()
    {
        _isDimmedByShowMe = false;
    }
    #endregion

    /// <summary>
    /// How this cell is displayed, used for Interactive Learning etc. If this is set to something other than its underlying model value
    /// the change is a layer on top and will persist.
    /// But when IL switches off the value from the model will be used again.
    /// </summary>
    public override CellVisibility CellVisibility
    {
        get => base.CellVisibility != CellVisibility.Visible ? base.CellVisibility : _interactiveLearningVisiblity;
        set
        {
            _interactiveLearningVisiblity = value; //IL is a layer on top of the base setting
            NotifyOfPropertyChange(nameof(CellVisibility));
        }
    }

    /// <summary>
    /// Content sorted into layers, possibly depending on cell type.
    /// </summary>
    [DependsOn(nameof(AreRequiredFeaturesConfigured))]
    public override CellContentViewModel Content
    {
        //if the cell is not visible return an empty cell or not cell model depending on the CellVisibility
        get
        {
            if (IsContentVisible)
            {
                return base.Content;
            }
            
            if (CellVisibility == CellVisibility.Empty && Grid?.GridSet.AppearanceSettings.HideEmptyCells == false)
            {
                if (_emptyContent == null)
                {
                    CellContentModel contentModel = new() { Style = base.Content.StyleContent.Model };
                    _emptyContent = AddDisposable(CellContentViewModelFactory.Create(null, Grid, contentModel));
                }
                return _emptyContent;
            }

            // handle other cases
            if (_hiddenContent == null && Grid != null)
            {
                CellContentModel emptyModel = new();

                CellStyleContentViewModel styleContent = base.Content.StyleContent;
                if (styleContent != null)
                {
                    // keep tile colour (e.g. Letter Cells)
                    emptyModel.Style.TileColour = styleContent.TileColor;
                }
                emptyModel.Style.BackColour = Colors.Transparent;
                emptyModel.Style.BorderColour = Colors.Transparent;

                _hiddenContent = AddDisposable(CellContentViewModelFactory.Create(null, Grid, emptyModel));
            }
            return _hiddenContent;
        }
        set => base.Content = value;
    }

    /// <summary>
    /// The read-only audio description for the cell.
    /// If the (editable) AudioDescription of <c>CellContentViewModel</c> is set and the ContentCaptionAndImage has no value 
    ///   we return the AudioDescription fo the CellContentViewModel
    /// Otherwise
    ///   We return the ContentCaptionAndImage values.
    ///   If the content is not set: we return the fallback value.
    /// </summary>
    public AudioDescription AudioDescription
    {
        get
        {
            var setProgrammatically = Content.SetsAudioDescriptionProgrammatically;
            var useExplicit = !string.IsNullOrEmpty(Content.CaptionAndImageContent?.AudioDescription) && !setProgrammatically;
            return new AudioDescription(_userLanguageProvider.UserLanguage,
                useExplicit ? Content.CaptionAndImageContent.AudioDescription : Content.FallbackAudioDescription);
        }
    }

    /// <inheritdoc cref="ITarget.RowAudioDescription"/>
    public AudioDescription RowAudioDescription
    {
        get
        {
            var row = Grid?.RowDefinitions.ElementAtOrDefault(Row);

            return new AudioDescription(
                _userLanguageProvider.UserLanguage,
                !string.IsNullOrEmpty(row?.AudioDescription) ?
                    row.AudioDescription : FallbackAudioDescriptions.GetFallbackRowDescription(Row + 1));
        }
    }

    /// <inheritdoc cref="ITarget.ColumnAudioDescription"/>
    public AudioDescription ColumnAudioDescription
    {
        get
        {
            var column = Grid?.ColumnDefinitions.ElementAtOrDefault(Column);

            return new AudioDescription(
                _userLanguageProvider.UserLanguage,
                !string.IsNullOrEmpty(column?.AudioDescription)
                    ? column.AudioDescription
                    : FallbackAudioDescriptions.GetFallbackColumnDescription(Column + 1));
        }
    }

    /// <inheritdoc cref="ITarget.ScanBlockAudioDescription"/>
    public AudioDescription ScanBlockAudioDescription
    {
        get
        {
            var scanBlock = Grid?.Model.Grid.ScanBlockAudioDescriptions.SingleOrDefault(sb => sb.ScanBlock == ScanBlock);
            
            return new AudioDescription(_userLanguageProvider.UserLanguage,
                !string.IsNullOrEmpty(scanBlock?.AudioDescription)
                    ? scanBlock.AudioDescription
                    : FallbackAudioDescriptions.GetFallbackBlockDescription(ScanBlock));
        }
    } 

    bool ITarget.IsVisible => CellVisibility != CellVisibility.AccessOnly;

    private void OnHighlighted(object sender, bool multiple)
    {
        if (multiple || Grid == null || Grid.GridSet.GridViewer == null) return;

        foreach (var plugIn in Grid.GridSet.GridViewer.PlugInManager.PlugIns)
        {
            plugIn.OnCellHighlighted(this);
        }
    }

    #region ITarget

    /// <inheritdoc cref="ITarget.IsActivatable"/>
    public bool IsActivatable(AccessDeviceType accessType)
    {
        if (!Content.CanActivate) { return false; } //not allowed to activate cells with no action. Think badly configured cells.
        if (CellVisibility == CellVisibility.Visible) { return true; } //cell can still be activated even if disabled or restricted

        switch (accessType)
        {
            case AccessDeviceType.Scanning:
            case AccessDeviceType.Switch:
                return CellVisibility == CellVisibility.ScanningActive;
            case AccessDeviceType.Dwell:
                if (Content.CommandsContent?.Model?.Any(i => i.CommandDefinition == ActivationOrderCommandDefinition.Instance) == true)
                {
                    return CellVisibility == CellVisibility.DwellActive;
                }
                break;
        }

        return false;
    }

    /// <inheritdoc />
    public IEnumerable<Command> GetCommands(Action activatedCallback, UserAccessMethod accessMethod)
    {
        if (Content.CommandsContent == null)
        {
            return Enumerable.Empty<Command>();
        }
        if (CellVisibility == CellVisibility.DwellActive)
        {
            return Enumerable.Empty<Command>();
        }

        if (Grid == null || Grid.GridSet.GridViewer == null)
        {
            // If we don't have a grid viewer we don't need to do fancy selection stuff:
            return Content.CommandsContent.CommandsForExecute;
        }

        return GridApp.Navigation.AddSelfClosing(Content.CommandsContent.CommandsForExecute);
    }

    /// <inheritdoc />
    string ITarget.VoiceLabel => Content?.VoiceLabel;

    /// <inheritdoc />
    public bool IsRestCell(AccessDeviceType accessDeviceType)
    {
        _isRestCellDictionary ??= new Dictionary<AccessDeviceType, bool>();

        if (!_isRestCellDictionary.ContainsKey(accessDeviceType))
        {
            _isRestCellDictionary[accessDeviceType] =
                Content.CommandsContent?.CommandsForExecute
                    .Select(c => c.CommandDefinition)
                    .OfType<RestCommandDefinition>()
                    .Any(restCommand => restCommand.AccessDeviceTypes
                        .Any(type => type == accessDeviceType)) == true;
        }

        return _isRestCellDictionary[accessDeviceType];
    }

    /// <inheritdoc />
    public bool IsWorkspace => Content.CellType == CellType.Workspace;

    /// <summary>
    /// In general some highlights are unhighlighted at the end of every scan cycle. 
    /// Chat Cycle Cells are meant to remain highlighted as individual commands are executed and scanning line progresses.
    /// </summary>
    public bool UnhighlightDuringScan =>
        Content.CellType != CellType.Workspace && (Content.CellType != CellType.LiveCell ||
                                                   GridApp.GetSpecialCellInfo(Content.CellType, Content.CellSubType) is not LiveCellInfoDefinitionBase { LiveCellType: LiveCellType.ChatCycle });

    /// <inheritdoc />
    int ITarget.ZIndex => HighlightViewModel.ZIndex;

    /// <inheritdoc />
    bool ITarget.IsFastTypingTarget => GetCommands(null, null).Any(c => c.CommandDefinition == FastTypingDwellCommandDefinition.Instance || c.CommandDefinition == InsertLetterCommandDefinition.Instance && !Grid.IsComputerControl);

    /// <inheritdoc />
    bool ITarget.IsExecutingProlongedCommand { get => _prolongedCommandObserver.IsExecutingProlongedCommand; set => _prolongedCommandObserver.IsExecutingProlongedCommand = value; }
    

    /// <inheritdoc />
    event EventHandler ITarget.ExecutingProlongedCommandChanged { add => _prolongedCommandObserver.ExecutingProlongedCommandChanged += value; remove => _prolongedCommandObserver.ExecutingProlongedCommandChanged -= value; }

    #endregion

    #region IHighlightable

    /// <inheritdoc />
    event EventHandler IHighlightable.HighlightDotColorChanged { add => HighlightViewModel.HighlightDotColorChanged += value; remove => HighlightViewModel.HighlightDotColorChanged -= value; }

    /// <inheritdoc />
    void IHighlightable.Highlight(CellHighlightStyles highlightStyle, int priority, Color color, bool canUpdateZ, bool multiple) => HighlightViewModel.Highlight(highlightStyle, priority, color, canUpdateZ, multiple);

    void IHighlightable.FlashCellBackground(CellHighlightStyles highlightStyle, Color color) => HighlightViewModel.FlashCellBackground(highlightStyle, color);

    /// <inheritdoc />
    bool IHighlightable.IsHighlighted(int priority) => HighlightViewModel.IsHighlighted(priority);

    /// <inheritdoc />
    void IHighlightable.SetUnHighlight(int priority, bool value) => HighlightViewModel.SetUnHighlight(priority, value);

    /// <inheritdoc />
    void IHighlightable.RemoveHighlight(int priority, bool colorsOnly) => HighlightViewModel.RemoveHighlight(priority, colorsOnly);

    /// <inheritdoc />
    Color IHighlightable.ProlongedActivationColor => HighlightViewModel.ProlongedActivationColor;

    #endregion

    /// <inheritdoc />
    IIndicatorTargetContent IIndicatorTarget.IndicatorTargetContent => _content.CommandsContent as IIndicatorTargetContent;

    /// <inheritdoc />
    IIndicatorStateKey IIndicatorTarget.GetIndicatorStateKey()
    {
        var command = GetCommands(null, null).FirstOrDefault();
        return command == null ? null : Utils.IndicatorExtensions.ToIndicatorStateKey(command);
    }

    #region IProgressProperties
    public CountdownIndicatorStyle ProgressStyle
    {
        get => _progressStyle;
        set
        {
            if (_progressStyle != value)
            {
                _progressStyle = value;
                NotifyOfPropertyChange(nameof(ProgressStyle));
            }
        }
    }

    public ProgressDirection ProgressDirection
    {
        get => _progressDirection;
        set
        {
            if (_progressDirection != value)
            {
                _progressDirection = value;
                NotifyOfPropertyChange(nameof(ProgressDirection));
            }
        }
    }

    public Color ProgressColour
    {
        get => _progressColour;
        set
        {
            if (_progressColour != value)
            {
                _progressColour = value;
                NotifyOfPropertyChange(nameof(ProgressColour));
            }
        }
    }

    public double Progress
    {
        get => _progress;
        set
        {
            if (_progress != value)
            {
                _progress = value;
                NotifyOfPropertyChange(nameof(Progress));
            }
        }
    }
    #endregion

    string IAutomationIdProvider.AutomationId => $"Cell ({Column},{Row})";
    string IAutomationNameProvider.AutomationName => Content.AutomationName;
}
