using SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.GridPresentationConversion;
using SyreVan.Symbols;
using SyreVan.Text;

namespace SyreVan.Grids.Storage.PlugIns.Miscellaneous;

/// <summary>
/// Defines the "Question" command.
/// </summary>
public class QuestionCommandDefinition : CommandDefinition
{
    private static QuestionCommandDefinition? _instance;

    private const string _styleParameter = "style";
    private const string _titleParameter = "title";
    private const string _messageParameter = "message";
    private const string _noCommandsParameter = "nocommands";
    private const string _yesCommandsParameter = "yescommands";
    private const string _messageBoxButtonsParameter = "messagebuttons";

    private QuestionCommandDefinition()
    {
    }

    /// <summary>
    /// Gets the command definition singleton.
    /// </summary>
    public static QuestionCommandDefinition Instance
    {
        get
        {
            return _instance ?? (_instance = new QuestionCommandDefinition());
        }
    }

    /// <summary>
    /// Gets the ID for the command.
    /// </summary>
    public override string ID
    {
        get
        {
            return "Settings.Question";
        }
    }

    /// <summary>
    /// Gets the category for the command.
    /// </summary>
    public override CommandCategory Category
    {
        get
        {
            return CommandCategories.Grid3;
        }
    }

    /// <summary>
    /// Gets the type of execution for the command.
    /// </summary>
    /// <param name="parameters"></param>
    /// <returns>The <see cref="CommandExecutionType"/> for the command.</returns>
    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SynchronousSingleActivationBlocking;
    }

    /// <summary>
    /// Gets the user-visible name of the command.
    /// </summary>
    public override string DisplayName
    {
        get
        {
            return "Question";
        }
    }

    /// <summary>
    /// Gets a short user-visible description of the command.
    /// </summary>
    public override string DisplayShortDescription
    {
        get
        {
            return "Activate a group of commands depending on the answer to a question.";
        }
    }

    /// <summary>
    /// Gets a longer user-visible description of the command.
    /// </summary>
    public override string DisplayDescription
    {
        get
        {
            return "Displays a message box to the user and then activates a group of command based on their answer.";
        }
    }

    /// <summary>
    /// Gets the title associated with the specified command instance.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <returns>A string if the specified <see cref="ParameterDictionary"/> defines a valid "title" parameter, or <b>null</b> if none is defined in the specified <see cref="ParameterDictionary"/>.</returns>
    public static string GetTitle(ParameterDictionary parameters)
    {
        return (string)parameters[_titleParameter].Value;
    }

    /// <summary>
    /// Gets the style key associated with the specified command instance.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <returns>A string if the specified <see cref="ParameterDictionary"/> defines a valid "style" parameter, or <b>null</b> if none is defined in the specified <see cref="ParameterDictionary"/>.</returns>
    public static string GetStyleKey(ParameterDictionary parameters)
    {
        return (string)parameters[_styleParameter].Value;
    }

    /// <summary>
    /// Gets the message associated with the specified command instance.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <returns>A string if the specified <see cref="ParameterDictionary"/> defines a valid "message" parameter, or <b>null</b> if none is defined in the specified <see cref="ParameterDictionary"/>.</returns>
    public static string GetMessage(ParameterDictionary parameters)
    {
        return (string)parameters[_messageParameter].Value;
    }

    /// <summary>
    /// Gets the NO commands associated with the specified command instance.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <returns>A <see cref="CommandCollection"/> if the specified <see cref="ParameterDictionary"/> defines a valid "NO commands" parameter, or <b>null</b> if none is defined in the specified <see cref="ParameterDictionary"/>.</returns>
    public static CommandCollection? GetNoCommands(ParameterDictionary parameters)
    {
        return (CommandCollection?)parameters[_noCommandsParameter].Value;
    }

    /// <summary>
    /// Gets the YES commands associated with the specified command instance.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <returns>A <see cref="CommandCollection"/> if the specified <see cref="ParameterDictionary"/> defines a valid "YES commands" parameter, or <b>null</b> if none is defined in the specified <see cref="ParameterDictionary"/>.</returns>
    public static CommandCollection? GetYesCommands(ParameterDictionary parameters)
    {
        return (CommandCollection?)parameters[_yesCommandsParameter].Value;
    }

    /// <summary>
    /// Gets the yes/no/cancel message box buttons associated with the specified command instance.
    /// </summary>
    /// <returns>An <see cref="AccessibleMessageBoxButtons"/>.</returns>
    public static AccessibleMessageBoxButtons GetMessageBoxButtons(ParameterDictionary parameters)
    {
        return (AccessibleMessageBoxButtons)parameters[_messageBoxButtonsParameter].Value!;
    }

    /// <summary>
    /// Sets the title associated with the specified command instance.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="value">The title to set on the specified <see cref="ParameterDictionary"/>. May not be <b>null</b>.</param>
    /// <exception cref="System.InvalidOperationException">Specified <see cref="ParameterDictionary"/> does not define a "title" parameter.</exception>
    public static void SetTitle(ParameterDictionary parameters, string value)
    {
        parameters[_titleParameter].Value = value;
    }

    /// <summary>
    /// Sets the style key associated with the specified command instance.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="value">The style key to set on the specified <see cref="ParameterDictionary"/>. May not be <b>null</b>.</param>
    /// <exception cref="System.InvalidOperationException">Specified <see cref="ParameterDictionary"/> does not define a "style" parameter.</exception>
    public static void SetStyleKey(ParameterDictionary parameters, string value)
    {
        parameters[_styleParameter].Value = value;
    }

    /// <summary>
    /// Sets the message associated with the specified command instance.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="value">The message to set on the specified <see cref="ParameterDictionary"/>.  May not be <b>null</b>.</param>
    /// <exception cref="System.InvalidOperationException">Specified <see cref="ParameterDictionary"/> does not define a "message" parameter.</exception>
    public static void SetMessage(ParameterDictionary parameters, string value)
    {
        parameters[_messageParameter].Value = value;
    }

    /// <summary>
    /// Sets the NO commands collection associated with the specified command instance.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="value">The hod value to set on the specified <see cref="ParameterDictionary"/>.</param>
    /// <exception cref="System.InvalidOperationException">Specified <see cref="ParameterDictionary"/> does not define a "NO" command collection parameter.</exception>
    public static void SetNoCommands(ParameterDictionary parameters, CommandCollection value)
    {
        parameters[_noCommandsParameter].Value = value;
    }

    /// <summary>
    /// Sets the YES commands collection associated with the specified command instance.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="value">The hod value to set on the specified <see cref="ParameterDictionary"/>.</param>
    /// <exception cref="System.InvalidOperationException">Specified <see cref="ParameterDictionary"/> does not define a "YES" command collection parameter.</exception>
    public static void SetYesCommands(ParameterDictionary parameters, CommandCollection value)
    {
        parameters[_yesCommandsParameter].Value = value;
    }

    /// <summary>
    /// Sets the message box buttons associated with the specified command instance.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="value">The hod value to set on the specified <see cref="ParameterDictionary"/>.</param>
    /// <exception cref="System.InvalidOperationException">Specified <see cref="ParameterDictionary"/> does not define a buttons parameter.</exception>
    public static void SetMessageBoxButtons(ParameterDictionary parameters, AccessibleMessageBoxButtons value)
    {
        parameters[_messageBoxButtonsParameter].Value = value;
    }

    /// <summary>
    /// Gets the definitions of the parameters that are relevant to this command.
    /// </summary>
    public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
    {
        get
        {
            yield return new StringParameterDefinition(_titleParameter, "Grid");

            yield return new StringParameterDefinition(_styleParameter, "Default");

            yield return new StringParameterDefinition(_messageParameter, string.Empty);

            yield return new CommandCollectionParameterDefinition(_noCommandsParameter);

            yield return new CommandCollectionParameterDefinition(_yesCommandsParameter);

            yield return new EnumParameterDefinition<AccessibleMessageBoxButtons>(_messageBoxButtonsParameter, AccessibleMessageBoxButtons.OK);
        }
    }

    /// <summary>
    /// Gets the symbols associated with the specified language that are integral to the correct execution of this command definition.
    /// </summary>
    /// <param name="language">The language.</param>
    /// <returns>A <c>IEnumerable&lt;<see cref="Symbols.LibrarySymbol"/>&gt;</c> instance, that may or may not contain any elements, but will never be <b>null</b>.</returns>
    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
        yield return "question.wmf";
    }
}
