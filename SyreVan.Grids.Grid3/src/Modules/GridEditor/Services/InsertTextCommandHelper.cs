/*
 * Builds the text that a cell's insert-text command inserts from the cell's caption and image, and
 * rebuilds it when the cell's image changes. SetImage updates the editable image, finds the cell's
 * caption-setting insert-text command, and rewrites its text through CreateTextBase.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.Services
{
    internal static class InsertTextCommandHelper
    {
        public static TextBase CreateTextBase(ICellCaptionAndImageContentViewModel captionAndImageContent, PartOfSpeech partOfSpeech, bool symbolise)
        {
            var caption = captionAndImageContent.Caption;

            // Example: a Suffix caption "ing-" becomes "ing", and a Prefix caption "-un" becomes
            // "un"; other parts of speech keep the caption unchanged.
            if (partOfSpeech == PartOfSpeech.Suffix && caption.EndsWith("-"))
            {
                caption = caption.Substring(0, caption.Length - 1);
            }

            if (partOfSpeech == PartOfSpeech.Prefix && caption.StartsWith("-"))
            {
                caption = caption.Substring(1);
            }

            // The image symbol is attached only when symbolise is true; a trailing space is always
            // appended.
            return caption.CreateTextBase(symbolise ? captionAndImageContent.Model.Image.GetSymbol() : null)
                          .AddTrailingSpace();
        }

        private static Command GetCaptionSettingInsertTextCommand(IEnumerable<Command> commands)
        {
            // Only the first command that sets the caption is considered; if it is not an
            // insert-text command, the result is null even when a later command would qualify.
            var command = commands.FirstOrDefault(c => c.CommandDefinition.SetsCaptionProgrammatically(c.Parameters));

            if (command == null || command.CommandDefinition != InsertTextCommandDefinition.Instance)
            {
                return null;
            }

            return command;
        }

        public static void SetImage(CellContentViewModel content, ISymbol image, bool symboliseText)
        {
            // When the caption and image view model is not editable the image is left unchanged,
            // but the insert-text command is still rewritten.
            var editableImage = content.CaptionAndImageContent as ICellEditableImageContentViewModel;

            if (editableImage != null)
            {
                editableImage.ImageSymbol = image;
            }

            var insertTextCommand = GetCaptionSettingInsertTextCommand(content.CommandsContent.CommandsForExecute);

            if (insertTextCommand != null)
            {
                // The part of speech stored in the command's parameters decides the hyphen
                // trimming done in CreateTextBase.
                var partOfSpeech = GrammarCommandDefinition.GetPartOfSpeech(insertTextCommand.Parameters);
                var textBase = CreateTextBase(content.CaptionAndImageContent, partOfSpeech, symboliseText);

                GrammarCommandDefinition.SetText(insertTextCommand.Parameters, textBase);
            }
        }
    }
}
