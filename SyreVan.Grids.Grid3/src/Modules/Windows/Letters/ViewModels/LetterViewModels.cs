/*
 * Turns the characters an insert-character command definition offers for one language into a
 * browser tab. LettersTabViewModel names the tab after the definition's display name and adds one
 * LetterResult per character; each result uses the character as its text and value, hides its
 * caption, and keeps a reference to the same definition.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.Windows.Letters.ViewModels
{
    public class LetterResult : SearchResultViewModel<char>
    {

        [SuppressMessage("Design", "CA1033:Interface methods should be callable by child types", Justification = "This class is a leaf class")]
        public override bool ShowCaption => false;

        public InsertCharacterCommandDefinition CommandDefinition { get; private set; }

        public LetterResult(char letter, InsertCharacterCommandDefinition commandDefinition)
            : base(letter.ToString(), null, letter, null)
        {
            CommandDefinition = commandDefinition;
        }
    }

    public class LettersTabViewModel : BrowserTabViewModelBase
    {
        private readonly string _name;

        public override string Name => _name;
        
        public override bool CanScroll => false;

        public LettersTabViewModel(BrowserWindowViewModelBase window, string language, InsertCharacterCommandDefinition commandDefinition)
            : base(window)
        {
            _name = commandDefinition.DisplayName;

            // Select is lazy, so the LetterResult objects are built only as the foreach walks
            // them. Items keep the order GetCharacters returns, and an empty sequence leaves the
            // tab with no items.
            var results = commandDefinition.GetCharacters(language)
                .Select(c => new LetterResult(c, commandDefinition));

            foreach(var r in results)
            {
                Items.Add(r);
            }
        }
    }
}
