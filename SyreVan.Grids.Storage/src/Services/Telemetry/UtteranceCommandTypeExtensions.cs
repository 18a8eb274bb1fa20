/*
 * Maps a command definition ID to the utterance command category used in telemetry. Text-entering
 * actions, including the clock writes, become Text_Other. Speak, suggestion and prediction
 * commands each get their own category, and deletions are split by kind. Any unlisted ID,
 * including null, falls through to Other.
 */
using System;

namespace SyreVan.Grids.Storage.Services.Telemetry
{
    public static class UtteranceCommandTypeExtensions
    {
        public static UtteranceCommandType GetCommandTypeFromID(this string commandDefinitionId)
        {
            switch (commandDefinitionId)
            {
                // Matching is exact and case-sensitive, so an ID with different casing maps to
                // Other.
                case "Action.InsertCellText":
                case "Action.InsertText":
                case "Action.Number":
                case "Action.Punctuation":
                case "Action.Letter":
                case "Action.Enter":
                case "Action.Space":
                case "Action.Paste":
                case "Action.TypeRandomPhrase":
                case "Action.UndoClear":
                case "ClockWriteTime":
                case "ClockWriteDate":
                    return UtteranceCommandType.Text_Other;
                case "Action.Speak":
                    return UtteranceCommandType.Speak;
                case "GenerateSpinnakerSuggestions":
                    return UtteranceCommandType.Generate_SpinnakerSuggestions;
                case "Prediction.PredictSoundsLike":
                case "Prediction.PredictCompletions":
                case "Prediction.PredictSpelledLike":
                case "Prediction.PredictConjugations":
                case "Prediction.PredictThis":
                    return UtteranceCommandType.Generate_Predictions;
                // Deletions split into word, letter, undo and other kinds; Action.DeleteSpace is
                // the only ID mapped to Deletion_Other.
                case "Action.DeleteWord":
                    return UtteranceCommandType.Deletion_DeleteWord;
                case "Action.DeleteLetter":
                    return UtteranceCommandType.Deletion_DeleteLetter;
                case "Action.UndoWorkspaceEdit":
                    return UtteranceCommandType.Deletion_UndoWriting;
                case "Action.DeleteSpace":
                    return UtteranceCommandType.Deletion_Other;
                default:
                    return UtteranceCommandType.Other;
            }
        }
    }
}
