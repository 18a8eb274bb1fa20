/*
 * Declares the email plug-in under the ID "Email" for the Desktop, Medicare and MedicareBionics
 * sets. Its constructor registers the message and notification live cells, the contacts
 * auto-content cell, the workspace cell and the email command handler. CreatePlugIn builds an
 * EmailPlugIn and hands it the saved state cast to EmailPluginState.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Email;
using SyreVan.Grids.Storage.PlugIns.Email.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Email.LiveCells;
using SyreVan.Grids.Storage.PlugIns.Email.WorkspaceCells;
using SyreVan.Grids.Storage.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email
{
	public class EmailPlugInDefinition : PlugInDefinitionBase<EmailPlugIn>
	{
		/// <summary>
		/// An internal constant, so other code in the assembly can reuse the same set of flags.
		/// </summary>
		internal const EnabledPlugInSet _availablePlugInSet = EnabledPlugInSet.Desktop | EnabledPlugInSet.Medicare | EnabledPlugInSet.MedicareBionics;

		/// <summary>
		/// Combines the two static EmailPlugIn strings, giving "New email to: (nobody)" in English.
		/// </summary>
		private static string EditModeWorkspaceBannerText
		{
			get
			{
				return string.Format(EmailPlugIn.EmailToText, EmailPlugIn.NobodyText);
			}
		}

		#region ID Property
		public override string ID
		{
			get { return "Email"; }
		}
		#endregion ID Property

		#region Constructor
		public EmailPlugInDefinition()
		{
			RegisterLiveCell(MessagesLiveCellInfo.Instance, EmailLiveCellViewModel.Create);
			RegisterLiveCell(NotificationLiveCellInfo.Instance, EmailNotificationImageContentViewModel.Create);
			RegisterAutoContentCell(EmailContactsAutoContentInfo.Instance, EmailAutoContentSource.CreateSampleContent, () => new EmailAutoContentSource(this));
			// The workspace factory may get no plug-in, so plugIn?.Core passes a null core in that
			// case.
			RegisterWorkspace(EmailWorkspaceInfo.Instance, (plugIn, parameters) => new SymbolWorkspaceCellViewModel(EmailWorkspaceInfo.Instance, plugIn?.Core, parameters.WithEditModeText(null, EditModeWorkspaceBannerText)));
			CommandHandler = new EmailCommandHandler(this);
		}
		#endregion Constructor

		#region Workspace CreateCellContent

		/// <summary>
		/// Builds a workspace cell from the grid set's writing-area activation and language, with
		/// the empty-recipient banner text.
		/// </summary>
		private static SymbolWorkspaceCellViewModel CreateWorkSpace(CellStyleContentViewModel style, ICellCaptionAndImageContentViewModel content, GridSetViewModel gridSet, EmailPlugIn plugIn)
		{
			return new SymbolWorkspaceCellViewModel(EmailWorkspaceInfo.Instance, plugIn?.Core, gridSet.WritingAreaActivation, content, style, gridSet.Settings.Language, string.Format(EmailPlugIn.EmailToText, EmailPlugIn.NobodyText));
		}
		#endregion #region Workspace CreateCellContent

		#region CreatePlugIn Method
		public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
		{
			// A null state passes through and is skipped by the plug-in. A state of another type
			// throws InvalidCastException.
			return new EmailPlugIn(this, gridViewer, (EmailPluginState)plugInState);
		}
		#endregion CreatePlugIn Method

		public override EnabledPlugInSet AvailablePlugInSet
		{
			get { return _availablePlugInSet; }
		}
	}
}
