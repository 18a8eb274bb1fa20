/*
 * Defines the command that a message-banking category cell issues when it is selected. The command
 * carries one string parameter, the full category path. CreateCommand builds a Command against the
 * single shared definition and stores the category through SetCategory, and GetCategory reads it
 * back when the handler runs.
 */
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Framework.Resources;
using SyreVan.Grids.Grid3.Language;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking;

public class MessageBankingAutoContentCommandDefinition : AutoContentIndicatorCommandDefinition
{
    private const string CategoryParameterKey = "category";
    private static MessageBankingAutoContentCommandDefinition _instance;
    public override string ID => "internal.messagebankingselectautocontentcell";
    
    private MessageBankingAutoContentCommandDefinition()
    {
    }
    
    /// <summary>
    /// The instance is created on first access. Because the constructor is private, this property
    /// is the only way to obtain the definition.
    /// </summary>
    public static MessageBankingAutoContentCommandDefinition Instance => _instance ?? (_instance = new MessageBankingAutoContentCommandDefinition());
    
    protected override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
    {
        get
        {
            // Defaults to the empty string, which the plug-in uses as the root of the category
            // tree.
            yield return new StringParameterDefinition(CategoryParameterKey, string.Empty);
        }
    }

    public static string GetCategory(ParameterDictionary parameters)
    {
        return (string) parameters[CategoryParameterKey].Value;
    }

    public static void SetCategory(ParameterDictionary parameters, string value)
    {
        parameters[CategoryParameterKey].Value = value;
    }

    public static Command CreateCommand(string category)
    {
        Command command = new Command(Instance);
        SetCategory(command.Parameters, category);
        return command;
    }
}
