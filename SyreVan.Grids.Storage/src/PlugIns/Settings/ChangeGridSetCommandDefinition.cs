/*
 * Describes a command that switches to another grid set, named by a single string parameter.
 * Instance hands out one shared definition. ParameterDefinitions declares the "gridsetname" entry
 * with an empty default. The static GetGridSetName and SetGridSetName read and write that entry in
 * a ParameterDictionary.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Settings;

public class ChangeGridSetCommandDefinition : CommandDefinition
{
    private static ChangeGridSetCommandDefinition _instance;

    /// <summary>
    /// ParameterDefinitions and both accessors all use this key, so changing the text in only one
    /// place would leave the accessors looking up an entry the definition does not declare.
    /// </summary>
    private const string GridSetNameParameterKey = "gridsetname";

    /// <summary>
    /// Built on the first read and reused after that; the private constructor makes Instance the
    /// only way to get one.
    /// </summary>
    public static ChangeGridSetCommandDefinition Instance => _instance ?? (_instance = new ChangeGridSetCommandDefinition());

    private ChangeGridSetCommandDefinition() {}

    public override string ID => "Settings.ChangeGridSet";

    public override bool IsJumpCommand => true;
    public override string DisplayName => StringTranslator.T("Change grid set", "Settings");

    /// <summary>
    /// Returns DisplayDescription, so the short and long texts are the same translated sentence.
    /// </summary>
    public override string DisplayShortDescription => DisplayDescription;

    public override string DisplayDescription => StringTranslator.T("Change to a different grid set.", "Settings");

    public override CommandCategory Category => CommandCategories.Grid3;

    public override bool IsValidGridCommand => false;

    public override CommandRequirement Requirement => CommandRequirement.GridSetTarget;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return(CommandExecutionType.SynchronousSingleActivationBlocking);
    }

    /// <summary>
    /// Casts the stored Value to string, so a null value comes back as null and a non-string value
    /// throws InvalidCastException.
    /// </summary>
    public static string GetGridSetName(ParameterDictionary parameters) => (String)parameters[GridSetNameParameterKey].Value;

    public static void SetGridSetName(ParameterDictionary parameters, string value) => parameters[GridSetNameParameterKey].Value = value;

    public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
    {
        get
        {
            yield return new StringParameterDefinition(GridSetNameParameterKey, string.Empty);
        }
    }
        
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "gridexplorer.wmf";
    }
}
