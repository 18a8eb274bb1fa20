/*
 * Lets the user pick the message-bank category for a command from a combo box. Options come from
 * the user's message-bank repository for the editing locale, with empty tags removed. The
 * currently configured category is added to the options if it is missing. The list is sorted with
 * a locale-aware comparer. Category reads and writes the value in the command's parameters and
 * raises a change notification.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.MessageBanking;
using SyreVan.Text;
using SyreVan.Text.MessageBanking;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;

public class MessageBankCategoryCommandParametersViewModel : CommandParametersViewModel
{

    public MessageBankCategoryCommandParametersViewModel(CommandViewModel command) : 
        base(command)
    {
        var repo = GridApp.GetUserMessageBankRepository(command.EditingContext.Locale);
        // If no repository exists for the locale, the option list starts empty.
        var categoryTags = repo?.GetAllCategoryTags().Where(c => !string.IsNullOrEmpty(c)) ?? Enumerable.Empty<string>();
        var categoryTagsList = categoryTags.ToList();

        var configuredCategory = CategoryCommandDefinition.GetCategory(command.Model.Parameters);
        // Keeps the configured value selectable even if the repository no longer has it. For
        // example, tags "Home" and "Work" with a configured "School" give three options.
        if (!categoryTagsList.Contains(configuredCategory))
        {
            categoryTagsList.Add(configuredCategory);
        }


        var localeCompare = command.EditingContext.Locale.GetStringComparer(false, true);
        // Each option uses the tag as both its value and its display text.
        var categoryTagOptions = new ObservableCollection<ComboBoxStringItemViewModel>(categoryTagsList.OrderBy(c => c, localeCompare).Select(c => new ComboBoxStringItemViewModel(c, c)));

        AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => Category, categoryTagOptions), StringTranslator.T("Category", "Message Banking"));
    }

    public string Category
    {
        get => CategoryCommandDefinition.GetCategory(Command.Model.Parameters);
        set
        {
            CategoryCommandDefinition.SetCategory(Command.Model.Parameters, value);
            NotifyOfPropertyChange(nameof(Category));
        }
    }
}
