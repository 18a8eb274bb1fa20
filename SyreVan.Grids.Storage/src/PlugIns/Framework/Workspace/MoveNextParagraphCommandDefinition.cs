/*
 * Defines the single shared description of the next-paragraph cursor command. It holds the
 * command's fixed ID, its display texts (passed through StringTranslator.T on every read), its
 * editing category, its execution type and one symbol file name. Nothing in this class moves the
 * cursor itself.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

public class MoveNextParagraphCommandDefinition : CommandDefinition
{
    private static MoveNextParagraphCommandDefinition _instance;
    /// <summary>
    /// The ??= operator builds the object on the first read and returns that same object on later
    /// reads. The constructor is private, so this property is the only way to get an object from
    /// outside the class.
    /// </summary>
    public static MoveNextParagraphCommandDefinition Instance => _instance ??= new MoveNextParagraphCommandDefinition();

    public override string ID => "Action.NextParagraph";
    public override string DisplayName => StringTranslator.T("Next paragraph", "Workspace");
    public override string DisplayShortDescription => StringTranslator.T("Move the cursor to the next paragraph.", "Workspace");
    public override string DisplayDescription => StringTranslator.T("Move the cursor to the next paragraph in the writing area.", "Workspace");
    public override bool IsValidAutoRepeatCommand => true;
    public override CommandCategory Category => CommandCategories.WorkspaceEditing;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }

    /// <summary>
    /// Sealed, so a subclass cannot swap the symbol. Every language gets the same single name.
    /// </summary>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "paragraph_next.wmf";
    }

    private MoveNextParagraphCommandDefinition() { }
}
