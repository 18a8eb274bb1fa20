/*
 * Describes the jump-to-grid command as a single instance whose one string parameter, grid, names
 * the target and defaults to empty. Reading and writing that name is handed to
 * BaseGridNameCommandDefinition's static helpers. The command requires a jump target, marks itself
 * as a jump that does not self-close the grid, and runs as SynchronousSingleActivationBlocking.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Navigation
{
    public class JumpToGridCommandDefinition : CommandDefinition, IGridNameCommandDefinition
    {
        private static JumpToGridCommandDefinition _instance;
        public static JumpToGridCommandDefinition Instance => _instance ?? (_instance = new JumpToGridCommandDefinition());
        /// <summary>
        /// Forwards to the shared helper, so this class keeps no lookup logic of its own for the
        /// grid name.
        /// </summary>
        public static string GetGridName(ParameterDictionary parameters)
        {
            return BaseGridNameCommandDefinition.GetGridName(parameters);
        }
        public static void SetGridName(ParameterDictionary parameters, string value)
        {
            BaseGridNameCommandDefinition.SetGridName(parameters, value);
        }
        public override string ID => "Jump.To";
        public override string DisplayName => StringTranslator.T("Jump to", "Navigation");
        /// <summary>
        /// Reuses the short description as the quick name, so both show the same translated text.
        /// </summary>
        public override string DisplayQuickName => DisplayShortDescription;
        public override string DisplayShortDescription => StringTranslator.T("Jump to another grid.", "Navigation");
        public override string DisplayDescription => StringTranslator.T("Jump to a different grid in the current grid set.", "Navigation");
        public override bool IsJumpCommand => true;
        public override bool PreventSelfClosing => true;
        
        /// <summary>
        /// The sort position is 2 when PlatformUtility.PlatformType holds any non-default value and
        /// 3 when it equals its type's default value.
        /// </summary>
        public override int? ReallyUsefulSortOrder => PlatformUtility.PlatformType != default ? 2 : 3;
        public override CommandRequirement Requirement => CommandRequirement.JumpTarget;
        public override CommandCategory Category => CommandCategories.Navigation;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new StringParameterDefinition("grid", string.Empty);
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "jump_forwards.wmf";
        }

        private JumpToGridCommandDefinition()
        {
        }
    }
}
