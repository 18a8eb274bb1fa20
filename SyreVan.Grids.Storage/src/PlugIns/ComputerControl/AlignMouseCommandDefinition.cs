/*
 * Defines the one shared command that moves the mouse pointer to an edge or corner of the screen.
 * It adds an ID, translated texts, grid requirement, category and icon on top of
 * AlignmentCommandDefinition.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class AlignMouseCommandDefinition : AlignmentCommandDefinition
    {
        private static AlignMouseCommandDefinition _instance;

        /// <summary>
        /// The ?? assigns _instance only while it is null, so the first read builds the object and
        /// every later read returns that same one.
        /// </summary>
        public static AlignMouseCommandDefinition Instance => _instance ?? (_instance = new AlignMouseCommandDefinition());

        /// <summary>
        /// Unlike the display texts, ID is not passed through the translator, so it reads the same
        /// in every language.
        /// </summary>
        public override string ID => "ComputerControl.AlignMouse";

        public override string DisplayName => SyreVan.Translation.StringTranslator.T("Move mouse to edge of screen", "Computer Control");

        /// <summary>
        /// The short description reads DisplayDescription, which does the translating, so both
        /// texts are the same.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => SyreVan.Translation.StringTranslator.T("Move the mouse pointer to one of the edges or corners of the screen.", "Computer Control Descriptions");

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlIndirectMouse;

        /// <summary>
        /// One icon, and the language argument is not used.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "align_mouse_left.wmf";
        }

        private AlignMouseCommandDefinition()
        {
        }
    }
}
