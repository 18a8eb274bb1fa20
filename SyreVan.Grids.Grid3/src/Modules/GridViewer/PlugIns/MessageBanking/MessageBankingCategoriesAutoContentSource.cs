/*
 * Builds the cells for one level of a category tree whose paths join segments with " - ", such as
 * "Food - Fruit - Apples". SetItems reads every category tag from the repository and reduces each
 * to its immediate child under the current path. It then stores an Up cell followed by the
 * distinct children, sorted by name, and GetItems hands that list to the framework. Selecting a
 * cell yields a command carrying the cell's path, which the plug-in feeds back into SetItems.
 */
using System.Collections.Generic;
using System.Threading;
using SyreVan.Grids.Grid3.Language;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.MessageBanking.AutoContentCells;
using SyreVan.Symbols;
using SyreVan.Text.MessageBanking;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking;

class MessageBankingCategoriesAutoContentSource : MessageBankingAutoContentSource
{
    public static CellContentBase CreateSampleContent(int index)
    {
        return new CellContent(string.Format(StringTranslator.T("Message category {0}", "Auto Content"), index), new LibrarySymbol("[GRID3X]folder_recording.wmf"));
    }
    
    /// <summary>
    /// Separator between levels of a path. The parent and name helpers split on its last
    /// occurrence, and the child helper splits on its next occurrence.
    /// </summary>
    private const string _categoryDelimiter = " - ";
    
    private IEnumerable<MessageBankingCategoryCellContent> _items = Enumerable.Empty<MessageBankingCategoryCellContent>();

    public MessageBankingCategoriesAutoContentSource(IMessageBankRepository messageBankRepository)
    {
        SetItems(messageBankRepository, string.Empty, true);
    }

    public override void SetItems(IMessageBankRepository messageBankRepository, string category, bool goToFirstPage)
    {
        // Example with category "Food" and tags "Food - Fruit - Apples", "Food - Drink" and
        // "Foodstuff": all three pass the prefix test. The mapping gives "Food - Fruit", "Food -
        // Drink" and null for "Foodstuff". The null is dropped, and sorting by last segment puts
        // Drink before Fruit.
        var childCategoryCellContents = messageBankRepository.GetAllCategoryTags(CancellationToken.None)
            .Where(c => c.StartsWith(category, StringComparison.CurrentCultureIgnoreCase))
            .Select(c => GetChildCategory(c, category))
            .Where(c => !string.IsNullOrEmpty(c))
            .Distinct()
            .OrderBy(GetCategoryName)
            .Select(c => MessageBankingCategoryCellContent.CreateChildCategoryCellContent(c, GetCategoryName(c)));
        // With no children, the level is a leaf or no longer exists, so the method climbs to the
        // parent without changing page. Each step shortens the path, so the recursion ends at the
        // empty root, where the list is cleared.
        if (childCategoryCellContents.Any())
        {
            // Up cell first, then children. ToList fixes the result so GetItems does not rerun the
            // query.
            _items = GetNavigationItems(category).Concat(childCategoryCellContents).ToList();
            RaiseAutoContentChanged(goToFirstPage, true);
        }
        else
        {
            var parentCategory = GetParentCategory(category);
            if (parentCategory != category)
            {
                SetItems(messageBankRepository, parentCategory, false);
            }
            else if (string.IsNullOrWhiteSpace(category))
            {
                _items = Enumerable.Empty<MessageBankingCategoryCellContent>();
                RaiseAutoContentChanged(goToFirstPage, true);
            }
        }
    }

    /// <summary>
    /// Yields the Up cell only below the root. Its category is the parent path, so selecting it
    /// moves one level up.
    /// </summary>
    private IEnumerable<MessageBankingCategoryCellContent> GetNavigationItems(string category)
    {
        if (!string.IsNullOrEmpty(category))
        {
            yield return MessageBankingCategoryCellContent.CreateParentCategoryCellContent(GetParentCategory(category));
        }
    }
    
    /// <summary>
    /// Example: "Food - Fruit - Apples" gives "Food - Fruit", and "Food" gives the empty root.
    /// </summary>
    public static string GetParentCategory(string category)
    {
        var parentDelimiterIndex = category.LastIndexOf(_categoryDelimiter);
        if (parentDelimiterIndex != -1)
        {
            return category.Substring(0, parentDelimiterIndex);
        }
        return string.Empty;
    }
    
    /// <summary>
    /// Last segment, trimmed, used as both caption and sort key. Example: "Food - Fruit" gives
    /// "Fruit".
    /// </summary>
    private string GetCategoryName(string category)
    {
        var parentDelimiterIndex = category.LastIndexOf(_categoryDelimiter);
        return (parentDelimiterIndex == -1 ? category : category.Substring(parentDelimiterIndex + _categoryDelimiter.Length)).Trim();
    }

    /// <summary>
    /// Returns the parent path extended by one segment, or null when the tag does not continue the
    /// parent at a segment boundary. At the root it returns the tag's first segment.
    /// </summary>
    private string GetChildCategory(string category, string parentCategory)
    {
        var nextDelimiterIndex = category.IndexOf(_categoryDelimiter, parentCategory.Length);
        if (string.IsNullOrEmpty(parentCategory))
        {
            if (nextDelimiterIndex != -1)
            {
                return category.Substring(0, nextDelimiterIndex);
            }
            return category;
        }
        else
        {
            // The delimiter must start exactly where the parent ends. This rejects "Foodstuff"
            // under "Food", and a tag equal to the parent finds no delimiter at all.
            if (nextDelimiterIndex != parentCategory.Length)
            {
                return null;
            }
            var childDelimiterIndex = category.IndexOf(_categoryDelimiter, nextDelimiterIndex + _categoryDelimiter.Length);
            if (childDelimiterIndex != -1)
            {
                return category.Substring(0, childDelimiterIndex);
            }
            return category;
        }
    }
    
    /// <summary>
    /// There is no extra item for the last page; the list is returned as stored.
    /// </summary>
    public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
    {
        optionalLastPageItem = null;
        return _items;
    }

    public override AutoContentInfoDefinitionBase CellInfo => MessageBankingCategoriesAutoContentCellInfo.Instance;

    public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
    {
        // Content that is not a category cell gives a null category in the command.
        var category = (cellContent as MessageBankingCategoryCellContent)?.Category;
        yield return MessageBankingAutoContentCommandDefinition.CreateCommand(category);
    }
}
