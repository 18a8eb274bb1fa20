/*
 * Describes the command that starts a program, with four parameters: file name, arguments, whether
 * switching to an already open window is allowed, and a RunProgramType. ParameterDefinitions
 * declares them, and static Get and Set pairs read and write the same keys in a
 * ParameterDictionary. On Windows, GetParameterSymbols passes the file name and program type to an
 * IWindowIconResolver service for an icon. Its execution type is the blocking variant, unlike the
 * window commands.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Services;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class RunCommandDefinition : CommandDefinition
    {
        #region Singleton

        /// <summary>
        /// Null until Instance is first read, which then creates and keeps the one object.
        /// </summary>
        private static RunCommandDefinition _instance;
        public static RunCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new RunCommandDefinition()); }
        }

        #endregion

        #region Constructors and destructor

        private RunCommandDefinition()
        {
        }

        #endregion 

        #region Properties

        public override string ID
        {
            get { return "ComputerControl.Run"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Start program", "Computer Control"); }
        }

        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Start a program.", "Computer Control"); }
        }

        public override string DisplayDescription
        {
            // Three separately translated sentences joined with blank lines, so each sentence
            // keeps its own translation entry.
            get { return StringTranslator.T("Run another Windows program such as a word processor or web brower.", "Computer Control Descriptions") + "\n\n" +
                StringTranslator.T("If the program is already open, you can choose whether to switch to that window or open a new one.", "Computer Control Descriptions") + "\n\n" +
                StringTranslator.T("You can also provide command line arguments (this is a way to provide additional information to a program when it starts).", "Computer Control Descriptions"); }
        }

        /// <summary>
        /// Returns true to signal that GetParameterSymbols supplies symbols built from the
        /// parameter values.
        /// </summary>
        public override bool HasParameterSymbols
        {
            get { return true; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.ComputerControlPrograms; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns SynchronousSingleActivationBlocking for any parameters, the only blocking type
        /// among these command definitions.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        /// <summary>
        /// As an iterator, the platform check and service creation run only when the result is
        /// enumerated; each enumeration creates a new resolver and yields exactly one icon on
        /// Windows and nothing on any other platform.
        /// </summary>
        public override IEnumerable<TextAndSymbol> GetParameterSymbols(ParameterDictionary parameters, Func<Verber> getVerber)
        {
            if (PlatformUtility.PlatformType == PlatformType.Windows)
            {
                yield return ServiceProvider.CreateService<IWindowIconResolver>().GetIcon(GetFileName(parameters), GetRunCommandType(parameters));
            }
        }

        #endregion

        #region Parameters

        /// <summary>
        /// These key strings tie ParameterDefinitions to the accessors below; each definition and
        /// its Get and Set pair use the same field, so they stay in step.
        /// </summary>
        static private readonly string FileNameParameterKey = "FileName";
        static private readonly string ArgumentsParameterKey = "Arguments";
        static private readonly string AllowSwitchToParameterKey = "AllowSwitchTo";
        static private readonly string RunCommandTypeParameterKey = "RunCommandType";

        public override sealed IEnumerable<ParameterDefinition> ParameterDefinitions
        {
           get
            {
                // File name and arguments are created with empty strings, the switch flag with
                // true, and the program type with RunProgramType.Program.
                yield return new StringParameterDefinition(FileNameParameterKey, string.Empty);
                yield return new StringParameterDefinition(ArgumentsParameterKey, string.Empty);
                yield return new BooleanParameterDefinition(AllowSwitchToParameterKey, true);
                yield return new EnumParameterDefinition<RunProgramType>(RunCommandTypeParameterKey, RunProgramType.Program);
            }
        }

        /// <summary>
        /// Casts the stored object to string; a null value comes back as null, while a non-string
        /// value makes the cast throw.
        /// </summary>
        public static string GetFileName(ParameterDictionary parameters)
        {
            return (string)parameters[FileNameParameterKey].Value;
        }

        public static void SetFileName(ParameterDictionary parameters, string value)
        {
            parameters[FileNameParameterKey].Value = value;
        }

        /// <summary>
        /// Same cast as GetFileName, applied to the arguments entry.
        /// </summary>
        public static string GetArguments(ParameterDictionary parameters)
        {
            return (string)parameters[ArgumentsParameterKey].Value;
        }

        public static void SetArguments(ParameterDictionary parameters, string value)
        {
            parameters[ArgumentsParameterKey].Value = value;
        }

        /// <summary>
        /// Unboxes the stored flag; a null or non-bool value makes the cast throw.
        /// </summary>
        public static bool GetAllowSwitchTo(ParameterDictionary parameters)
        {
            return (bool)parameters[AllowSwitchToParameterKey].Value;
        }

        public static void SetAllowSwitchTo(ParameterDictionary parameters, bool value)
        {
            parameters[AllowSwitchToParameterKey].Value = value;
        }

        /// <summary>
        /// Unboxes the stored value as RunProgramType; GetParameterSymbols passes the result to the
        /// icon resolver together with the file name.
        /// </summary>
        public static RunProgramType GetRunCommandType(ParameterDictionary parameters)
        {
            return (RunProgramType) parameters[RunCommandTypeParameterKey].Value;
        }

        public static void SetRunCommandType(ParameterDictionary parameters, RunProgramType value)
        {
            parameters[RunCommandTypeParameterKey].Value = value;
        }


        /// <summary>
        /// One symbol file name for every language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "start_program.wmf";
        }

        #endregion
    }

}
