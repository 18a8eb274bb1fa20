/*
 * Parameter editor for a command that cannot run on the current device. It adds no controls and
 * uses a warning built from the command's display name for both its description and its summary.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;

public class NotAvailableCommandParametersViewModel : CommandParametersViewModel
{
    public NotAvailableCommandParametersViewModel(CommandViewModel command) : 
        base(command)
    {
    }

    /// <inheritdoc />
    public override string CommandDescription => string.Format(NotAvailableCommandWarning, Command.Model.CommandDefinition.DisplayName);

    /// <inheritdoc />
    public override string Summary => CommandDescription;



    /// <summary>
    /// {0} is filled with the command definition's display name. Summary returns the same text
    /// through CommandDescription.
    /// </summary>
    public static string NotAvailableCommandWarning => StringTranslator.T("{0} is not available on this device","Command Requirement");
}
