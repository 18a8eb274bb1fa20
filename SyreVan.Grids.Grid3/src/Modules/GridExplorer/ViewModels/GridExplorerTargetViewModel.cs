/*
 * Base view model for grid explorer items used as input targets by the access methods. It supplies
 * names for voice and audio descriptions, screen bounds with a change event, visibility, editing
 * state and countdown progress values for the view. Highlight calls from IHighlightable are
 * forwarded to a HighlightViewModel it owns. Prolonged-command state is kept by an observer built
 * on that same highlight model. The item produces an activation command only while it is not
 * editable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Common;
using SyreVan.EyeGaze.UI;
using SyreVan.Grids.Grid3.Modules.GridExplorer.Reference;
using SyreVan.Grids.Input;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Targets.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
	public abstract class GridExplorerTargetViewModel : ViewModelBase, ITarget, IHighlightable
	{
		protected GridExplorerTargetViewModel() 
		{
			// The highlight model is created first because the observer below is built on it;
			// AddDisposable ties its lifetime to this view model.
			HighlightViewModel = AddDisposable(new HighlightViewModel());
			_prolongedCommandObserver = new ProlongedCommandObserver(HighlightViewModel);
		}

		public abstract Task OnActivated(); 

		public abstract string Name { get; set; }
		public string VoiceLabel { get { return Name; } }
		/// <summary>
		/// Reading this throws unless a derived item overrides it with its stored explorer item.
		/// </summary>
		public virtual ExplorerItem ExplorerItem => throw new NotSupportedException();

		public HighlightViewModel HighlightViewModel { get; }

		public virtual UserLanguage GetNameLanguage()
		{
			return null;
		}

		/// <summary>
		/// No drop page by default, so RequiresActivationTimer returns true only when an override
		/// returns a page for the dragged item.
		/// </summary>
		public virtual FolderPageViewModel GetDropPage(GridExplorerItemTargetViewModel item)
		{
			return null;
		}

		public bool RequiresActivationTimer(GridExplorerItemTargetViewModel item)
		{
			return GetDropPage(item) != null;
		}

		public virtual Action OnHovered => null;

		private Common.Color _backgroundColour;

		public Common.Color BackgroundColour
		{
			get { return _backgroundColour; }
			set
			{
				// Change notification is raised on every set, even when the colour is the same,
				// unlike the other setters here.
				_backgroundColour = value;
				NotifyOfPropertyChange(() => BackgroundColour);
			}
		}
		private bool _isVisible = true;
		public bool IsVisible
		{
			get { return _isVisible; }
			set {
				if (_isVisible == value) return;
				_isVisible = value;
				NotifyOfPropertyChange(() => IsVisible);
			}
		}
		private bool _isEditable;
		private readonly ProlongedCommandObserver _prolongedCommandObserver;

		public bool IsEditable
		{
			get { return _isEditable; }
			set
			{
				_isEditable = value;
				// The notification is for IsEditing, whose base value is read from _isEditable and
				// which derived classes may override.
				NotifyOfPropertyChange(()=>IsEditing);
			}
		}

		public virtual bool IsEditing => _isEditable;

		public GridCoordinates GridCoordinates { get; set; }

		public event EventHandler ScreenBoundsChanged;

		/// <summary>
		/// Only raises the event; ScreenBounds is unchanged here, and listeners work out new bounds
		/// themselves.
		/// </summary>
		public void InvalidateScreenBounds()
		{
			ScreenBoundsChanged?.Invoke(this, EventArgs.Empty);
		}

		private Rect _screenBounds;
		public Rect ScreenBounds
		{
			get { return _screenBounds; }
			set
			{
				_screenBounds = value;
				NotifyOfPropertyChange(()=>ScreenBounds);
			}
		}

		/// <summary>
		/// Every explorer item reports scan block 1 and a jump.
		/// </summary>
		public int ScanBlock => 1;

		public bool ContainsJump => true;

		public bool IsActivatable(AccessDeviceType accessType)
		{
			// The access type is not consulted: an item is activatable exactly when it is visible.
			return IsVisible;
		}

		/// <summary>
		/// The language comes from GetNameLanguage, which is null unless overridden.
		/// </summary>
		public AudioDescription AudioDescription => new AudioDescription(GetNameLanguage(), Name);

		/// <summary>
		/// The translated "Row " prefix keeps its trailing space, so row 3 gives "Row 3"; the
		/// column and scan-block descriptions are built the same way.
		/// </summary>
		public AudioDescription RowAudioDescription => new AudioDescription(null, StringTranslator.T("Row ", "Grid Explorer") + GridCoordinates.Row.ToString());

		public AudioDescription ColumnAudioDescription => new AudioDescription(null, StringTranslator.T("Column ", "Grid Explorer") + GridCoordinates.Column.ToString());

		public AudioDescription ScanBlockAudioDescription => new AudioDescription(null, StringTranslator.T("Scan block ", "Grid Explorer") + ScanBlock.ToString());

		public IEnumerable<Command> GetCommands(Action activatedCallback, UserAccessMethod accessMethod)
		{
			// An iterator, run when enumerated: an editable item yields no commands, any other
			// yields one explorer command with this item as its target.
			if (!IsEditable)
			{
				var command = new Command(GridExplorerCommandDefinition.Instance);
				GridExplorerCommandDefinition.SetTarget(command.Parameters, this);
				yield return (command);
			}
		}

		public bool IsRestCell(AccessDeviceType accessType)
		{
			return false;
		}

		public bool IsWorkspace => false;

		public bool UnhighlightDuringScan => true;

		/// <summary>
		/// These explicit interface members forward to the highlight model or the prolonged-command
		/// observer and hold no state of their own.
		/// </summary>
		int ITarget.ZIndex => HighlightViewModel.ZIndex;

		bool ITarget.IsFastTypingTarget => false;

		bool ITarget.IsExecutingProlongedCommand
		{
			get { return _prolongedCommandObserver.IsExecutingProlongedCommand; }
			set { _prolongedCommandObserver.IsExecutingProlongedCommand = value; }
		}

		event EventHandler ITarget.ExecutingProlongedCommandChanged
		{
			add { _prolongedCommandObserver.ExecutingProlongedCommandChanged += value; }
			remove { _prolongedCommandObserver.ExecutingProlongedCommandChanged -= value; }
		}
		event EventHandler IHighlightable.HighlightDotColorChanged
		{
			add { HighlightViewModel.HighlightDotColorChanged += value; }
			remove { HighlightViewModel.HighlightDotColorChanged -= value; }
		}
		void IHighlightable.Highlight(CellHighlightStyles highlightStyle, int priority, Common.Color color, bool canUpdateZ, bool multiple)
		{
			HighlightViewModel.Highlight(highlightStyle, priority, color, canUpdateZ, multiple);
		}

		void IHighlightable.FlashCellBackground(CellHighlightStyles highlightStyle, Common.Color color)
		{
			HighlightViewModel.FlashCellBackground(highlightStyle, color);
		}

		bool IHighlightable.IsHighlighted(int priority)
		{
			return HighlightViewModel.IsHighlighted(priority);
		}

		void IHighlightable.SetUnHighlight(int priority, bool value)
		{
			HighlightViewModel.SetUnHighlight(priority, value);
		}

		void IHighlightable.RemoveHighlight(int priority, bool colorsOnly)
		{
			HighlightViewModel.RemoveHighlight(priority, colorsOnly);
		}

		Common.Color IHighlightable.ProlongedActivationColor => HighlightViewModel.ProlongedActivationColor;

		private CountdownIndicatorStyle _progressStyle;
		private ProgressDirection _progressDirection;
		private Common.Color _progressColour;
		private double _progress;

		public CountdownIndicatorStyle ProgressStyle
		{
			get { return _progressStyle; }
			set
			{
				// The progress setters skip notification when the value is unchanged; Progress
				// compares its double exactly.
				if (_progressStyle == value) return;
				_progressStyle = value;
				NotifyOfPropertyChange(()=>ProgressStyle);
			}
		}

		public ProgressDirection ProgressDirection
		{
			get { return _progressDirection; }
			set
			{
				if (_progressDirection == value) return;
				_progressDirection = value;
				NotifyOfPropertyChange(()=>ProgressDirection);
			}
		}

		public Common.Color ProgressColour
		{
			get { return _progressColour; }
			set
			{
				if (_progressColour == value) return;
				_progressColour = value;
				NotifyOfPropertyChange(()=>ProgressColour);
			}
		}

		public double Progress
		{
			get { return _progress; }
			set
			{
				if (_progress == value) return;
				_progress = value;
				NotifyOfPropertyChange(()=>Progress);
			}
		}
	}
}
