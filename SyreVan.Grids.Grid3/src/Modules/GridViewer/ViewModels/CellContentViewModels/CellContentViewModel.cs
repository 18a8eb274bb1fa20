/*
 * Wraps one grid cell's caption and image, commands, style and parameters in a single view model
 * and derives from them what the viewer binds to: emptiness, activation, audio description, voice
 * label and editing overlay. The constructor hands each child view model to AddDisposable. It also
 * subscribes to caption and command changes so that IsEmpty is re-announced when either one
 * changes. After construction CommandsContent is never null, while caption, style and parameters
 * may be.
 */
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels
{
	public class CellContentViewModel : ViewModelBase
	{
		private readonly ICellCommandsContentViewModel _commandsContent;

		private readonly ICellCaptionAndImageContentViewModel _captionAndImageContent;

		public ICellCommandsContentViewModel CommandsContent
		{
			get { return _commandsContent; }
		}

		public ICellCaptionAndImageContentViewModel CaptionAndImageContent
		{
			get { return _captionAndImageContent; }
		}

		public CellStyleContentViewModel StyleContent
		{
			get { return _styleContent; }
			set
			{
				_styleContent = value;
				NotifyOfPropertyChange("StyleContent");
			}
		}


		public CellType CellType { get; }
		public string CellSubType { get; }
		public string CellSubSubType { get; }
		public CellParametersViewModel CellParameters { get; }

		/// <summary>
		/// Empty and EditableCaptional cells never count as empty. A Captional cell is empty only
		/// with no caption or image and no executable commands. An AutoContent cell ignores its
		/// commands, and any other cell type throws.
		/// </summary>
		public virtual bool IsEmpty
		{
			get
			{
				switch (CellType)
				{
					case CellType.Empty:
					case CellType.EditableCaptional:
						return false;
					case CellType.Captional:
						return CaptionAndImageContent.IsEmpty && !CommandsContent.CommandsForExecute.Any();
					case CellType.AutoContent:
						return CaptionAndImageContent.IsEmpty;
					default:
						throw new System.NotImplementedException();
				}
			}
		}

		public bool CanActivate
		{
			get
			{
				// Requires at least one executable command, and an AutoContent cell also needs
				// caption or image content, so a blank automatic cell with commands can't be
				// activated.
				return CommandsContent.CommandsForExecute.Any() && (CellType != CellType.AutoContent || !CaptionAndImageContent.IsEmpty);
			}
		}

		[DependsOn("IsEmpty")]
		public bool SetsAudioDescriptionProgrammatically
		{
			get
			{
				// AutoContent and empty cells always report true; otherwise the result is true as
				// soon as any command's definition says it sets the caption from its parameters.
				if (CellType == CellType.AutoContent || IsEmpty)
				{
					return true;
				}
				return CommandsContent.CommandsForExecute.Any(x => x.CommandDefinition.SetsCaptionProgrammatically(x.Parameters));
			}
		}

		public void RefreshSetsAudioDescriptionProgrammatically()
		{
			NotifyOfPropertyChange("SetsAudioDescriptionProgrammatically");	
		}

		public virtual string FallbackAudioDescription
		{
			get
			{
				// Falls back in order: the caption, then the first non-null description from the
				// commands in their order, then an empty string. For example, a whitespace caption
				// with commands returning null and then "Open" yields "Open".
				string audioDescription = CaptionAndImageContent?.Caption;
				if (string.IsNullOrWhiteSpace(audioDescription))
				{
					audioDescription = CommandsContent.CommandsForExecute.Select(c => c.CommandDefinition.GetAudioDescription(c.Parameters)).FirstOrDefault(d => d != null);
				}
				return audioDescription ?? string.Empty;
			}
		}


		private CellStyleContentViewModel _styleContent;

		public EditingOverlayViewModel EditingOverlay
		{
			get
			{
				// Picks by priority. Activation-order commands give an overlay listing each of
				// their order numbers, so orders 1 and 3 give [1, 3]. Otherwise a
				// single-activation command gives its first symbol, otherwise the type-based
				// default is used. Only that default is cached; the other two are rebuilt on every
				// read.
				int[] activationOrders = CommandsContent?.Model?.Where(i => i.CommandDefinition == ActivationOrderCommandDefinition.Instance).Select(j => ActivationOrderCommandDefinition.GetOrder(j.Parameters)).ToArray();
				if (activationOrders != null && activationOrders.Length > 0)
				{
					return new EditingOverlayViewModel(image: null, orderNumbers: activationOrders, foreground: ActivationOrderCommandDefinition.Instance.Category.DefaultColour);
				}
				if (CommandsContent?.Model?.Any(i => i.CommandDefinition == SingleActivationCommandDefinition.Instance) == true)
				{
					return new EditingOverlayViewModel(image: SingleActivationCommandDefinition.Instance.GetSymbols(null).FirstOrDefault(), orderNumbers: null, foreground: SingleActivationCommandDefinition.Instance.Category.DefaultColour);
				}
				return _editingOverlay ?? (_editingOverlay = EditingOverlayViewModel.Create(CellType, CellSubType));
			}
		}

		public void RefreshEditingOverlay()
		{
			NotifyOfPropertyChange("EditingOverlay");
		}
		private EditingOverlayViewModel _editingOverlay;

		public bool IsDefault
		{
			get
			{
				// Default means an empty Captional cell with editable caption and command content
				// whose style is based on "Default" with no overrides.
				if (this.CellType != CellType.Captional || !this.IsEmpty || !(CaptionAndImageContent is CellEditableCaptionAndImageContentViewModel))
				{
					return false;
				}
				if (!(CommandsContent is CellEditableCommandsContentViewModel))
				{
					return false;
				}
				return _styleContent.BasedOnCellStyle.Key == "Default" && !_styleContent.HasOverrides;
			}
		}

		public bool IsWordListCellContent(bool includePaginationCells = true)
		{
			if (CellType == CellType.AutoContent && CellSubType == "WordList")
			{
				// With pagination excluded, word-list cells carrying an auto-content page command
				// return false.
				if (!includePaginationCells)
				{
					return !CommandsContent.CommandsForExecute.Any(x => x.CommandDefinition is AutoContentPageCommandDefinition);
				}
				return true;
			}
			return false;
		}

		public CellContentViewModel(CellType cellType, string cellSubType, string cellSubSubType, ICellCaptionAndImageContentViewModel captionAndImageContent, CellStyleContentViewModel styleContent, ICellCommandsContentViewModel commandsContent, CellParametersViewModel cellParameters = null)
		{
			this.CellType = cellType;
			this.CellSubType = cellSubType;
			this.CellSubSubType = cellSubSubType;
			if (cellParameters != null)
			{
				this.CellParameters = this.AddDisposable(cellParameters);
			}
			if (captionAndImageContent != null)
			{
				_captionAndImageContent = this.AddDisposable(captionAndImageContent);
				AddDisposableEventHandler(e => _captionAndImageContent.PropertyChanged += e,
					e => _captionAndImageContent.PropertyChanged -= e,
					OnCaptionAndImageContentPropertyChanged);
			}
			if (styleContent != null)
			{
				_styleContent = this.AddDisposable(styleContent);
			}
			// Substituting fixed commands keeps CommandsContent non-null, which the command-based
			// properties rely on.
			_commandsContent = this.AddDisposable(commandsContent ?? new CellFixedCommandsContentViewModel());
			// Only editable commands expose a collection to watch, so fixed commands never trigger
			// IsEmpty updates.
			if (_commandsContent is IEditableCellCommandsContentViewModel editableCellCommands)
			{
				AddDisposableEventHandler(e => editableCellCommands.CommandsForEdit.CollectionChanged += e,
					e => editableCellCommands.CommandsForEdit.CollectionChanged -= e,
					OnCommandsChanged);
			}
		}

		private void OnCaptionAndImageContentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only IsEmpty is forwarded, under the same name, so this cell's IsEmpty notification
			// follows the caption content's.
			if (e.PropertyName == "IsEmpty")
			{
				NotifyOfPropertyChange(e.PropertyName);
			}
		}

		private void OnCommandsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Any change to the editable command list can alter IsEmpty for Captional cells, so it
			// is re-announced unconditionally.
			NotifyOfPropertyChange("IsEmpty");
		}

		public string VoiceLabel
		{
			get
			{
				switch (CellType)
				{
					case CellType.Empty:
						return null;
					case CellType.Captional:
					case CellType.AutoContent:
						if (CaptionAndImageContent == null)
						{
							return null;
						}
						return CaptionAndImageContent.Caption;
					case CellType.EditableCaptional:
						if (CaptionAndImageContent == null || !CaptionAndImageContent.IsEditable)
						{
							return null;
						}
						return CaptionAndImageContent.Caption;
					default:
						throw new System.ArgumentException($"Unrecognized cell type");
				}
			}
		}

		public virtual string AutomationName
		{
			get
			{
				// Never returns null; a missing caption content or caption yields an empty string.
				return CaptionAndImageContent?.Caption ?? string.Empty;
			}
		}
	}
}
