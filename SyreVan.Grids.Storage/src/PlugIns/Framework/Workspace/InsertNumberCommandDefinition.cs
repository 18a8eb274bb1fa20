/*
 * Defines the single shared number command, whose character set is the ten digits. It turns off
 * symbol suggestions for the cell picture and shows the 1.wmf symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class InsertNumberCommandDefinition : InsertCharacterCommandDefinition
    {
        private static InsertNumberCommandDefinition _instance;
        public static InsertNumberCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new InsertNumberCommandDefinition());
            }
        }
        public override string ID
        {
            get { return "Action.Number"; }
        }
        public override string DisplayName
        {
            get { return this.T("Number"); }
        }
        public override string DisplayDescription
        {
            get { return this.T("Write a number into the writing area."); }
        }
        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }
        /// <summary>
        /// Fixed and never translated, so the language argument is ignored. The order is 1 through
        /// 9, then 0, which makes the base class's default parameter "1".
        /// </summary>
        public override IEnumerable<char> GetCharacters(string language)
        {
            return "1234567890".ToCharArray();
        }
        /// <summary>
        /// Returns false, so no symbol suggestions are offered for the cell picture.
        /// </summary>
        public override bool SuggestSymbolsForCellPicture { get { return false; } }
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "1.wmf";
        }
        protected InsertNumberCommandDefinition()
        {

        }
    }
}
