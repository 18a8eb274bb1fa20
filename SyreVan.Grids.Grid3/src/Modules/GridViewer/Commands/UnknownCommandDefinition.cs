/*
 * Stands in for a command whose ID is not recognised. It keeps the ID and shows a translated
 * "Unknown" name with a note that the grid set may come from a newer version of the app.
 */
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands;

public class UnknownCommandDefinition : CommandDefinition
{
    private readonly string _commandID;

    /// <summary>
    /// Returns the unrecognised ID unchanged, so the command keeps its original identity.
    /// </summary>
    public override string ID => _commandID;

    public override string DisplayName
    {
        get { return StringTranslator.T("Unknown", "Miscellaneous"); }
    }

    public override string DisplayShortDescription
    {
        get
        {
            // The app name fills the {0} placeholder in the translated text.
            return String.Format(
                StringTranslator.T("This command is not recognised.  It is likely that this grid set was created in a newer version of {0}.", "Miscellaneous"),
                PlatformUtility.AppName);
        }
    }

    public override string DisplayDescription
    {
        get { return null; }
    }

    public override CommandCategory Category
    {
        get { return CommandCategories.Grid3; }
    }

    public override bool IsDisplayedInBrowser
    {
        // Hidden from the command browser, so users cannot choose it as a new command.
        get { return false; }
    }

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        // This type makes CommandExecutor start the command on a background task and return an
        // empty result at once.
        return CommandExecutionType.ParallelNoFocus;
    }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "question.wmf";
    }

    public UnknownCommandDefinition(string commandId)
    {
        _commandID = commandId;
    }
}
