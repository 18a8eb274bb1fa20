/*
 * Describes a command that shows a cell only when a chosen PlatformFeature is available and
 * configured; it runs asynchronously. Its one parameter, keyed "feature", holds that
 * PlatformFeature and defaults to EyeGazeAccess. SetPlatformFeature and GetPlatformFeature store
 * and unbox the value in a ParameterDictionary. The long description lists every PlatformFeature
 * by its translated name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Settings;

/// <summary>
/// Command which only executes when a feature is avaiable and configured.
/// </summary>
public class RequiredFeatureCommandDefinition : CommandDefinition
{
    /// <summary>
    /// Filled on the first read of Instance and reused after that; the class has no explicit
    /// constructor, so the compiler's public one still lets other instances be made.
    /// </summary>
    private static RequiredFeatureCommandDefinition _instance;

    private const string PlatformFeatureParameterKey = "feature";

    public static RequiredFeatureCommandDefinition Instance => _instance ?? (_instance = new RequiredFeatureCommandDefinition());

    public override string ID => "Settings.RequiredFeature";

    public override CommandCategory Category => CommandCategories.Grid3;

    protected override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "symbol_tick.wmf";
    }

    public override bool IsValidGridCommand => false;
    public override bool IsValidSwitchCommand => false;

    public override string DisplayName => StringTranslator.T("Show only when available", "Settings");

    public override string DisplayShortDescription => StringTranslator.T("Shows the cell only when a chosen feature is available and configured for the user.", "Settings");

    public override string DisplayDescription
    {
        get
        {
            // Rebuilds the list on every read. For example, with three features A, B and C, the
            // first placeholder gets "A, B" and the second gets "C", giving "Features include A, B
            // and C.". Last throws if the enum has no values.
            var features = EnumUtility.GetValues<PlatformFeature>().Select(p => EnumTranslator.GetTranslation(p)).ToList();
            return DisplayShortDescription + Environment.NewLine +
                   string.Format(StringTranslator.T("Features include {0} and {1}.", "Settings"),
                       string.Join(", ", features.Take(features.Count - 1)),
                       features.Last());
        }
    }
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return(CommandExecutionType.Asynchronous);
    }

    public override IEnumerable<ParameterDefinition> ParameterDefinitions
    {
        get
        {
            yield return new EnumParameterDefinition<PlatformFeature>(PlatformFeatureParameterKey, PlatformFeature.EyeGazeAccess, null);
        }
    }

    public static void SetPlatformFeature(ParameterDictionary parameters, PlatformFeature feature) => parameters[PlatformFeatureParameterKey].Value = feature;

    /// <summary>
    /// Unboxes Value straight to PlatformFeature, so a null value throws NullReferenceException.
    /// </summary>
    public static PlatformFeature GetPlatformFeature(ParameterDictionary parameters) => (PlatformFeature)parameters[PlatformFeatureParameterKey].Value;
}
