/*
 * Defines the shared glide-mouse command, which moves the pointer smoothly across the screen. Its
 * direction and speed come from other commands, so it declares no parameters of its own. It adds
 * texts, a category, a prolonged execution type and eight direction icons.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class GlideMouseCommandDefinition : CommandDefinition
    {
        private static GlideMouseCommandDefinition _instance;
        /// <summary>
        /// Built on the first read, then reused.
        /// </summary>
        public static GlideMouseCommandDefinition Instance => _instance ?? (_instance = new GlideMouseCommandDefinition());

        public override string ID => "ComputerControl.GlideMouse";

        public override string DisplayName => SyreVan.Translation.StringTranslator.T("Glide mouse", "Computer Control");

        public override string DisplayShortDescription => SyreVan.Translation.StringTranslator.T("Smoothly glide the mouse pointer across the screen.", "Computer Control Short Descriptions");

        public override string DisplayDescription => SyreVan.Translation.StringTranslator.T("Smoothly glide the mouse pointer across the screen.  The direction and speed of the mouse movement are set with other commands.", "Computer Control Descriptions");

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlGlideMouse;

        /// <summary>
        /// Returns SynchronousProlongedActivation whatever the parameters, the same type the
        /// angle-selection command uses.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousProlongedActivation;
        }

        /// <summary>
        /// Eight icons, one for each compass direction, listed clockwise from up-right round to up.
        /// The language argument is ignored, so every language gets the same list.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "glide_up_right.wmf";
            yield return "glide_right.wmf";
            yield return "glide_down_right.wmf";
            yield return "glide_down.wmf";
            yield return "glide_down_left.wmf";
            yield return "glide_left.wmf";
            yield return "glide_up_left.wmf";
            yield return "glide_up.wmf";
        }

        private GlideMouseCommandDefinition()
        {
        }
    }
}
