/*
 * Editor for an auto content paging command: one combo box chooses the page direction, which is
 * stored in the command's parameters. GoToItem is offered only when the auto content type
 * registered for this command definition supports going to an item by index. GetPageDirection and
 * HasIndexing are virtual so derived editors can change how direction and indexing are read.
 */
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class AutoContentPageCommandParametersViewModel : CommandParametersViewModel
    {
        public AutoContentPageDirection PageDirection
        {
            get { return GetPageDirection(); }
            set
            {
                AutoContentPageCommandDefinition.SetPageDirection(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(PageDirection));
                // Grid auto content cells are invalidated so they follow the new direction; the
                // null-conditional skips this when there is no grid editor.
                Command.EditingContext.GridEditor?.Grid.AutoContentPaginators.InvalidateGridAutoContentCells();
            }
        }

        public AutoContentPageCommandParametersViewModel(CommandViewModel command) : base(command)
        {
            var pageDirectionOptions = ComboBoxHelper.CreateComboOptions<AutoContentPageDirection>();
            if (!HasIndexing)
            {
                //Build with AutoContentPageDirection.GoToItem excluded
                pageDirectionOptions.Remove(pageDirectionOptions.Single(i => i.Value == AutoContentPageDirection.GoToItem));
            }
            // The Direction label is shown only on the Gesture platform; elsewhere null is passed
            // as the label.
            AddItem(new AutoContentPageDirectionCommandParameterEditorViewModel(() => PageDirection, pageDirectionOptions), PlatformUtility.PlatformType == PlatformType.Gesture ? T("Direction") : null);
        }

        protected virtual AutoContentPageDirection GetPageDirection()
        {
            return AutoContentPageCommandDefinition.GetPageDirection(Command.Model.Parameters);
        }

        protected virtual bool HasIndexing
        {
            // Looks up the auto content type by the command's definition and tests its
            // GoToItemByIndex flag.
            get { return GridApp.AutoContentTypes[Command.Model.CommandDefinition].Indexing.HasFlag(AutoContentIndexing.GoToItemByIndex); }
        }
    }
}
