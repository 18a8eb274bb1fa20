/*
 * Rewrites the captions of letter cells to match the current shift or caps lock state, and
 * provides case helpers for text. The viewer overload reads that state with
 * GetCapitalisationStatus and passes it to the grid overload. The grid overload visits every cell
 * through UpdateLetterCell.
 */
using System;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Text.TextProcessing.Predictor;
using System.Globalization;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
    public static class CapitalisationHelper
    {
        public static void UpdateLetterCells(IGridViewer gridViewer)
        {
            // With no grid loaded there is nothing to update.
            if (gridViewer.Grid == null)
                return;

            UpdateLetterCells(gridViewer.Grid, GetCapitalisationStatus(gridViewer));
        }

        public static void UpdateLetterCells(GridViewModel grid, Capitalisation capitalisation)
        {
            foreach (var cell in grid.Cells)
            {
                UpdateLetterCell(cell, capitalisation);
            }
        }

        /// <summary>
        /// Only cells with an editable caption and an insert-letter command that carries a
        /// character are changed. The caption becomes that character in the requested case,
        /// replacing whatever the caption held. The action runs only when IsEffective is true and
        /// is then returned; every other path returns null.
        /// </summary>
        public static EditAction<CellContentViewModel> UpdateLetterCell(CellViewModelBase cell, Capitalisation capitalisation)
        {
            if (cell.Content.CaptionAndImageContent is CellEditableCaptionAndImageContentViewModel content)
            {
                var commandForExecute = cell.Content.CommandsContent.CommandsForExecute
                    .FirstOrDefault(x => x.CommandDefinition is InsertLetterCommandDefinition);

                if (commandForExecute != null)
                {
                    var letter = InsertCharacterCommandDefinition.GetCharacter(commandForExecute.Parameters);

                    if (letter != null)
                    {
                        var editAction = new ChangeValueEditAction<CellContentViewModel, string>(() => content.Caption,
                            s => content.Caption = s, SetCase(letter, capitalisation, cell.Grid.GridSet.CultureInfo.TextInfo));

                        if (editAction.IsEffective)
                        {
                            editAction.Execute(cell.Content);

                            return editAction;
                        }
                    }
                }
            }

            return null;
        }

        public static Capitalisation GetCapitalisationStatus(IGridViewer gridViewer)
        {
            // Caps lock takes precedence over shift: while it is on, the result is Upper whatever
            // the shift state.
            if (gridViewer.GetIndicatorStatus(CapsLockCommandDefinition.Instance) == Input.Indicators.IndicatorStatus.CapsLock)
                return Capitalisation.Upper;

            // ConvertBack throws for any shift state other than Off, Capital or CapsLock.
            return CapitalisationToIndicatorStatusConverter.ConvertBack(gridViewer.ShiftState);
        }

        /// <summary>
        /// Casing follows the culture rules of the given TextInfo. Example: "hELLO" gives "Hello"
        /// for Capital, "HELLO" for Upper, and "hello" for Lower or any other value.
        /// </summary>
        public static string SetCase(string text, Capitalisation capitalisation, TextInfo textInfo)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            if (capitalisation == Capitalisation.Capital && text.Length > 0)
                return textInfo.ToUpper(text[0]) + textInfo.ToLower(text.Substring(1));

            if (capitalisation == Capitalisation.Upper)
                return textInfo.ToUpper(text);

            return textInfo.ToLower(text);
        }

        /// <summary>
        /// Unlike SetCase, this never lowers a letter. Example: "heLLo" gives "HeLLo" for Capital,
        /// "HELLO" for Upper, and is returned unchanged for Lower.
        /// </summary>
        public static string RaiseCase(string text, Capitalisation capitalisation, TextInfo textInfo)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            if (capitalisation == Capitalisation.Capital && text.Length > 0)
                return textInfo.ToUpper(text[0]) + text.Substring(1);

            if (capitalisation == Capitalisation.Upper)
                return textInfo.ToUpper(text);

            return text;
        }
    }
}
