/*
 * Base view model for workspace cells. It supplies a fixed caption when none is given and a
 * commands content holding one speak command. Two values are derived from the writing-area
 * activation mode and CanSpeakWorkspace: whether the speak command can run, and whether the
 * writing area takes clicks. The constructor and later mode changes both go through
 * OnWritingAreaActivationChanged, so the two values stay in step.
 */
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
	public abstract class WorkspaceCellContentViewModel : CellContentViewModel
	{
		/// <summary>
		/// A new array and Command are built on each read, so each instance gets its own command.
		/// </summary>
		private static IEnumerable<Command> SpeakCommands
		{
			get { return new Command[] { new Command(SpeakCommandDefinition.Instance) }; }
		}

		private WritingAreaActivation _writingAreaActivation;
		protected WorkspaceCellContentViewModel(string cellSubType, WritingAreaActivation writingAreaActivation, ICellCaptionAndImageContentViewModel captionAndImageContent, CellStyleContentViewModel styleContent) : base(
			unchecked((CellType) (-1)), cellSubType, null,
			captionAndImageContent ?? new CellFixedCaptionAndImageContentViewModel(new CaptionAndImageCellContent()),
			styleContent, new CellConditionalCommandsContentViewModel(SpeakCommands), null)
		{
			// A null style content is allowed, and then no shape is forced.
			if (styleContent != null)
				styleContent.ForceBackgroundShape(CellBackgroundShape.None);
			OnWritingAreaActivationChanged(writingAreaActivation);
		}

		public void OnWritingAreaActivationChanged(WritingAreaActivation writingAreaActivation)
		{
			_writingAreaActivation = writingAreaActivation;
			((CellConditionalCommandsContentViewModel)CommandsContent).CanExecute = CanSpeakWorkspace && _writingAreaActivation == WritingAreaActivation.WhenTapped;
			// The notification is raised by name because CanClickInWritingArea is computed from
			// the field and has no setter of its own.
			NotifyOfPropertyChange("CanClickInWritingArea");
		}

		public bool CanClickInWritingArea { get { return !CanSpeakWorkspace || _writingAreaActivation == WritingAreaActivation.Speak; } }

		public override string FallbackAudioDescription
		{
			get
			{
				// Returns null when no special-cell info is found for this type and subtype.
				ISpecialCellInfoDefinition info = GridApp.GetSpecialCellInfo(CellType, CellSubType);
				return (info == null) ? null : info.DisplayName;
			}
		}

		/// <summary>
		/// When a subclass returns false, the speak command stays disabled and clicking stays
		/// enabled whatever the mode.
		/// </summary>
		public virtual bool CanSpeakWorkspace { get { return true; } }
	}
}
