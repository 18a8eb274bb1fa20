/*
 * Builds a grid cell that acts as one button of an accessible message box. The static content
 * builder runs inside the base constructor call, before the constructor body. It translates the
 * result value into a name and uses that name as the caption, the description, the symbol lookup
 * key and the text of a single command. The constructor then stores the result and the name and
 * places the cell in the given column, spanning one row and one column.
 * CommandDefinitionPlaceholder returns that name for every display text, and returns a fixed ID
 * and category.
 */
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Translation;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels
{
    public class AccessibleMessageBoxButtonViewModel : GridViewer.ViewModels.CellViewModel
    {
        public AccessibleMessageBoxResult Result { get; }

        public string Name { get; }
        /// <summary>
        /// The base receives an empty storage Cell, no parent and row and column zero; the position
        /// that counts is set afterwards through the Display properties.
        /// </summary>
        public AccessibleMessageBoxButtonViewModel(AccessibleMessageBoxResult result, GridSetStyle style, int column, IUserLanguageProvider userLanguageProvider, SymbolFinder symbolFinder = null)
            : base(new Grids.Storage.Grid3.Grids.Cell(), CreateContentViewModel(result, style, symbolFinder), userLanguageProvider, null, 0, 0)
        {
            Result = result;
            Name = EnumTranslator.GetTranslation(result);
            DisplayColumnSpan = 1;
            DisplayRowSpan = 1;
            DisplayColumn = column;
        }

        private static CellContentViewModel CreateContentViewModel(AccessibleMessageBoxResult result, GridSetStyle style, SymbolFinder symbolFinder)
        {
            // This is the same translation the constructor assigns to Name, so the caption and
            // Name always match for a given result.
            string name = EnumTranslator.GetTranslation(result);

            var caption = new Grids.Storage.Grid3.Grids.CaptionAndImageCellContent(name, name, new GridImage());
            // Without a symbol finder, null is passed to SetFromSymbol instead of a looked-up
            // symbol.
            caption.Image.SetFromSymbol(symbolFinder?.FindSymbol(name));

            var styleContent = new CellStyleContentViewModel(new GridSetStyleViewModel(style), new StyleCellContent());

            // The command array has one entry, whose definition carries only the translated name.
            var commands = new[] { new Grids.Storage.Grid3.Common.Command(new CommandDefinitionPlaceholder(name))};
            var commandsContent = new CellFixedCommandsContentViewModel(commands);

            return new CellContentViewModel(CellType.Communicate, null, null, new CellEditableCaptionAndImageContentViewModel(caption),styleContent, commandsContent, null);
        }
    }

    public class CommandDefinitionPlaceholder : CommandDefinition
    {
        private readonly string _name;

        public CommandDefinitionPlaceholder(string name)
        {
            _name = name;
        }
        public override string DisplayName => _name;

        public override string DisplayDescription => _name;

        public override string DisplayShortDescription => _name;

        /// <summary>
        /// Every placeholder instance reports the same ID, so buttons differ only in their display
        /// texts.
        /// </summary>
        public override string ID => "placeholder";

        public override CommandCategory Category => CommandCategories.Access;

        protected override IEnumerable<string> GetSymbolReferences(string language)
        {
            return Enumerable.Empty<string>();
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Utility;
        }
    }
}
