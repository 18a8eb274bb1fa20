/*
 * Builds the two email cells from a cell's fabrication parameters. The live cell hands its
 * plug-in, language, text processor and cell contents to the content-stack base under the sub type
 * "Email.Messages". That base shows the plug-in's current content or, with no plug-in, the example
 * that CreateEditModeViewModel makes. The notification cell gives its base only the plug-in's
 * message manager and the cell's caption and image.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email
{
    /// <summary>The email live cell: what the email plug-in shows (its conversations, an email); in the editor, the conversations as they will look.</summary>
    public class EmailLiveCellViewModel : LiveCellContentStackViewModel<MessageLiveCellContentViewModelBase>
    {
        public static LiveCellContentViewModel Create(EmailPlugIn plugIn, LiveCellFabricationParameters parameters)
        {
            // Model may be null; the caption and image content is then null, and the base puts an
            // empty one in its place.
            return new EmailLiveCellViewModel(plugIn, parameters.Language, parameters.TextProcessor, parameters.Style, parameters.Commands, parameters.Model?.CaptionAndImage);
        }

        public EmailLiveCellViewModel(EmailPlugIn plugIn, string language, TextProcessor textProcessor, CellStyleContentViewModel styleContent,
            ICellCommandsContentViewModel commandsContent, CaptionAndImageCellContent captionAndImageContent)
            : base(plugIn, language, "Email.Messages", textProcessor, styleContent, commandsContent, captionAndImageContent)
        {
        }

        protected override MessageLiveCellContentViewModelBase CreateEditModeViewModel(string language, TextProcessor textProcessor)
        {
            // A null plug-in gives a conversations list with no managers, and its Open returns the
            // list itself, so the example never opens a conversation.
            return new EmailConversationsViewModel(null, language);
        }
    }

    /// <summary>The email notification cell: its picture shows whether there are unread emails.</summary>
    public class EmailNotificationImageContentViewModel : NotificationImageContentViewModel
    {
        public static EmailNotificationImageContentViewModel Create(EmailPlugIn plugIn, LiveCellFabricationParameters parameters)
        {
            return new EmailNotificationImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage);
        }

        /// <summary>
        /// plugIn may be null, and the base then gets a null message manager.
        /// </summary>
        public EmailNotificationImageContentViewModel(EmailPlugIn plugIn, CaptionAndImageCellContent captionAndImageContent)
            : base(plugIn?.MessageManager, captionAndImageContent)
        {
        }
    }
}
