/*
 * Declares the command definitions for switching between program windows: finding a window by
 * title text, paging through generated program content, stepping to the next or previous window,
 * and flipping through windows on a timer. Each concrete definition is a singleton, created on the
 * first read of Instance. The step and flip commands share a base that declares a MinimiseOthers
 * flag first and then appends any parameters a subclass adds. FlipThroughWindows therefore ends up
 * with MinimiseOthers followed by interval. Static Get/Set helpers read and write these entries in
 * a ParameterDictionary, using the same keys the definitions declare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    /// <summary>
    /// Declares one string parameter, "title", which defaults to empty, and runs as a single
    /// non-blocking activation.
    /// </summary>
    public class FindWindowCommandDefinition : CommandDefinition
    {
        private static FindWindowCommandDefinition _instance;
        public static FindWindowCommandDefinition Instance => _instance ?? (_instance = new FindWindowCommandDefinition());

        private FindWindowCommandDefinition()
        {
        }

        private const string WindowTitleParameter = "title";
        /// <summary>
        /// Casts the stored value to string; SetWindowTitle writes to the same "title" key.
        /// </summary>
        public static string GetWindowTitle(ParameterDictionary parameters) { return (string)parameters[WindowTitleParameter].Value; }
        public static void SetWindowTitle(ParameterDictionary parameters, string value) { parameters[WindowTitleParameter].Value = value; }

        public override string ID => "ComputerControl.FindWindow";

        public override string DisplayName => StringTranslator.T("Find program", "Computer Control");

        public override string DisplayDescription => StringTranslator.T("Find a program by searching for a window with matching text in the title bar.  If a matching window is found, set the focus to that window.", "Computer Control Descriptions");

        public override string DisplayShortDescription => StringTranslator.T("Find a program by window title.", "Computer Control Short Descriptions");

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlPrograms;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <summary>
        /// The expression body builds a new array on every read, holding one string parameter whose
        /// default is string.Empty.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions => new ParameterDefinition[] { new StringParameterDefinition(WindowTitleParameter, string.Empty) };

        protected override sealed IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "find_window.wmf";
        }
    }

    /// <summary>
    /// Page command from the auto-content framework. It supplies only an ID, a category, a
    /// requirement and the translated word "programs", which it passes to its base through
    /// AutoContentName.
    /// </summary>
    public class MoreWindowsCommandDefinition : AutoContentPageCommandDefinition
    {
        private static MoreWindowsCommandDefinition _instance;
        public static MoreWindowsCommandDefinition Instance => _instance ?? (_instance = new MoreWindowsCommandDefinition());

        private MoreWindowsCommandDefinition()
        {
        }

        public override string ID => "ComputerControl.MoreWindows";

        public override CommandCategory Category => CommandCategories.ComputerControlPrograms;

        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        protected override string AutoContentName => StringTranslator.T("programs", "Computer Control Short Descriptions");
    }

    #region Next Window Command Definitions
    /// <summary>
    /// Common base for the window-stepping commands. It fixes the requirement, the category, a
    /// single non-blocking activation and the MinimiseOthers parameter, and a subclass may override
    /// the execution type or add parameters.
    /// </summary>
    public abstract class NextWindowCommandDefinitionBase : CommandDefinition
    {
        /// <summary>
        /// Protected so subclasses can refer to the key the static accessors use.
        /// </summary>
        protected const string MinimiseOtherWindowsParameterKey = "MinimiseOthers";
        public static bool GetMinimiseOtherWindows(ParameterDictionary parameters) { return (bool)parameters[MinimiseOtherWindowsParameterKey].Value; }
        public static void SetMinimiseOtherWindows(ParameterDictionary parameters, bool value) { parameters[MinimiseOtherWindowsParameterKey].Value = value; }
        
        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlPrograms;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <summary>
        /// Sealed, so every subclass keeps MinimiseOthers, defaulting to false, as its first
        /// parameter. Extra parameters come from NextWindowParameterDefinitions and are yielded
        /// after it in their own order.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new BooleanParameterDefinition(MinimiseOtherWindowsParameterKey, false);
                foreach (var parameterDefinition in NextWindowParameterDefinitions)
                {
                    yield return parameterDefinition;
                }
            }
        }

        /// <summary>
        /// Extension point that defaults to an empty sequence, which leaves only the MinimiseOthers
        /// flag.
        /// </summary>
        protected virtual IEnumerable<ParameterDefinition> NextWindowParameterDefinitions
        {
            get { return Enumerable.Empty<ParameterDefinition>(); }
        }
    }

    /// <summary>
    /// Adds only an ID, text, the auto-repeat flag and a symbol; its parameters and single
    /// non-blocking activation come from the base.
    /// </summary>
    public class NextWindowCommandDefinition : NextWindowCommandDefinitionBase
    {
        private static NextWindowCommandDefinition _instance;
        public static NextWindowCommandDefinition Instance => _instance ?? (_instance = new NextWindowCommandDefinition());

        private NextWindowCommandDefinition()
        {
        }

        public override string ID => "ComputerControl.PreviousWindow";

        public override string DisplayName => StringTranslator.T("Next program", "Computer Control");

        public override string DisplayShortDescription => StringTranslator.T("Set the focus to the next window.", "Computer Control Short Descriptions");

        public override string DisplayDescription => StringTranslator.T("Set the focus to the next available program window.", "Computer Control Descriptions");

        public override bool IsValidAutoRepeatCommand => true;

        protected override sealed IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "window_next.wmf";
        }
    }

    /// <summary>
    /// Mirror of the next-window command, with its own ID, text and symbol; everything else comes
    /// from the base.
    /// </summary>
    public class PreviousWindowCommandDefinition : NextWindowCommandDefinitionBase
    {
        private static PreviousWindowCommandDefinition _instance;
        public static PreviousWindowCommandDefinition Instance => _instance ?? (_instance = new PreviousWindowCommandDefinition());

        private PreviousWindowCommandDefinition()
        {
        }

        public override string ID => "ComputerControl.NextWindow";

        public override string DisplayName => StringTranslator.T("Previous program", "Computer Control");

        public override string DisplayShortDescription => StringTranslator.T("Set the focus to the previous window.", "Computer Control Short Descriptions");

        public override string DisplayDescription => StringTranslator.T("Set the focus to the next previous program window.", "Computer Control Descriptions");
        public override bool IsValidAutoRepeatCommand => true;

        protected override sealed IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "window_previous.wmf";
        }
    }

    /// <summary>
    /// Keeps cycling the focus through program windows at a set interval, and it adds that interval
    /// parameter after the base's flag.
    /// </summary>
    public class FlipThroughWindowsCommandDefinition : NextWindowCommandDefinitionBase
    {
        private static FlipThroughWindowsCommandDefinition _instance;
        public static FlipThroughWindowsCommandDefinition Instance => _instance ?? (_instance = new FlipThroughWindowsCommandDefinition());

        private FlipThroughWindowsCommandDefinition()
        {
        }

        public override string ID => "ComputerControl.FlipThroughWindows";

        public override string DisplayName => StringTranslator.T("Flip through programs", "Computer Control");

        public override string DisplayShortDescription => StringTranslator.T("Set the focus each program window in turn.", "Computer Control Short Descriptions");

        public override string DisplayDescription => StringTranslator.T("Set the focus each program window in turn, until stopped by the user.", "Computer Control Descriptions");

        /// <summary>
        /// Overrides the base's non-blocking single activation with prolonged activation, matching
        /// a command that runs until the user stops it.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousProlongedActivation;
        }

        private const string IntervalParameterKey = "interval";
        /// <summary>
        /// Casts the stored value to TimeSpan; the "interval" entry is declared in
        /// NextWindowParameterDefinitions below.
        /// </summary>
        public static TimeSpan GetInterval(ParameterDictionary parameters) { return (TimeSpan)parameters[IntervalParameterKey].Value; }
        public static void SetInterval(ParameterDictionary parameters, TimeSpan value) { parameters[IntervalParameterKey].Value = value; }

        /// <summary>
        /// Sealed, so the interval stays the only extra parameter. It defaults to two seconds and
        /// is yielded after MinimiseOthers.
        /// </summary>
        protected sealed override IEnumerable<ParameterDefinition> NextWindowParameterDefinitions
        {
            get { yield return new TimeSpanParameterDefinition(IntervalParameterKey, TimeSpan.FromSeconds(2)); }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "window_flip.wmf";
        }
    }
    #endregion
}
