/*
 * Describes a command that pops up a notification whose text comes from a single string parameter;
 * it runs synchronously without blocking. ParameterDefinitions declares the "text" entry with an
 * empty default, and the static GetText and SetText read and write that entry in a
 * ParameterDictionary. All three go through TextParameterKey, so they stay in agreement on the
 * key.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Settings;

public class NotifyCommandDefinition : CommandDefinition
{
    private static NotifyCommandDefinition _instance;

    private const string TextParameterKey = "text";

    public static NotifyCommandDefinition Instance => _instance ?? (_instance = new NotifyCommandDefinition());

    private NotifyCommandDefinition() {}

    public override string ID => "Settings.Notify";

    public override string DisplayName => StringTranslator.T("Notification", "Settings");

    public override string DisplayShortDescription => StringTranslator.T("Display a pop-up message.", "Settings");

    public override string DisplayDescription => StringTranslator.T("Display a notification to provide information to the user.", "Settings");

    public override CommandCategory Category => CommandCategories.Grid3;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return(CommandExecutionType.SynchronousSingleActivationNonBlocking);
    }

    /// <summary>
    /// Casts the stored Value to string: null passes through as null, and any non-string value
    /// throws InvalidCastException.
    /// </summary>
    public static string GetText(ParameterDictionary parameters) => (String)parameters[TextParameterKey].Value;

    public static void SetText(ParameterDictionary parameters, string value) => parameters[TextParameterKey].Value = value;

    public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
    {
        get
        {
            yield return new StringParameterDefinition(TextParameterKey, string.Empty);
        }
    }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "information.wmf";
    }
}
